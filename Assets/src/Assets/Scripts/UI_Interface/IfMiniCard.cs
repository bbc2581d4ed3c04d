/*
 * A board mini card for a creature, built on IfMainGameCard. It highlights itself when the UI mode
 * makes it a valid ability or sacrifice target. It accepts drops that play a creature to its host
 * node or cast a spell on it. It shows damage, heal and strength numbers over a colored flash
 * overlay. The flags flashVisible, redFlash, greenFlash and strengthShown are shared by coroutines
 * and Invoke callbacks: a red flash waits for a green one to end, and a green change waits for any
 * visible flash. Start subscribes to UIModeChanged and OnDisable unsubscribes.
 */
using System;
using System.Collections.Generic;
using GarbeRio.GameEngine;

using System.Collections;
using UnityEngine;




public class IfMiniCard : IfMainGameCard
{
	public GameObject testEffect;

	public GameObject NumberDisplayPrefab;

	private GameObject highlightInstance = null;

	/// <summary>
	/// Local z taken in Start; the dragged card's position is reset to it after a successful
	/// creature play.
	/// </summary>
	private float origZ = 0f;

	/// <summary>
	/// Overlay sprite whose frames 0, 1 and 2 give the white, red and green flash.
	/// </summary>
	private PackedSprite flash;

	/// <summary>
	/// Set by ShowFlash and cleared only by HideFlash.
	/// </summary>
	private bool flashVisible = false;

	/// <summary>
	/// While set, DelayedFade and DisplayDamage(0) leave the flash alone.
	/// </summary>
	private bool redFlash = false;

	/// <summary>
	/// While set, DelayedRedFlash waits and DelayedChange updates the existing number instead of
	/// creating one.
	/// </summary>
	private bool greenFlash = false;

	/// <summary>
	/// Set when a negative strength is shown as damage, so that the next nonzero heal is swallowed
	/// once.
	/// </summary>
	private bool strengthShown = false;

	public enum FLASH_COLOR
	{
		WHITE,
		RED,
		GREEN
	}



	public IfMiniCard()
	{
		
	}
	
	public override void Start()
	{
		base.Start();
		MainGameUIController.UIModeChanged += UIModeChangedHandler;
		origZ = gameObject.transform.localPosition.z;
		InitFlash();
	}

	protected override void Init()
	{
		base.Init();
		button.UseDefaultCancelDragAnim = true;
	}
	
	private void InitFlash()
	{
		flash = transform.FindChild("CardFlashPrefab(Clone)").GetComponentInChildren<PackedSprite>();
		// Starts hidden until Flash shows it; ShowFlash calls InitFlash again if flash was lost.
		flash.GetComponentInChildren<PackedSprite>().Hide(true);
	}
	
	void OnDisable()
	{
		MainGameUIController.UIModeChanged -= UIModeChangedHandler;
	}


	// check if this is a valid ability card target when targeting
	public bool IsValidAbilityTargetForMode(MainGameUIController.UI_MODE mode)
	{
		// The ability card in use; Card is this mini card's own card.
		Card card = MainGameUIController.Instance.AbilityCard;	
		
		// only one ability should be used throughout the tutorial, all other requirement can be extracted from the tutorial constant
		if (TutorialManager.GameStarted && TutorialManager.Instance.IsOneOfTheFirstThreeTutorials)
		{
			return TutorialUIController.Instance.ValidateTarget(mode, Game.Instance, card, Card);
		}
		
		// validate target		
		switch (mode)
		{
			case MainGameUIController.UI_MODE.ENEMY_CREATURE_SELECTION:
			case MainGameUIController.UI_MODE.FRIENDLY_CREATURE_SELECTION:
			case MainGameUIController.UI_MODE.ANY_CREATURE_SELECTION:
			case MainGameUIController.UI_MODE.ADJACENT_ENEMY_SELECTION:
			case MainGameUIController.UI_MODE.ADJACENT_FRIENDLY_SELECTION:
			case MainGameUIController.UI_MODE.ANY_ADJACENT_SELECTION:
				// All six creature selection modes share one check that also uses the ability
				// card's owner.
				return Customization.ValidateAbilityTarget(Game.Instance, card.Owner, card, Card);
            
			case MainGameUIController.UI_MODE.SACRIFICE_SELECTION:
				return Customization.ValidateSacrificeTarget(Game.Instance, card, Card);
			
			default:		// UI_MODE.IDLE,	UI_MODE.ABILITY_SELECTION,	UI_MODE.PANNING
				return false;
		}
	}


	public void OnEZDragDrop(EZDragDropParams parms)
	{
		// card was dropped on host node
		if (parms.evt == EZDragDropEvent.RELEASED)
		{
			bool success = false;
			
			// creature to creature drag and drop, play the creature
			IfMiniCard mcInstance = parms.dragObj.gameObject.GetComponent<IfMiniCard>();
			if (mcInstance != null)
			{
				// Dropping a card on itself does nothing, but the return below still skips the
				// spell branch.
				if (mcInstance.gameObject != gameObject)
				{					
					// Plays to this creature's host node, not to the dragged card's.
					success = MainGameUIController.Instance.PlayCreatureTo(Creature.HostNode);		
					if (success)
					{
						    parms.dragObj.DropHandled = true;
						    parms.dragObj.transform.localPosition = new Vector3(0f, 0f, origZ);
					}
				}
				
				return;
			}
			
			// hand to creature drag and drop, play the ability
			IfMainGameCard mgcInstance = parms.dragObj.gameObject.GetComponent<IfMainGameCard>();
			if (mgcInstance != null)
			{
				Spell spell = mgcInstance.Card as Spell;
				if (spell != null)
				{
					bool targeted = spell.Ability.RequiresTargeting();
					bool sacrifice = spell.Ability.requiresSacrifice;
					
					// targeting only "on combat" spells should work
					if (targeted == true && sacrifice == false)
					{
						success = PlayController.Instance.ActivateAbilityWithTargetCreature(Game.Instance.LocalPlayerID, spell, Creature);
					}
					// set sacrifice to yourself to clone creatures
					else if (targeted == false && sacrifice == true)
					{
						// The sacrifice is set before validation and cleared again on failure, so
						// the ability is not left holding a rejected choice.
						spell.Ability.chosenSacrifice = Creature;
						if (Customization.ValidateAbilitySacrifice(Game.Instance, spell) == true)
						{
							success = PlayController.Instance.ActivateAbility(Game.Instance.LocalPlayerID, spell);
						}
						else
						{
							spell.Ability.chosenSacrifice = null;
						}
					}
					
					// Only a successful play marks the drop as handled.
					if (success == true)
					{
						parms.dragObj.DropHandled = true;			
					}
				}
			
			}
		}
	}
	
	public override void EZDragDropDelegate(EZDragDropParams parms)
	{
		// draging started, nothing to do here
		if (parms.evt == EZDragDropEvent.DRAG_STARTED)
		{
			
		}
		// dragging, cancel the drag when the card leaves the play area
		else if (parms.evt == EZDragDropEvent.DRAGGING)
		{
			// The drag is cancelled once world y leaves -7.25..15.25; for example, y = -8 cancels
			// it.
			if ((this.gameObject.transform.position.y < -7.25f) || (this.gameObject.transform.position.y > 15.25f))
			{
				parms.dragObj.CancelDrag();
			}
			
			
		}
		// drag ended, nothing to do here
		else if (parms.evt == EZDragDropEvent.DRAG_ENDED)
		{			
		}
		// drag dropped
		else if (parms.evt == EZDragDropEvent.RELEASED)
		{
			// restore position gracefully
			iTweenHelper.FadeInGameObject(this.gameObject, this.fadeTime, 0);
		}
	

		// The base handler runs after every event, whichever branch was taken.
		base.EZDragDropDelegate(parms);

	}

	// UI mode changed, update highlight
	private void UIModeChangedHandler(MainGameUIController.UI_MODE newMode, MainGameUIController.UI_MODE oldMode)
	{

		// Each mode change rechecks the target, so the highlight follows the current mode.
		if (IsValidAbilityTargetForMode(newMode))
		{
			setHighlight(true);
		}
		else
		{
			setHighlight(false);
		}
	}
	
	private void setHighlight(bool on)
	{
		// Only one highlight is kept; further "on" calls do nothing while it exists.
		if (on && highlightInstance == null)
		{
			GameObject glow = UnityEngine.Object.Instantiate(testEffect) as GameObject;
			glow.transform.parent = this.gameObject.transform;
			// Vector3.back puts the glow one unit toward the camera in local space.
			glow.transform.localPosition = Vector3.back;
			glow.name = "Highlight effect";
			
			highlightInstance = glow;
		}
		else if (!on)
		{
			if (highlightInstance != null)
				UnityEngine.Object.Destroy(highlightInstance);
			highlightInstance = null;
		}
	}

	bool selection(GameObject card, bool selected)
	{
		// Scales to 1.2 when selected and back to 1 otherwise; it always returns true.
		if (selected)
			this.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		else
			this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			
		
		return true;
	}

    public void DisplayDamage(int points) {
        DisplayDamage(points, false);
    }

    public void DisplayDamage(int points, bool destroy) {
        // Zero damage shows no number and hides only a flash that is not red.
        if (points == 0) {
            if (flashVisible && !redFlash) {
                HideFlash();
            }
            return;
        }
        GameObject damageIndicator = UnityEngine.Object.Instantiate(NumberDisplayPrefab) as GameObject;
        damageIndicator.gameObject.transform.parent = this.gameObject.transform;
        damageIndicator.gameObject.transform.localPosition = new Vector3(-.25f, -.1f, -1f);
        // The number is negated, so DisplayDamage(3) shows -3.
        damageIndicator.GetComponent<NumberDisplay>().SetNumber(-points);
        iTween.MoveBy(damageIndicator.gameObject, new Vector3(0f, 1f, 0f), 2f);

        if (destroy) {
            // DelayedFade skips red flashes, so a destroying hit schedules its own fade after 1.5
            // s.
            Invoke("FadeRedFlash", 1.5f);
        }

        StartCoroutine(DelayedRedFlash(damageIndicator));
    }

    public void DisplayHeal(int points) {
        if (points == 0) {
            return;
        }
        // Consumes the flag left by a negative strength, skipping this one heal.
        if (strengthShown) {
            strengthShown = false;
            return;
        }

        StartCoroutine(DelayedChange(points, true));
    }

    public void DisplayStrength(int points) {

        if (points == 0) {
            return;
        }
        
        // A gain is shown as a change; a loss is shown as damage with destroy, so
        // DisplayStrength(-2) shows -2 and sets strengthShown.
        if (points > 0) {
            StartCoroutine(DelayedChange(points, false));
        } else {
            DisplayDamage(-points, true);
            strengthShown = true;
        }
    }

    private IEnumerator DelayedRedFlash(GameObject indicator) {
        // Polls every 0.1 s until no green change is showing.
        while (greenFlash) {
            yield return new WaitForSeconds(.1f);
        }
        Flash(FLASH_COLOR.RED);
        redFlash = true;
        // The number stays 0.8 s, then fades over 0.5 s and is destroyed when the fade ends.
        yield return new WaitForSeconds(.8f);
        iTweenHelper.FadeOutGameObject(indicator, .5f, 0f);
        UnityEngine.Object.Destroy(indicator, .5f);
    }

    private IEnumerator DelayedChange(int points, bool green) {
        // Found by clone name; damage and change indicators come from the same prefab, so either
        // can match.
        Transform numberDisplay = this.transform.FindChild("NumberDisplay(Clone)");
        //If changing with a display already visible, just change number
        if (greenFlash && numberDisplay != null) { 
            numberDisplay.GetComponentInChildren<NumberDisplay>().UpdateString(points);
        } else {
            //Wait for any ongoing fight, or damage indicator
            while (MainGameUIController.Instance.OngoingFight || flashVisible) {
                yield return new WaitForSeconds(.1f);
            }

            // Target color of the 0.5 s tween from transparent; heal passes green true, strength
            // passes false.
            Color myColor = new Color(255, 255, 255, 255);
            if (green) {
                myColor = new Color(0, 255, 0, 255);
            }
            // The flash is green whatever the green argument is.
            Flash(FLASH_COLOR.GREEN);
            greenFlash = true;
            GameObject indicator = UnityEngine.Object.Instantiate(NumberDisplayPrefab) as GameObject;
            // Kept hidden for 0.1 s while the tween and text are set up, then shown.
            indicator.GetComponent<SpriteText>().Hide(true);
            iTweenHelper.TweenToColor(indicator, new Color(0, 0, 0, 0), myColor, .5f, 0f);
            indicator.gameObject.transform.parent = this.gameObject.transform;
            indicator.gameObject.transform.localPosition = new Vector3(-.25f, -.1f, -1f);
            indicator.GetComponent<NumberDisplay>().SetString(points);
            yield return new WaitForSeconds(.1f);
            indicator.GetComponent<SpriteText>().Hide(false);
            iTween.MoveBy(indicator.gameObject, new Vector3(0f, 1f, 0f), 2f);
            yield return new WaitForSeconds(.8f);
            //fade Indicator
            iTweenHelper.FadeOutGameObject(indicator, .5f, 0f);
            // After 0.5 s DelayedFade fades the flash, unless a red flash has taken over.
            Invoke("DelayedFade", 0.5f);
            UnityEngine.Object.Destroy(indicator, .5f);
        }
    }

    public void Flash(FLASH_COLOR color) {
        int frame = -1;
        switch (color) {
            case FLASH_COLOR.WHITE:
                frame = 0;
                break;
            case FLASH_COLOR.RED:
                frame = 1;
                break;
            case FLASH_COLOR.GREEN:
                frame = 2;
                break;
            default:
                // An unknown color returns before anything is shown.
                return;
        }

        if (!flashVisible) {
            ShowFlash();
        }

        if (flash != null) {
            flash.PlayAnim("flash", frame);
            // Pausing keeps the chosen frame as a still tint rather than playing the animation.
            flash.PauseAnim();
        }
    }

    public void FadeFlash(float time, float delay) {
        // Nothing to fade if the flash is not showing or the sprite is missing.
        if (!flashVisible || flash == null) {
            return;
        }

        iTweenHelper.FadeOutGameObject(flash.gameObject, time, delay);
        // HideFlash runs when the fade ends and resets all flags.
        Invoke("HideFlash", time);
    }

    private void DelayedFade() {
        if (!redFlash) {
            FadeFlash(1f, 0f);
        }
    }

    private void FadeRedFlash() {
        FadeFlash(1f, 0f);
    }

    private void ShowFlash() {
        if (flash == null) {
            InitFlash();
        }
        // Restores full opacity at once, then unhides after 0.05 s; flashVisible is set
        // immediately so waiting coroutines see it.
        iTweenHelper.FadeInGameObject(flash.gameObject, 0, 0f);
        Invoke("DelayedShowFlash", .05f);
        flashVisible = true;
    }

    private void HideFlash() {
        if (flash != null) {
            flash.Hide(true);
        }

        flashVisible = false;
        redFlash = false;
        greenFlash = false;
        
    }

    private void DelayedShowFlash() {
        if (flash != null) {
            flash.Hide(false);
        }
    }

    public Creature Creature
    {
        get
        {
            // Null when this card is not a Creature.
            return Card as Creature;
        }
    }

    public override void ShowTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
	{
		
		// Unity's overloaded comparison makes this false once the object is destroyed, so a late
		// event does not reach the base handler.
		if (this != null)
		{
			base.ShowTutorialParticlesHandler(particle);
		}
	}
	
	public override void HideTutorialParticlesHandler(TutorialParticles.PARTICLE particle)
	{
		
		// Same destroyed-object guard as the show handler.
		if (this != null)
		{
			base.HideTutorialParticlesHandler(particle);
		}
	}



}
