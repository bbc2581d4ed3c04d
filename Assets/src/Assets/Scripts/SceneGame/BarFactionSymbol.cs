/*
 * Shows the hero's faction symbol on the game bar for the local or the opposing player, as chosen
 * by localOrRemotePlayer. Start subscribes to game events and attaches a turn indicator.
 * HandleGameStarting then picks animation frames and, for three factions, adds a second symbol
 * below the first. On each turn change the symbols switch between their enabled and disabled
 * animations at the stored frames, and the indicator spins or hides. In a tutorial, two further
 * handlers add and remove hero-loyalty particles on both symbols.
 */
using UnityEngine;
using GarbeRio.GameEngine;

public class BarFactionSymbol : MonoBehaviour 
{
	public enum LocalOrRemote
	{
		LOCAL,
		REMOTE
	}
	
	public LocalOrRemote localOrRemotePlayer;
	public GameObject turnIndicatorPrefab;
	public GameObject secondaryFactionPrefab;
	
	private PackedSprite indicator;
	private PackedSprite sprite;
	/// <summary>
	/// sprite2 stays null unless the hero's faction needs a second symbol; EnableSprite and
	/// DisableSprite skip it then.
	/// </summary>
	private PackedSprite sprite2;
	/// <summary>
	/// These frame indexes are set once in HandleGameStarting and reused on every turn change.
	/// </summary>
	private int spriteFaction;
	private int sprite2Faction;
	
	/// <summary>
	/// This records whether the tutorial handlers were subscribed, so OnDisable removes only what
	/// Start added.
	/// </summary>
	private bool isTutorial = false;
	
	public void Start()
	{
		// Start must run before GameStarting fires; otherwise both frames stay 0 and no secondary
		// symbol is made.
		Game.Instance.GameStarting += new System.Action(HandleGameStarting);
		Game.Instance.TurnChangedEvent += new System.Action<Player.PLAYER_ID>(HandleTurnChangedEvent);
		
		sprite = this.gameObject.GetComponent<PackedSprite>();
		
		// The indicator becomes a child of this symbol, placed slightly behind it at local z 0.1.
		indicator = (Instantiate(turnIndicatorPrefab) as GameObject).GetComponent<PackedSprite>();
		indicator.transform.parent = transform;
		indicator.transform.localPosition = new Vector3(0, 0, 0.1f);
		indicator.GetComponent<UIButton3D>().SetValueChangedDelegate(IndicatorClicked);
		
		if (TutorialManager.GameStarted == true)
		{
			TutorialUIController.ShowTutorialParticlesEvent += ShowTutorialParticlesHandler;
			TutorialUIController.HideTutorialParticlesEvent += HideTutorialParticlesHandler;
			
			isTutorial = true;
			
		}
	}
	
	void HandleTurnChangedEvent (Player.PLAYER_ID playerID)
	{	
		var player = GetPlayer();
		// Only the watched player's turn shows both symbols as enabled and starts the endless
		// linear spin; any other turn shows them as disabled, hides the indicator and stops the
		// spin with iTween.Stop.
		if (playerID == player.PlayerID)
		{
			EnableSprite(sprite, spriteFaction);
			EnableSprite(sprite2, sprite2Faction);
			indicator.Hide(false);
			
			iTween.RotateBy(indicator.gameObject, iTween.Hash("amount", new Vector3(0,0,-314.15927f),
																				"time", 500f,
																				"looptype", iTween.LoopType.loop,	
																				"easetype", iTween.EaseType.linear));
		}
		else
		{
			DisableSprite(sprite, spriteFaction);
			DisableSprite(sprite2, sprite2Faction);
			indicator.Hide(true);
			
			iTween.Stop(indicator.gameObject);
		}
	
	}
	
	void IndicatorClicked (IUIObject uiObj)
	{
	}
	
	public void OnDisable()
	{
		if (Game.Instance != null)
		{
			Game.Instance.GameStarting -= new System.Action(HandleGameStarting);
		}
		
		if (isTutorial == true)
		{
			TutorialUIController.ShowTutorialParticlesEvent -= ShowTutorialParticlesHandler;
			TutorialUIController.HideTutorialParticlesEvent -= HideTutorialParticlesHandler;
			
			isTutorial = false;
		}
	}
	
	void HandleGameStarting ()
	{
		Player player = GetPlayer();
		GameConstants.Faction faction = player.HeroCard.Faction;
		
		// Each of these factions uses two frames: PRIMAL 0 and 3, DOMINION 1 and 2, NETHER 4 and
		// 5. The first symbol moves 0.5 up, the second sits 1.0 below it under the same parent,
		// and the indicator moves 0.5 down.
		if (faction == GameConstants.Faction.PRIMAL || faction == GameConstants.Faction.DOMINION || faction == GameConstants.Faction.NETHER)
		{
			sprite2 = (Instantiate(secondaryFactionPrefab) as GameObject).GetComponent<PackedSprite>();
			sprite2.transform.parent = sprite.transform.parent;
			
			if (faction == GameConstants.Faction.PRIMAL)
			{
				spriteFaction = 0;
				sprite2Faction = 3;
			}
			else if (faction == GameConstants.Faction.DOMINION)
			{
				spriteFaction = 1;
				sprite2Faction = 2;
			}
			else if (faction == GameConstants.Faction.NETHER)
			{
				spriteFaction = 4;
				sprite2Faction = 5;
			}
			sprite.PlayAnim(0, spriteFaction);
			sprite2.PlayAnim(0, sprite2Faction);
			
			sprite.transform.position += new Vector3(0, 0.5f, 0);
			sprite2.transform.position = sprite.transform.position - new Vector3(0, 1.0f, 0);
			
			indicator.transform.position -= new Vector3(0, 0.5f, 0);
			
			// Pausing right after PlayAnim holds the chosen frame as a still image.
			sprite.PauseAnim();
			sprite2.PauseAnim();
		}
		else
		{
			// Every other faction has a single symbol whose frame comes from
			// GetFactionAnimationFrame.
			spriteFaction = GetFactionAnimationFrame(faction);
			sprite.PlayAnim(0, spriteFaction);
			sprite.PauseAnim();
		}
	}
	
	private void EnableSprite(PackedSprite aSprite, int faction)
	{
		// A null sprite is skipped, which covers heroes without a secondary symbol.
		if (aSprite != null)
		{
			aSprite.PlayAnim("enabled", faction);
			aSprite.PauseAnim();
		}
	}
	
	private void DisableSprite(PackedSprite aSprite, int faction)
	{
		if (aSprite != null)
		{
			aSprite.PlayAnim("disabled", faction);
			aSprite.PauseAnim();
		}
	}
	
	Player GetPlayer ()
	{
		if (localOrRemotePlayer == LocalOrRemote.LOCAL)
			return Game.Instance.LocalPlayer;
		else
			return Game.Instance.OpposingPlayer;
	}
	
	protected int GetFactionAnimationFrame(GarbeRio.GameEngine.GameConstants.Faction faction)
	{
	    // Subtracts one from the enum value, then two more when the result is above 5: a value of
	    // 3 gives frame 2, and 8 gives 7 and then 5.
	    int animationFrame = ((int)faction) - 1;
	    if (animationFrame > 5)
	    {
	        animationFrame -= 2;
	    }
	    return animationFrame;
	}
	
	private void ShowTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
	{
		// Unity's overloaded equality makes this true once the component is destroyed, while the
		// static tutorial event can still call the handler.
		if (this == null)
			return;
			
		if (particle == TutorialParticles.PARTICLE.HERO_LOYALTY)
		{	
			if (transform == null || gameObject == null)
				return;
				
			// An existing clone means the particles are already shown, so a second copy is not
			// added.
			if (transform.FindChild("TutorialParticles(Clone)") != null)
			{
				return;
			}
		
		    var go = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));
		    TutorialParticles.SetupParticles(go.GetComponentInChildren<ParticleSystem>(), TutorialParticles.PARTICLE.HERO_LOYALTY);
		    go.transform.parent = transform;
		    go.transform.localPosition = new Vector3(0f, 0f, 0.1f);
			
			Transform secondaryAttribute = null;
			// The secondary symbol is looked up by its clone name under the same parent where
			// HandleGameStarting placed sprite2.
			secondaryAttribute = transform.parent.FindChild("Faction-secondary(Clone)");
			
			if (secondaryAttribute != null)
			{
				var go2 = (GameObject)Instantiate(Resources.Load("Support/TutorialParticles"));
			    TutorialParticles.SetupParticles(go2.GetComponentInChildren<ParticleSystem>(), TutorialParticles.PARTICLE.HERO_LOYALTY);
			    go2.transform.parent = secondaryAttribute;
			    go2.transform.localPosition = new Vector3(0f, 0f, 0.1f);
			}
		}
	}
	
	private void HideTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
	{
		if (this == null)
			return;
			
		// Mirrors the show handler: stops and destroys the particle clone on this symbol and then
		// on the secondary symbol, if each is found.
		if (particle == TutorialParticles.PARTICLE.HERO_LOYALTY)
		{
			if (transform == null || gameObject == null)
				return;
				
			Transform particles = null;
			particles = transform.FindChild("TutorialParticles(Clone)");
			
			if (particles != null && particles.gameObject != null)
			{
				particles.GetComponentInChildren<ParticleSystem>().Stop();
				Object.Destroy(particles.gameObject);
			}	
			
			Transform secondaryAttribute = null;
			secondaryAttribute = transform.parent.FindChild("Faction-secondary(Clone)");
			
			if (secondaryAttribute != null)
			{
				Transform particles2 = null;
				particles2 = secondaryAttribute.FindChild("TutorialParticles(Clone)");
			
				if (particles2 != null && particles2.gameObject != null)
				{
					particles2.GetComponentInChildren<ParticleSystem>().Stop();
					Object.Destroy(particles2.gameObject);
				}
			}
			
		}
	}
}
