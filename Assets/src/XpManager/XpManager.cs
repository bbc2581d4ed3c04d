/*
 * Tracks the player's experience and level as a singleton that persists across scenes, and drives
 * the on-screen XP bar. Match results feed GainedXP, which accumulates XPGained and TotalXPGained.
 * Refresh then finds the bar controls and requests the experience multiplier. It waits in a
 * coroutine loop until server callbacks clear waitingForRewardResults, applies the gain through
 * GainExperience, animates the bar and offers queued reward cards. Progress is saved to
 * SaveManager and, when SessionId is not -1, to the server, whose reply queues reward cards and
 * sets the level. Level 150 is treated as the cap throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GarbeRio.Extraordinaries;
using GarbeRio.Extraordinaries.Server;

public class XPManager : MonoBehaviour
{
	
	/// <summary>
	/// These stay null until FindControls locates the object tagged XPBarParent, and OnDisable
	/// nulls them again.
	/// </summary>
	private SpriteText XPBarXPCount = null, XPBarPlayerLevel = null;
	private UIProgressBar XPBar;
	public int currentLevel = 1;
	public float multiplier = 1.0f;
	public GameObject zoomedCardViewPrefab;
	private ZoomedCardView rewardCardViewer;
	public List<RewardCards> unshownRewards = new List<RewardCards>();
	
	private int currentXP;
	public int? TotalXPGained = null;   //Total XP gain on gameend , shown in the XP bar
	public int? XPGained = null;        //New XP gained on current match end
	/// <summary>
	/// Set before server requests and cleared by UpdateMultiplier and handleSaveExperience; Refresh
	/// yields every frame while it is true.
	/// </summary>
	public bool waitingForRewardResults;
	/// <summary>
	/// Only FindControls sets this, once it finds the bar, and OnDisable clears it; Refresh skips
	/// all display work while it is false.
	/// </summary>
	private bool isActiveState = false;
	
	private LoaderIcon loader;
	
	public GameObject levelUpViewPrefab;
	
	// STATIC
	private static XPManager _instance;
	
	/// <summary>
	/// Returns an XP Manager singleton if the singleton exists.
	/// Otherwise a new instances are created and return.
	/// </summary>
	public static XPManager Instance {
		get
		{
			if (_instance == null) 
			{
				// On first use, loads the prefab from Resources, places it off-screen at x = -300,
				// keeps it across scene loads and restores offline experience from the save.
				GameObject o = (GameObject)Resources.Load( "Support/_XPManager" );
				GameObject g = (GameObject)Instantiate(o, new Vector3(-300, 0, 0),Quaternion.identity);
				_instance = g.GetComponent<XPManager> ();
				DontDestroyOnLoad (_instance);
				_instance.RestoreState( );
			};
			return _instance;
		}
	}
	
	/// <summary>
	/// Cleans the singleton instance
	/// </summary>
	public static void CleanXPManager( )
	{
		// Destroys the XPManager component; the next Instance access builds a new object from the
		// prefab.
		Destroy( _instance );
		_instance = null;
	}
	
	/// <summary>
	/// Dropping these references forces the next Refresh to look up the bar controls again in the
	/// new scene.
	/// </summary>
	void OnDisable()
	{
		isActiveState = false;
		XPBar = null;
		XPBarXPCount = null;
		XPBarPlayerLevel = null;
		rewardCardViewer = null;
	}
	
	//use this function to refresh the Xp manager with new information (if you receive a boost ie)
	//Also if you change its active state, for instance when changing states
	
	/// <summary>
	/// Refreshes the XP display and processes any new gains in experience. Make sure to call this if your xp gain
	/// occurs outside StateMachine.currentState = STATES.MainGame;
	/// </summary>
	/// <param name='showRewardView'>
	/// Decides whether to present any level rewards to the player.
	/// </param>
	public IEnumerator Refresh(bool showRewardView = true)
	{
		FindControls( );
		
		SinglePlayerGame spg = SinglePlayerGame.Instance;
		// A null gameWon means no finished game is pending, so the stored XP and level are drawn
		// at once.
		if( spg.gameWon == null && isActiveState )
		{
			//if the player is in Xpmanager state but not in game, update the xp bar with current xp
			UpdateXP( currentXP );
			SetXBBarLevelText( currentLevel );
		}
		if (this.XPGained != 0 && this.XPGained != null) //if there is an xp gain...
		{
			// The reply arrives in UpdateMultiplier, which clears waitingForRewardResults whether
			// or not it succeeded.
			MessageCreator._GetExperienceMultiplier (UpdateMultiplier);
			waitingForRewardResults = true;
		}
		
		if (isActiveState)
		{
			if (waitingForRewardResults)
			{
				if (showRewardView) {
					this.loader = LoaderIcon.Instantiate();
					this.loader.SetFeedbackText(Translations.GetString(1182), false);
				}
				while (waitingForRewardResults)
				{
					yield return null;
				}
				// GainExperience may start a server save, but that reply is not awaited here; it
				// arrives later in handleSaveExperience.
				GainExperience();
				if (showRewardView) {
					Destroy(loader.gameObject);
					loader = null;
				}
			}
			Debug.Log("New current XP: " + currentXP);
			// Animates or redraws the bar and then clears both gain counters.
			ChangedToActiveState();
			if (showRewardView) {
				ShowRewardView();
			}
		}
	}
	
	void UpdateMultiplier (string error, float multiplier)
	{
		// On error the previous multiplier stays in effect, and the message is shown only if a
		// loader exists.
		if (error == null)
		{
			this.multiplier = multiplier;
		} else if (this.loader != null)
		{
			loader.SetFeedbackText(error, false);
		}
		waitingForRewardResults = false;
		return;
	}
	
	private void OnLevelWasLoaded (int level)
	{
	}
	
	private void FindControls( )
	{
		GameObject g = GameObject.FindGameObjectWithTag( "XPBarParent" );
		if( g != null )
		{
			XPBar = g.transform.FindChild("Bar").GetComponent( typeof(UIProgressBar) ) as UIProgressBar;
			XPBarXPCount = g.transform.FindChild("CurrentXPText").GetComponent( typeof(SpriteText) ) as SpriteText;
			XPBarPlayerLevel = g.transform.FindChild("XPBarPlayerLevel").GetComponent( typeof(SpriteText) ) as SpriteText;
			isActiveState = true;
		}
	}
	
	private void HandleXPGain( int XP )
	{
		// At level 150 the bar is emptied and no animation runs.
		if( currentLevel == 150 )
		{	
			XPBarXPCount.Text = string.Empty;
			XPBar.Value = 0;	
			return;
		}
		// Tweens from the previous total to the new one over two seconds, and iTween calls
		// UpdateXP with each intermediate value. For example, currentXP 1200 with a gain of 200
		// counts up from 1000 to 1200.
		iTween.ValueTo( gameObject, iTween.Hash(
		   "time", 2.0f,
		   "from", currentXP - XP,
		   "to",   currentXP, 
		    "easetype", iTween.EaseType.easeOutQuad,
		   "onupdate", "UpdateXP"
		  ) );
	}
	
	private void UpdateXP (float newXPvalue)
	{
		int xp = (int)newXPvalue;
		SetXPBarText ( xp );
		if (XPBar!=null)
		{
			XPBar.Value = GetProgressPercentage( xp );
		}
	}
	
	private float GetProgressPercentage( int current )
	{
		// Gives the fraction of the current level's band already earned. If XPRequirement(level-1)
		// is 1000, XPRequirement(level) is 1500 and current is 1200, the result is 200/500 = 0.4.
		return (float)(current-SPConfig.XPRequirement( currentLevel-1)) / (float)(SPConfig.XPRequirement( currentLevel )-SPConfig.XPRequirement( currentLevel-1));
	}
	
	private void SetXPBarText ( int newXPvalue ) 
	{
		if (currentLevel == 150)
		{
			XPBarXPCount.Text = string.Empty;
			XPBar.Hide( true );
		} else
		{
			// Values above 9999 use a custom format whose spaces separate groups of three digits.
			string xpText = newXPvalue > 9999 ? newXPvalue.ToString("### ### ##0") : newXPvalue.ToString();
			
			int xpToNext = SPConfig.XPRequirement( currentLevel );
			string xpToNextText = xpToNext > 9999 ? xpToNext.ToString("### ### ##0") : xpToNext.ToString();
			
			if( XPBarXPCount != null )
			{
				XPBarXPCount.Text = string.Format("{0} / {1} {2}", xpText, xpToNextText, Translations.GetString(1634));
				// Chinese text is right-anchored and shifted six units right; every other language
				// is centred.
				if (Translations.CurrentLanguage == Languages.en_US)
				{
					XPBarXPCount.anchor = SpriteText.Anchor_Pos.Middle_Center;
					XPBarXPCount.transform.localPosition = new Vector3(0, 0, -0.1f);
				} else if (Translations.CurrentLanguage == Languages.zh_CN)
				{
					XPBarXPCount.anchor = SpriteText.Anchor_Pos.Middle_Right;
					XPBarXPCount.transform.localPosition = new Vector3(6.0f, 0, -0.1f);
				} else
				{
					XPBarXPCount.anchor = SpriteText.Anchor_Pos.Middle_Center;
					XPBarXPCount.transform.localPosition = new Vector3(0, 0, -0.1f);
				}
			}
		}
	}
	
	private void SetXBBarLevelText ( int level ) 
	{
		if( XPBarPlayerLevel != null )
		{
			XPBarPlayerLevel.Text = Translations.GetString(1381, new object[] { level });
		}
	}
	
	public void AddRewardCards( List<RewardCards> rewardCards ) {
		// Null or empty lists are ignored.
		if (rewardCards != null && rewardCards.Count > 0)
			unshownRewards.AddRange( rewardCards );
	}
	
	public void ReplaceRewardCards( RewardCards rewardCards ) {
		// Discards all queued rewards, so only the given one remains.
		unshownRewards.Clear();
		unshownRewards.Add( rewardCards );

	}
	
	// STATIC FUNCTION to get experience amount
	public static int _Experience 
	{
		get
		{
			// Reads _instance without creating it, so Instance must have been accessed first.
			return _instance.Experience;
		}
	}
	
	public int Experience
	{
		get
		{
			return currentXP;
		}
	}
	
	private void GainExperience( )
	{
		// The multiplier applies only to the new total; with currentXP 1000, a gain of 200 and
		// multiplier 1.5, it is 1300. SaveState receives the current XP plus the unmultiplied
		// gain.
		int newXPTotal = currentXP + (int)(XPGained.Value * multiplier);
		SaveState( currentXP, currentXP + XPGained.Value);
		UpdateCurrentExperience(newXPTotal);
		// Offline, the level is derived locally; online, it comes from the server reply in
		// handleSaveExperience.
		if (ConnectionManager.SessionId == -1)
		{
			currentLevel = SPConfig.GetLevelWithXP(currentXP);
		}
	}
	
	
	private void UpdateCurrentExperience (int newXP)
	{
		// If the player is already at 150, pending gains are dropped and XP is kept. If the new
		// total reaches 150, XP is clamped to XPRequirement(149) and both gain counters are
		// rewritten to the clamped difference.
		int newLevel = SPConfig.GetLevelWithXP(newXP);
		if (currentLevel == 150) {
			XPGained = null;
			TotalXPGained = null;
			return;
		}
		if (newLevel == 150) {
			newXP = SPConfig.XPRequirement( 149 );
			XPGained = newXP - currentXP;
			TotalXPGained = XPGained;
		}
		currentXP = newXP;
		// XPGained is cleared on every path, while TotalXPGained survives so ChangedToActiveState
		// can animate it.
		XPGained = null;
	}
	
	public static void _GainedXP( int gain )
	{
		_instance.GainedXP( gain );
	}

	public void GainedXP(int gain)
	{
		// Both counters start from zero the first time a gain is recorded after they were cleared.
		if (XPGained == null) XPGained = 0;
		XPGained = XPGained + gain;
		
		if (TotalXPGained == null) TotalXPGained = 0;
		TotalXPGained = TotalXPGained + XPGained;
	}

	
	public void FinishedOnlineMatch (int opponentLevel, bool won, GarbeRio.GameEngine.Game.VictoryType vt)
	{
		int XPOfGame = 0;
		
		if (won) 
		{
			// A win pays by opponent level; a loss pays 50 unless it was a forfeit. Nothing is
			// recorded when the result is zero.
			XPOfGame = SPConfig.XpFromWinning (opponentLevel);
		} 
		else 
		{
			if( vt != GarbeRio.GameEngine.Game.VictoryType.Forfeit )
			{			
				XPOfGame = 50;
			}
			else
			{
				XPOfGame = 0;
			}
		}
		if (XPOfGame > 0) this.GainedXP (XPOfGame);
	}	
	
	public void FinishedFriendMatch (int opponentLevel, bool won, GarbeRio.GameEngine.Game.VictoryType vt)
	{		
		int XPOfGame = 0;
		
		if (won) 
		{
			// Friend matches currently use same level for all opponents.
			XPOfGame = SPConfig.XpFromWinning( currentLevel );
		} 
		else 
		{
			if( vt != GarbeRio.GameEngine.Game.VictoryType.Forfeit )
			{			
				XPOfGame = 50;
			}
			else
			{
				XPOfGame = 0;
			}
		}
		// Called even with zero, which turns null counters into 0. ChangedToActiveState then
		// redraws the bar without animation.
		this.GainedXP (XPOfGame);
	}	
	
	private void ChangedToActiveState ()
	{
		SinglePlayerGame spg = SinglePlayerGame.Instance;
		// A non-null TotalXPGained marks a return from a match: a positive total animates the bar,
		// and zero just redraws it.
		if (this.TotalXPGained != null)
		{
			// This comes from a single player game
			if (this.TotalXPGained != null && this.TotalXPGained > 0)
			{
				HandleXPGain( (int)this.TotalXPGained );
			}
			else
			{
				UpdateXP( currentXP );
			}
			
			SetXBBarLevelText( currentLevel );
			if( spg.gameWon == true )
			{
				// Scenarios are cleared only after a won game.
				spg.ClearScenarios();
			}
		}
		else
		{
			//active state not coming from a game. Returning from help menu or the shop or something
			UpdateXP( currentXP );
			SetXBBarLevelText( currentLevel );
		}
		// Clearing both counters keeps the next Refresh from replaying this gain.
		this.TotalXPGained = null;
		this.XPGained = null;
	}
	
	private void ShowRewardView()
	{
		// Shows only the head of the queue; RewardsClaimed removes it and calls this again, so
		// rewards appear one window at a time.
		if (unshownRewards != null && unshownRewards.Count > 0)
		{
			GameObject window = (GameObject)Instantiate( levelUpViewPrefab, new Vector3( 0, 0, -10 ), Quaternion.identity );
			LevelUpView view = window.GetComponent<LevelUpView>( );
			RewardCards rewards = unshownRewards[0];
			view.InitRewards( rewards );
		}
	}
	
	public void RewardsClaimed()
	{
		// Requires a queued reward; on an empty list RemoveAt throws ArgumentOutOfRangeException.
		unshownRewards.RemoveAt( 0 );
		ShowRewardView ();
		// The posting prompt is offered only when a Facebook id is stored, and
		// PostToFacebookDelegate posts only if the player accepts.
		if (!string.IsNullOrEmpty (MainSupport.facebook_id)) 
		{
			SimplePopup.ShowDefaultTwoButtonPopup( PostToFacebookDelegate, Translations.GetString(1800), Translations.GetString(1583), Translations.GetString(1584), true );
		}
	}

	void PostToFacebookDelegate( bool post ) 
	{
		if( post ) {
			MunerisFacebookCallback.PostToFacebook("Level up!", Translations.GetString(1798,new object[] {currentLevel}));
		}
	}
	
	private ZoomedCardView RewardCardViewer
	{
		get
		{
			// Reuses any ZoomedCardView already in the scene, and instantiates the prefab only if
			// none exists.
			if( rewardCardViewer == null )
			{
				rewardCardViewer = FindObjectOfType(typeof(ZoomedCardView)) as ZoomedCardView;
				if( rewardCardViewer == null )
				{
					GameObject go = Instantiate( zoomedCardViewPrefab ) as GameObject;
					rewardCardViewer = go.GetComponent<ZoomedCardView>();
				}
			}
			return rewardCardViewer;
		}
	}
	#region Native_callbacks
	
	private void SaveState (int oldXP, int newXP)
	{
		Debug.Log("Current XP: " + oldXP);
		Debug.Log("New XP: " + newXP);
		// Nothing is saved unless experience increased. The local save is written in both modes,
		// but only online sessions wait for a server reply.
		if (oldXP >= newXP)
			return;
		if (ConnectionManager.SessionId != -1)
		{
			waitingForRewardResults = true;
			MessageCreator._SetSinglePlayerExperience (handleSaveExperience, oldXP, newXP);
		}
		SaveManager.SetSPexperience( newXP );
	}
	
	private void RestoreState ()
	{
		// Offline only; online, the level arrives through the server's save reply.
		if( ConnectionManager.SessionId == -1 )
		{
			SetExperienceFromSave (SaveManager.GetSPexperience ());
		}
	}
	
	void handleSaveExperience (string error, List<RewardCards> rewardCardsList)
	{
		if (error != null)
		{
			// An error is handled only when a loader exists: the message is shown, the wait is
			// released and processing stops.
			if (loader != null)
			{
				loader.SetFeedbackText(error, false);
				waitingForRewardResults = false;
				return;
			}
		}
		if (rewardCardsList.Count == 0)
		{
			DebugSupport.Print("No level up");
		} else
		{
			unshownRewards.AddRange(rewardCardsList);
			// The level is taken from the last reward entry. Outside the main game the reward view
			// opens at once; otherwise it waits for a later Refresh.
			currentLevel = rewardCardsList[rewardCardsList.Count - 1].level;
			if (StateMachine.currentState != STATES.MainGame)
			{
				Instance.ShowRewardView();
			}
			DebugSupport.Print("Level up! new level " + currentLevel);
			SendPlayerLevelEvent();
		}
		
		EventReporter.SetPlayerData("PlayerLevel", currentLevel);

		waitingForRewardResults = false;
		DebugSupport.Print("experience saved");
	}
	
	void SendPlayerLevelEvent()
	{
		Debug.Log ("Player level: " + currentLevel.ToString("000"));
		// Reports every level up to 15, then only multiples of 5. For example, 16 is skipped, and
		// 20 reports PLAYER_LEVEL_020 because of the three-digit padding.
		if (currentLevel <= 15 || currentLevel % 5 == 0)
		{
			EventReporter.ReportEvent("PLAYER_LEVEL_" + currentLevel.ToString("000"), true, false, new string[0]);
		}
	}
	
	void AddRewardCardstoCardpool (string[] cards)
	{
		for (int i = 0; i < cards.Length; i++) 
		{
			if(string.Empty != cards[i])
			{
				// Each non-empty entry must be an integer class id, or int.Parse throws
				// FormatException.
				int classId = int.Parse(cards[i]);
				CardStorage.Instance.AddCardToPool(classId);
			}	
		}
	}
 		#endregion
	
	public void SetExperienceFromSave (int experience)
	{
		// UpdateCurrentExperience may clamp the stored XP, but the level is recomputed from the
		// unclamped argument.
		UpdateCurrentExperience(experience);
		currentLevel = SPConfig.GetLevelWithXP (experience);
		EventReporter.SetPlayerData("PlayerLevel", currentLevel);
	}	
}
