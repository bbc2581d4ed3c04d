/*
 * Builds and animates the end-of-match result screen. InitializeHeroes spawns the hero panels and
 * records the opponent's name and rating; one of two BringIn overloads then fills the stat texts,
 * parks panels and buttons off-screen and starts the Show coroutine, which slides everything in
 * with sounds and finally unlocks input. The fields won, sp, gainedLevel and reason carry each
 * match's outcome from BringIn into Show, Dismiss and the Facebook post. Start must have run
 * before either BringIn, because it looks up the panels and buttons they use. Dismiss, or a
 * confirmed Facebook post, leaves through ContinueToNextState, which fires a state machine event
 * chosen by game type.
 */
using UnityEngine;
using System.Collections;

using GarbeRio.GameEngine;

public class ResultScreen : MonoBehaviour
{
	public GameObject resultScreenLocalHeroInfoPrefab;
	public GameObject resultScreenOpponentHeroInfoPrefab;
	
	Transform localParent;
	Transform opponentParent;
	
	GameObject bg;
	GameObject resultTitle;
	GameObject localPlayerResult;
	GameObject opponentResult;
	GameObject resultMenu;
	GameObject localTopLine;
	GameObject opponentTopLine;
	GameObject opponentBottomLine;
	GameObject opponentHeroDisabled;
	GameObject opponentHeroSkull;
	GameObject showReplay;
	GameObject backToMenu;
	GameObject share;
	
	SpriteText txtRating;
	SpriteText txtRank;
	
	IndicatorTextPlacement itp;
	IndicatorTextPlacement itp2;
	
	bool won;
	bool sp;
	bool gainedLevel;
	
	/// <summary>
	/// Captured in Start, before any XP from this match is added, and used as the base for level-up
	/// checks.
	/// </summary>
	int currentExperience = 0;                         //XP before match
	int opponentRatingBefore;
	
	public MenuHandler menuHandler;
	
	string opponentName;
	int reason;
		
	
	void Awake()
	{
		// The hero info prefabs are parented under these, so later lookups expect
		// "ResultScreenLocalHeroInfo(Clone)", the default name Unity gives the instantiated
		// prefab.
		localParent = transform.FindChild("LocalPlayerStats").FindChild("LocalHero");
		opponentParent = transform.FindChild("OpponentStats").FindChild("OpponentHero");
				
	}
	
	// Use this for initialization
	void Start ()
	{
		localPlayerResult = transform.FindChild("LocalPlayerStats").gameObject;
		opponentResult = transform.FindChild("OpponentStats").gameObject;
		
		itp = localPlayerResult.transform.FindChild("Rank").FindChild("Change").GetComponentInChildren<IndicatorTextPlacement>();
		itp2 = opponentResult.transform.FindChild("Rank").FindChild("Change").GetComponentInChildren<IndicatorTextPlacement>();
		
		resultMenu = transform.FindChild("ResultMenu").gameObject;
		backToMenu = resultMenu.transform.FindChild("BackToMenuButton").gameObject;
		share = resultMenu.transform.FindChild("ShareButton").gameObject;
		// The share button stays hidden unless InvisiblePositions enables it for a qualifying win.
		share.SetActive(false);
		
		resultMenu.transform.FindChild("ShowReplayButton").gameObject.SetActiveRecursively(false);
		
		currentExperience = XPManager.Instance.Experience;
	}
	
	public void InitializeHeroes(GameObject matchIntroPlayerInfoPrefab, int localHeroId, string localPlayerName, int opponentHeroId, string opponentPlayerName, int opponentPlayerRating)		
	{
		if (localPlayerName == null)
			localPlayerName = string.Empty;
		
		if (opponentPlayerName == null)
			opponentPlayerName = string.Empty;
		
		// Both prefabs are placed at their parent's origin, and both names are upper-cased for
		// display, while opponentName keeps the original casing for the Facebook text.
		GameObject localInfo = Instantiate(resultScreenLocalHeroInfoPrefab) as GameObject;
		localInfo.transform.parent = localParent;
		localInfo.transform.localPosition = Vector3.zero;
		
		ResultScreenHeroInfo localHeroInfo = localInfo.GetComponentInChildren<ResultScreenHeroInfo>();
		localHeroInfo.InitializeLocal(localHeroId, localPlayerName.ToUpper());
		
		GameObject opponentInfo = Instantiate(resultScreenOpponentHeroInfoPrefab) as GameObject;
		opponentInfo.transform.parent = opponentParent;
		opponentInfo.transform.localPosition = Vector3.zero;
		
		ResultScreenHeroInfo opponentHeroInfo = opponentInfo.GetComponentInChildren<ResultScreenHeroInfo>();
		opponentHeroInfo.InitializeOpponent(opponentHeroId, opponentPlayerName.ToUpper());
		opponentName = opponentPlayerName;
		
		opponentRatingBefore = opponentPlayerRating;
	}
	
	/// <summary>
	/// This overload is for matches without rating data: the rating and rank changes show "-", and
	/// sp decides whether the opponent's figures and the rank arrows are blanked too.
	/// </summary>
	public void BringIn(int result, int result_reason, bool playerWon, bool sPlayer, bool offline, int xpGain, bool levelup)
	{
		menuHandler.InitializeState(MenuHandler.GAMEMENU_STATES.RESULT);
		menuHandler.MatchResult(result, result_reason);
		
		sp = sPlayer;
		
		won = playerWon;
		gainedLevel = levelup;
		
		Debug.Log("Opening result screen, reason: " + Translations.GetString(result_reason));
		
		reason = result_reason;
		
		// Must come after won and reason are set, because it reads them to decide whether to show
		// the share button.
		InvisiblePositions();
		
		localPlayerResult.transform.FindChild("Rating").FindChild("Change").GetComponentInChildren<SpriteText>().Text = "-";// local hero rating change.
		localPlayerResult.transform.FindChild("Rank").FindChild("Change").GetComponentInChildren<SpriteText>().Text = "-"; // local hero rank change.
		
		UpdateLevelChange();
		
		UpdateLocalXPChange(xpGain, offline);
		
		// Local and opponent placements are always driven by opposite outcomes.
		itp.UpdatePlacement(won);
		itp2.UpdatePlacement(!won);
		
		UpdateResultTitle(won, sp);
		
		if(sp)
		{
			opponentResult.transform.FindChild("Rank").FindChild("Change").GetComponentInChildren<SpriteText>().Text = "-";
			opponentResult.transform.FindChild("Rating").FindChild("Total").GetComponentInChildren<SpriteText>().Text = "-";
		}
		
		StartCoroutine(Show(true));
	}
	
	/// <summary>
	/// This overload is for rated matches; it leaves sp unchanged and always passes false to
	/// UpdateResultTitle, so the rank arrows stay visible.
	/// </summary>
	public void BringIn(int result, int result_reason, bool playerWon, int ratingChange, int rankChange, int opponentRank, int opponentRatingChange, int opponentRankChange, int xpGain, bool levelup)
	{
		menuHandler.InitializeState(MenuHandler.GAMEMENU_STATES.RESULT);
		menuHandler.MatchResult(result, result_reason);
	
		won = playerWon;
		gainedLevel = levelup;
		
		reason = result_reason;
		
		Debug.Log("Opening result screen, reason: " + Translations.GetString(result_reason));
		// Makes the ClickDisabler sprite fully transparent.
		transform.FindChild("ClickDisabler").GetComponentInChildren<SimpleSprite>().SetColor(new Color(0.0F, 0.0F, 0.0F, 0.0F));
		
		InvisiblePositions();
		
		// Magnitudes are passed in and the sign is chosen later from won, e.g. a change of -12 in
		// a loss shows "-12", and 0 shows "0".
		UpdateLocalRatingChange(Mathf.Abs(ratingChange));
		
		UpdateLocalRankChange(Mathf.Abs(rankChange));
		
		UpdateLevelChange();
		
		UpdateLocalXPChange(xpGain, false);
		
		UpdateOpponentRatingTotal(opponentRatingBefore, Mathf.Abs(opponentRatingChange), won);
		
		UpdateOpponentRankTotal(opponentRank, Mathf.Abs(opponentRankChange), won);
		
		itp.UpdatePlacement(won);
		itp2.UpdatePlacement(!won);
		
		UpdateResultTitle(won, false);
		
		StartCoroutine(Show(false));
	}
	
	/// <summary>
	/// Panels start 40 units to the side and the buttons at y -41.5; Show moves them by ±40 and
	/// +28, landing the panels at x 0 and the buttons at y -13.5.
	/// </summary>
	void InvisiblePositions()
	{
		localPlayerResult.transform.localPosition = new Vector3(40.0F, 0.0F, -1.0F);
		opponentResult.transform.localPosition = new Vector3(-40.0F, -4.7F, -1.0F);
		opponentResult.transform.FindChild("Played against").localPosition = new Vector3(0.0F, 7.25F, 0.1F);
		
		backToMenu.transform.localPosition = new Vector3(0.0F, -41.5F, -1.0F);

		// Sharing is offered only for a win whose reason is not one of the two excluded ids, and
		// only when a Facebook id is set; the two buttons then split to x -4 and +4.
		if(won && reason!=1183 && reason != 1304 && !string.IsNullOrEmpty(MainSupport.facebook_id)) {
			share.SetActive(true);
			share.transform.localPosition = new Vector3(-4.0F, -41.5F, -1.0F);
			backToMenu.transform.localPosition = new Vector3(4.0F, -41.5F, -1.0F);
		}
	}
	
	void UpdateResultTitle(bool won, bool sp)
	{
		// Destroys the arrow that contradicts the outcome (a win keeps local up and opponent
		// down), and in single player also hides the remaining arrows, so none show.
		if(won)
		{
			Destroy(localPlayerResult.transform.FindChild("Rank").FindChild("Change").FindChild("Indicator down").gameObject);
			Destroy(opponentResult.transform.FindChild("Rank").FindChild("Change").FindChild("Indicator up").gameObject);
			
			if (sp) 
			{
				localPlayerResult.transform.FindChild("Rank").FindChild("Change").FindChild("Indicator up") .GetComponentInChildren<PackedSprite>().Hide(true);
				opponentResult.transform.FindChild("Rank").FindChild("Change").FindChild("Indicator down") .GetComponentInChildren<PackedSprite>().Hide(true);
			}
		}
		else
		{
			Destroy(localPlayerResult.transform.FindChild("Rank").FindChild("Change").FindChild("Indicator up").gameObject);
			Destroy(opponentResult.transform.FindChild("Rank").FindChild("Change").FindChild("Indicator down").gameObject);
			
			if (sp) 
			{
				localPlayerResult.transform.FindChild("Rank").FindChild("Change").FindChild("Indicator down").GetComponentInChildren<PackedSprite>().Hide(true);
				opponentResult.transform.FindChild("Rank").FindChild("Change").FindChild("Indicator up") .GetComponentInChildren<PackedSprite>().Hide(true);
			}
		}
	}
	
	/// <summary>
	/// Adds xp to the pre-match experience and, if SPConfig maps the total to a level above the
	/// current one, writes the new level and sets gainedLevel so that Show starts blinking.
	/// </summary>
	void UpdateLevelChange(int xp)
	{
		int expTotal = currentExperience + xp; 
		
		if (XPManager.Instance.currentLevel == 150) {
		}
		
		if (XPManager.Instance.currentLevel < SPConfig.GetLevelWithXP(expTotal))
		{
			localPlayerResult.transform.FindChild("LocalHero").FindChild("ResultScreenLocalHeroInfo(Clone)").FindChild("Player level").GetComponentInChildren<SpriteText>().Text = Translations.GetString(1377) + " " + SPConfig.GetLevelWithXP(expTotal);
			gainedLevel = true;
		}
	}
	
	/// <summary>
	/// Uses the experience XPManager holds now, after the match, rather than the pre-match
	/// snapshot.
	/// </summary>
	void UpdateLevelChange()
	{
		if(gainedLevel)
		{
			localPlayerResult.transform.FindChild("LocalHero").FindChild("ResultScreenLocalHeroInfo(Clone)").FindChild("Player level").GetComponentInChildren<SpriteText>().Text = Translations.GetString(1377) + " " + SPConfig.GetLevelWithXP(XPManager.Instance.Experience);
		}
	}
	
	void UpdateLocalRatingChange(int ratingChange)
	{
		if (won && ratingChange != 0)
		{
			localPlayerResult.transform.FindChild("Rating").FindChild("Change").GetComponentInChildren<SpriteText>().Text = "+" + ratingChange.ToString();
		}
		else if (ratingChange != 0)
		{
			localPlayerResult.transform.FindChild("Rating").FindChild("Change").GetComponentInChildren<SpriteText>().Text = "-" + ratingChange.ToString();
		} else
			localPlayerResult.transform.FindChild("Rating").FindChild("Change").GetComponentInChildren<SpriteText>().Text = ratingChange.ToString();
	}
	
	void UpdateLocalRankChange(int rankChange)
	{
		localPlayerResult.transform.FindChild("Rank").FindChild("Change").GetComponentInChildren<SpriteText>().Text = rankChange.ToString();
	}
	
	/// <summary>
	/// Nonzero XP gets a "+" prefix (35 shows "+35") and zero shows "0"; offline matches override
	/// both with "-".
	/// </summary>
	void UpdateLocalXPChange(int xp, bool offline)
	{
		if (xp != 0)
		{
			localPlayerResult.transform.FindChild("XP").FindChild("Change").GetComponentInChildren<SpriteText>().Text = "+" + xp.ToString();
		}
		else
		{
			localPlayerResult.transform.FindChild("XP").FindChild("Change").GetComponentInChildren<SpriteText>().Text = xp.ToString();
		}
		
		if(offline)
		{
			localPlayerResult.transform.FindChild("XP").FindChild("Change").GetComponentInChildren<SpriteText>().Text ="-";
		}
	}
	
	/// <summary>
	/// The sign is the inverse of the local result: when the local player lost, the opponent gains,
	/// so a change of 8 shows "+8".
	/// </summary>
	void UpdateOpponentRatingTotal(int ratingTotal, int ratingChange, bool won)
	{
		if (!won && ratingChange !=0)
		{
			opponentResult.transform.FindChild("Rating").FindChild("Total").GetComponentInChildren<SpriteText>().Text = "+" + ratingChange.ToString();
		}
		else if (ratingChange !=0)
		{
			opponentResult.transform.FindChild("Rating").FindChild("Total").GetComponentInChildren<SpriteText>().Text = "-" + ratingChange.ToString();
		}
		else
			opponentResult.transform.FindChild("Rating").FindChild("Total").GetComponentInChildren<SpriteText>().Text = ratingChange.ToString();
	}
	
	void UpdateOpponentRankTotal(int rankTotal, int rankChange, bool won)
	{
		opponentResult.transform.FindChild("Rank").FindChild("Change").GetComponentInChildren<SpriteText>().Text = rankChange.ToString();
	}
	
	/// <summary>
	/// Overwrites the opponent texts with absolute values instead of changes, and then reapplies
	/// the opponent placement.
	/// </summary>
	public void UpdateOpponentData(int rating, int rank)
	{
		opponentResult.transform.FindChild("Rating").FindChild("Total").GetComponentInChildren<SpriteText>().Text = rating.ToString();
		opponentResult.transform.FindChild("Rank").FindChild("Change").GetComponentInChildren<SpriteText>().Text = rank.ToString();
		
		itp2.UpdatePlacement(!won);
	}
	
	/// <summary>
	/// Moves the screen forward to z -35, then runs a fixed timeline: 3.0 seconds of waits (3.8
	/// seconds on a win) before input is unlocked, so Dismiss is ignored until then.
	/// </summary>
	IEnumerator Show(bool xpOnly)
	{
		transform.localPosition = new Vector3(0.0F, 0.0F, -35.0F);
		
		if (won) {
			AudioManager._PlaySfx(SFX.WinningCoda);
			yield return new WaitForSeconds(0.8F);
		}

		iTween.MoveBy(localPlayerResult, iTween.Hash("amount", new Vector3(-40.0F, 0.0F, 0.0F), "time", 1.0F, "easetype", "EaseInOutQuart"));
		
		yield return new WaitForSeconds(0.4f);
		
		AudioManager._PlaySfx(SFX.ConquerEmpty);
		
		yield return new WaitForSeconds(0.5f);
		// blinking.
		if (gainedLevel)
		{
			StartCoroutine(StartBlinking());
		}
		iTween.MoveBy(opponentResult, iTween.Hash("amount", new Vector3(40f, 0.0F, 0.0F), "time", 1.0F, "easetype", "EaseInOutQuart"));
		
		yield return new WaitForSeconds(0.4F);
		
		AudioManager._PlaySfx(SFX.ConquerEmpty);
		
		yield return new WaitForSeconds(0.5F);
		
		// The replay button is deactivated in Start, so this move is only relevant when showReplay
		// is set.
		if (showReplay != null)		// this is only the case if not vs AI. Currently out of the game.
			iTween.MoveBy(showReplay, new Vector3(0.0F, 28.0F, 0.0F), 1.0F);
		
		if(share.activeInHierarchy) {		
			iTween.MoveBy(share, new Vector3(0.0F, 28.0F, 0.0F), 1.0F);
		}
		
		iTween.MoveBy(backToMenu, new Vector3(0.0F, 28.0F, 0.0F), 1.0F);
		
		yield return new WaitForSeconds(0.20f);
		AudioManager._PlaySfx(SFX.ConquerEmpty);
		
		yield return new WaitForSeconds(1.0F);
		UIManager.instance.UnlockInput (false);
	}
	
	/// <summary>
	/// Each pass fades the level text out or in over 1 second; 14 passes make 7 full cycles and end
	/// on fully opaque, and the loop also stops if gainedLevel becomes false.
	/// </summary>
	IEnumerator StartBlinking()
	{
		GameObject levelText = localPlayerResult.transform.FindChild("LocalHero").FindChild("ResultScreenLocalHeroInfo(Clone)").FindChild("Player level").gameObject;
		bool visible = true;
		int blinkCount = 0;
		while (gainedLevel && blinkCount < 14)
		{
			if (visible) 
			{
				iTweenHelper.TweenToColor(levelText, new Color(1,1,1, 1), new Color(1,1,1,0), 1.0f, 0.0f);	
			} 
			else
			{
				iTweenHelper.TweenToColor(levelText, new Color(1,1,1, 0), new Color(1,1,1,1), 1.0f, 0.0f);	
			}
			yield return new WaitForSeconds(1.0f);
			visible = !visible;
			blinkCount++;
		}
	}
	
	/// <summary>
	/// Only a confirmation acts; input is locked before posting and then the screen moves to the
	/// next state, while a refusal leaves the result screen open.
	/// </summary>
	void PostToFacebookDelegate(bool post)
	{
		if(post)
		{
			UIManager.instance.LockInput();
			Debug.Log("Posting to facebook confirmed");
			MunerisFacebookCallback.PostToFacebook(Translations.GetString(1797, opponentName), Translations.GetString(reason));
			
			ContinueToNextState();
		}
	}
	
	
	void FacebookShare()
	{
		Debug.Log("Facebook Post: " + Translations.GetString(1797, opponentName) + " " + Translations.GetString(reason));
		
		// The popup's answer comes back through PostToFacebookDelegate.
		SimplePopup.ShowDefaultTwoButtonPopup(new DelegatePopup(PostToFacebookDelegate),
											  Translations.GetString(1799, opponentName),
											  Translations.GetString(1583),
											  Translations.GetString(1584),
											  false);
	}
	
	public void Dismiss()
	{
		// Blocked input is released only at the end of Show, so clicks made during the intro
		// animation do nothing.
		if (UIManager.instance.blockInput)
			return;
		
		// Play Sfx.
		AudioManager._PlaySfx(SFX.ButtonPressed);
		
		// Stops Show and any level blinking before leaving the screen.
		StopAllCoroutines();
		if (won && Game.Instance.Type != Game.GameType.TUTORIAL) {
			// Against the local AI, the opponent's name is taken from the AI hero card, and two
			// reason ids are remapped to other ids before moving on.
			if (Game.Instance.Type == Game.GameType.LOCAL_AI) {
				opponentName = Game.Instance.OpposingPlayer.HeroCard.Name; 
			}
			if (reason == 1186)
				reason = 1796;
			if (reason == 1184)
				reason = 1795;
			ContinueToNextState();
		} else {
			ContinueToNextState();
		}
	}
	
	/// <summary>
	/// For the local AI and the tutorial, the event depends on whether that mode still reports its
	/// game as started; every other type ends with GameOver.
	/// </summary>
	void ContinueToNextState() {
		switch (Game.Instance.Type) {
		case Game.GameType.LOCAL_AI:
			if (SinglePlayerGame.gameStarted)
				StateMachine.Trigger(SM_EVENTS.OfflineGame);
			else
				StateMachine.Trigger(SM_EVENTS.GameOver);
			break;
		case Game.GameType.TUTORIAL:
			if (TutorialManager.GameStarted)
				StateMachine.Trigger(SM_EVENTS.TutorialGame);
			else
				StateMachine.Trigger(SM_EVENTS.GameOver);
			break;
		default:
			StateMachine.Trigger (SM_EVENTS.GameOver);		// Normal multiplayer results.
			break;
		}
	}
}
