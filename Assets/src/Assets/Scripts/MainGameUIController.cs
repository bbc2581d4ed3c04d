/*
 * Drives the in-match screen: it turns clicks on cards, nodes, hero boxes and bars into calls on
 * PlayController, and it reacts to game, ability and controller events with messages, sounds and
 * tweened fight animations. A single UIMode value is the shared state that every click handler
 * branches on. Each assignment to it records the previous mode, shows the mode's prompt and raises
 * the static UIModeChanged event. Start subscribes the handlers, and for online game types it also
 * starts a one-second timer that counts down the per-action and per-turn time limits. When the
 * opponent is the local AI or the tutorial script, polling coroutines drive its moves and then end
 * its turn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GarbeRio.GameEngine;

public class MainGameUIController : MonoBehaviour {
	
	/// <summary>
	/// Supplies the mini cards for fights and ability feedback; setting OngoingFight to false calls
	/// its ExecuteDelayed.
	/// </summary>
	public GridTest grid;
	/// <summary>
	/// Brought in with the card or hero whenever the mode switches to CARD_INSPECT.
	/// </summary>
	public CreatureInspector creatureInspector;
	
	public UIButton musicToggleButton;
	public UIButton soundToggleButton;
	public UIButton endturnButton;
	
	public GameObject playerBar;
	public GameObject opponentBar;
	
	public GameObject tutorialClickDisabler;
	
	public IfGameOverScreen gameOverScreen;
	
	public TimeOutView timeOutview;
	
	/// <summary>
	/// Time.time of the last press on a graveyard button. It is 0 before any press, and
	/// float.MaxValue means no press is being tracked.
	/// </summary>
	private float graveyardPress;
	
	public UIButton graveyardButton;
	public UIButton opponentGraveyardButton;
	
	private GameObject tutBird;
	private GameObject arrow;
	private GameObject enemyCardCover;
	/// <summary>
	/// Set while a tutorial step may advance; NextTutorialTurnPart reads it through
	/// AllowNextTutorial.
	/// </summary>
	private bool allowNextTutorial = false;
	
	private Tutorial tutorial;
	
	public UIPanel pauseMenu;
	public bool isPauseMenuOpen;
	
	private MessageBar mainNotifier = null;
	private MessageBar secondaryNotifier = null;
	
	/// <summary>
	/// Together with discard, records which remote updates are still running, so ShowUpdateBar can
	/// build its text from both.
	/// </summary>
	private bool cards = false;
	private bool discard = false;
	
	public delegate bool SelectionHandler(GameObject card, bool selected);
	private SelectionHandler cardSelector;
	
	/// <summary>
	/// Every click handler branches on this value. Most values are selection states that an
	/// ability's target type selects; LOCAL_TURN, OPPONENTS_TURN and GAME_OVER are set by turn and
	/// game-over handling.
	/// </summary>
	public enum UI_MODE : int { NORMAL, CARD_INSPECT, 
		ZOOMED_CARD_VIEW, ZOOMED_CARD_VIEW_NON_BATCHED, DISCARD_PILE, ENEMY_DISCARD_PILE,
		UNIT_MOVE, UNIT_DEPLOY, HERO_SELECTION, ENEMY_HERO_SELECTION, ABILITY_ACTIVATION, ENEMY_CREATURE_SELECTION,
		FRIENDLY_CREATURE_SELECTION, ANY_CREATURE_SELECTION, ADJACENT_ENEMY_SELECTION, ADJACENT_FRIENDLY_SELECTION, ANY_ADJACENT_SELECTION, 
		SACRIFICE_SELECTION, SACRIFICE_ADJ_EMPTY_NODE_SELECTION,
		NEUTRAL_NODE_SELECTION, FRIENDLY_NODE_SELECTION, ALL_FRIENDLY_NODES_SELECTION, ANY_NODE_SELECTION,
		LOCAL_TURN, OPPONENTS_TURN, GAME_OVER, ADJACENT_EMPTY_NODE, AWAITING_INPUT};

	public delegate void UIModeChangedHandler(UI_MODE newMode, UI_MODE oldMode);
	/// <summary>
	/// Static, so listeners survive across scenes until OnDestroy sets it to null. It is raised on
	/// every UIMode assignment, including ones that do not change the value.
	/// </summary>
	public static event UIModeChangedHandler UIModeChanged;

	public bool AllowNextTutorial
	{
		get { return allowNextTutorial; }
		set { allowNextTutorial = value; }
	}

	/// <summary>
	/// In hotseat every player ID counts as local. In LOCAL_AI, REMOTE, FRIEND_MATCH and TUTORIAL
	/// games only the LocalPlayerID does. Any other game type returns false for every ID.
	/// </summary>
	private bool IsLocalPlayer(Player.PLAYER_ID playerID) {
		return Game.Instance.Type == Game.GameType.ONLY_HOTSEAT ||
			((Game.Instance.Type == Game.GameType.LOCAL_AI ||
			  Game.Instance.Type == Game.GameType.REMOTE || 
			  Game.Instance.Type == Game.GameType.FRIEND_MATCH ||
			  Game.Instance.Type == Game.GameType.TUTORIAL) && 
			 playerID == Game.Instance.LocalPlayerID);
	}	

	public static MainGameUIController Instance
	{
		get {
			// Looks the component up by tag only while the cache is empty. If no tagged object
			// exists the result is null and the next access searches again.
			if (_instance == null) {
				GameObject instanceGO = GameObject.FindGameObjectWithTag("MainGameUIController");
				if(instanceGO != null) _instance = instanceGO.GetComponent<MainGameUIController>();
			}
			return _instance;
		}
	}

	public static void Release()
	{
		// Clears the cached reference so the next Instance access searches the scene again.
		_instance = null;
	}

	void Awake() {
		if (TutorialManager.GameStarted) {
			// During a tutorial, input starts locked before Start and the tutorial setup run.
			UIManager.instance.LockInput();
		}
	}
	
	// Use this for initialization
	void Start()
	{
		
		// Passing false also subscribes GameOver. The AI pollers later call this with true, which
		// skips that subscription.
		RegisterEventHandlers(false);
		
		// The idle and turn timers run only for game types that are not hotseat, local AI or
		// tutorial, which leaves the remote and friend matches.
		if (Game.Instance.Type != Game.GameType.ONLY_HOTSEAT && 
			Game.Instance.Type != Game.GameType.LOCAL_AI && 
			Game.Instance.Type != Game.GameType.TUTORIAL) {
			this.LocalTurnStartTime = System.DateTime.Now;
			previousActionTime = System.DateTime.Now;
			// TimeoutTimerElapsed schedules itself again each time, so this single Invoke starts a
			// once-per-second loop that CancelInvoke in OnDisable stops.
			Invoke("TimeoutTimerElapsed", 1.0f);
		}

		menuHandler = GameObject.Find("MenuHandler").transform.GetComponentInChildren<MenuHandler>();
		
		mainNotifier = GameObject.FindWithTag("MainGameNotifier").GetComponent<MessageBar>();
		secondaryNotifier = GameObject.FindWithTag("MainGameBarNotifier").GetComponent<MessageBar>();

		// In the first three tutorials the notifier's sprite and both texts are hidden, and the
		// bar is moved to (200,200,200).
		if (TutorialManager.GameStarted && TutorialManager.Instance.IsOneOfTheFirstThreeTutorials) {
			mainNotifier.transform.GetComponentInChildren<PackedSprite>().Hide(true);
			mainNotifier.transform.FindChild("text").GetComponentInChildren<SpriteText>().Hide(true);
			mainNotifier.transform.FindChild("text2").GetComponentInChildren<SpriteText>().Hide(true);
			mainNotifier.transform.position = new Vector3(200,200,200);						
			
			MoveObjectOnZPlane("Menu button",-8);
		}

		graveyardButton.SetInputDelegate(BarGraveyardInput);
		// BarGraveyardInput reads these Data strings to tell the two graveyard buttons apart.
		graveyardButton.Data = "player";
		opponentGraveyardButton.SetInputDelegate(BarGraveyardInput);
		opponentGraveyardButton.Data = "opponent";
		
		if (TutorialManager.GameStarted) {
			// Tutorial props are created here and placed at (200,200,200). Only the enemy card
			// cover, in the first three tutorials, gets a position on the board.
			enemyCardCover = (GameObject) Instantiate(Resources.Load("Tutorial/enemycardcover"));
			Instantiate(Resources.Load("Support/TutorialHandler"));

			if (TutorialManager.Instance.IsOneOfTheFirstThreeTutorials) {
				enemyCardCover.transform.position = new Vector3(0,19.6f,0);
			} else {
				enemyCardCover.transform.position = new Vector3(200,200,200);
			}
			
			arrow = (GameObject) Instantiate(Resources.Load("Tutorial/arrow"));
			arrow.transform.position = new Vector3(200,200,200);

			tutBird = (GameObject) Instantiate(Resources.Load("Tutorial/bird"));
			tutBird.transform.position = new Vector3(200,200,200);
			
			TutorialUIController.Instance.SetTutorialUI();			
		}		
	}

	public void RegisterEventHandlers(bool AI) {
		// Handlers subscribed here must match UnregisterEventHandlers exactly. Each extra call
		// adds another copy of each delegate, so one event would then run the handler more than
		// once.
		Ability.TargetingRequiredEvent += AbilityTargetingHandler;
		Ability.SacrificeRequiredEvent += SacrificeTargetingHandler;
		if(!AI) {
			Game.Instance.GameOverEvent += GameOver;
		}
		Game.Instance.TurnChangedEvent += TurnChangedHandler;
		Game.Instance.GameStarting += GameStartHandler;
		Ability.AbilityActivated += AbilityActivatedHandler;
		Customization.FightEvent += HandleFightEvent;
		Customization.UnitMovedToNode += HandleUnitMovedToNode;
		PlayController.Instance.FightStartingEvent += HandleFightStartingEvent;
		PlayController.Instance.CreatureDeployed += CreatureDeployed;
		MessageReplyHandler.DesyncronizedEvent += Desyncronized;
		TutorialUIController.ShowTutorialParticlesEvent += ShowTutorialParticlesHandler;
		// The card and discard-pile update events exist only on the remote controller. The four
		// handlers set the cards and discard flags that drive ShowUpdateBar.
		if(PlayController.Instance is RemotePlayController) {
			(PlayController.Instance as RemotePlayController).UpdatingCards += ShowUpdatingCards;
			(PlayController.Instance as RemotePlayController).UpdatingDiscardPile += ShowUpdatingDiscardPile;
			(PlayController.Instance as RemotePlayController).CardsUpdated += HideUpdatingCards;
			(PlayController.Instance as RemotePlayController).DiscardPileUpdated += HideUpdatingDiscardPile;
		}
	}

	/// <summary>
	/// Mirrors RegisterEventHandlers. The AI flag must match the one used when subscribing so that
	/// GameOver is removed or kept alike.
	/// </summary>
	public void UnregisterEventHandlers(bool AI) {
		Ability.TargetingRequiredEvent -= AbilityTargetingHandler;
		Ability.SacrificeRequiredEvent -= SacrificeTargetingHandler;
		if(!AI) {
			Game.Instance.GameOverEvent -= GameOver;
		}
		Game.Instance.TurnChangedEvent -= TurnChangedHandler;
		Game.Instance.GameStarting -= GameStartHandler;
		Ability.AbilityActivated -= AbilityActivatedHandler;
		Customization.FightEvent -= HandleFightEvent;
		Customization.UnitMovedToNode -= HandleUnitMovedToNode;
		PlayController.Instance.FightStartingEvent -= HandleFightStartingEvent;
		PlayController.Instance.CreatureDeployed -= CreatureDeployed;
		MessageReplyHandler.DesyncronizedEvent -= Desyncronized;
		TutorialUIController.ShowTutorialParticlesEvent -= ShowTutorialParticlesHandler;
		if(PlayController.Instance is RemotePlayController) {
			(PlayController.Instance as RemotePlayController).UpdatingCards -= ShowUpdatingCards;
			(PlayController.Instance as RemotePlayController).UpdatingDiscardPile -= ShowUpdatingDiscardPile;
			(PlayController.Instance as RemotePlayController).CardsUpdated -= HideUpdatingCards;
			(PlayController.Instance as RemotePlayController).DiscardPileUpdated -= HideUpdatingDiscardPile;
		}
	}

	void OnDisable()
	{
		// Static events are removed without checks. Game and PlayController are checked for null
		// first, because either may already be gone when the component is disabled.
		Ability.TargetingRequiredEvent -= AbilityTargetingHandler;
		Ability.SacrificeRequiredEvent -= SacrificeTargetingHandler;
		if (Game.Instance != null) {
			Game.Instance.GameOverEvent -= GameOver;
			Game.Instance.TurnChangedEvent -= TurnChangedHandler;
			Game.Instance.GameStarting -= GameStartHandler;
		}
		Ability.AbilityActivated -= AbilityActivatedHandler;
		Customization.FightEvent -= HandleFightEvent;
		Customization.UnitMovedToNode -= HandleUnitMovedToNode;
		if (PlayController.Instance != null) {
			PlayController.Instance.FightStartingEvent -= HandleFightStartingEvent;
		}
		MessageReplyHandler.DesyncronizedEvent -= Desyncronized;
		// Stops the self-rescheduling timeout loop started in Start.
		CancelInvoke("TimeoutTimerElapsed");
	}

	/// <summary>
	/// Clear all used refs
	/// </summary>
	void OnDestroy() {
		// Setting the static event to null drops every subscriber, not just this instance.
		UIModeChanged = null;
		grid = null;
		creatureInspector = null;
	}

	private void Desyncronized() {
		// A desync ends the match with the opponent as winner and the Lost_Connection victory
		// type.
		Game game = Game.Instance;
		Player.PLAYER_ID opponent = Game.OpponentOfPlayerID(game.LocalPlayerID);
		game.GameOver(opponent, Game.VictoryType.Lost_Connection);
	}
	
	private System.DateTime localTurnStartTime;
	private System.DateTime previousActionTime;
	
	private void TimeoutTimerElapsed() {
		// Rescheduled before any early return, so the loop keeps running across turns and after
		// game over.
		Invoke("TimeoutTimerElapsed", 1.0f);
		
		System.TimeSpan uspa = System.DateTime.Now - this.LocalTurnStartTime;
		System.TimeSpan lastAct = System.DateTime.Now - previousActionTime;
		
		//If game is over or if it's not your turn - do not continue.
		if(Game.Instance.IsGameOver() || Game.Instance.LocalPlayerID != Game.Instance.PlayerIDWithTurn) {
			this.localTurnStartTime = System.DateTime.Now;
			previousActionTime = System.DateTime.Now;
			return;
		}

		string msg;
		float diff;
		float secondsLeft;
		
		// The action limit is 90 s since the last action and the turn limit is 180 s since the
		// turn started. For example, with 30 s since the last action and 100 s since turn start,
		// 60 is less than 80, so the action branch runs with 60 s left.
		float howLongUntilPerActionTimeout = 90 - (float)lastAct.TotalSeconds;
		float howLongUntilPerTurnTimeout = 180.0f - (float) uspa.TotalSeconds;
		
		if(howLongUntilPerActionTimeout < howLongUntilPerTurnTimeout) {
			secondsLeft = howLongUntilPerActionTimeout;
			diff = 11;
			msg = Translations.GetString(1276) + " ";
			
			// Only the time-out view shows the per-action countdown. msg and diff set above are
			// not read in this branch.
			this.timeOutview.UpdateTimeLeft(secondsLeft);

			// This fires once more than 93 s have passed since the last recorded action. It sends
			// a keep-alive message each tick but does not reset previousActionTime.
			if(secondsLeft + 3 < 0) {
				MessageCreator._StillAlive();
			}
			return;
		} else {
			// The turn limit is now the nearer one. For example, with 10 s since the last action
			// and 170 s since turn start, the remainders are 80 and 10, so this branch runs with
			// 10 s left.
			timeOutview.Hide();
			secondsLeft = howLongUntilPerTurnTimeout;
			diff = 3+12;
			msg = Translations.GetString(1275) + " ";
			
			// Below zero the turn is ended for the local player. In the last 15 s (diff) the menu
			// is closed, a timer sound plays and the whole seconds left are shown each tick.
			if(secondsLeft < 0) {
				PlayController.Instance.EndTurn(Game.Instance.LocalPlayerID);
			} else if(secondsLeft < diff && secondsLeft >= 0) {
				menuHandler.Uninitialize(true);
				AudioManager._PlaySfx(SFX.Timer);
				mainNotifier.DisplayMessage(msg+Mathf.FloorToInt(secondsLeft).ToString() + " " + Translations.GetString(1648));
			}			
		}
	}

	/// <summary>
	/// Called by card, node and end-turn input. It runs only during the local turn of a networked
	/// game type.
	/// </summary>
	public void ResetIdleTimer() {
		//server resets either way on server that's responsible. We just need to reset it in case the server responsible is the other end.
		if(Game.Instance.Type != Game.GameType.ONLY_HOTSEAT && 
			Game.Instance.Type != Game.GameType.LOCAL_AI && 
			Game.Instance.Type != Game.GameType.TUTORIAL &&
			Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID) {

			double howLong = (System.DateTime.Now - previousActionTime).TotalSeconds;

			// Throttles keep-alives. With actions at 0, 10 and 20 s, the call at 10 s does nothing
			// and the call at 20 s resets the clock and sends one message.
			if(howLong > 15 ) {
				previousActionTime = System.DateTime.Now;
				MessageCreator._StillAlive();
			}
		}
	}

	// Animation triggers
	private void HandleFightStartingEvent() {
		// A fight is suppposed to trigger both upon attack, and if a unit
		//  initiates an attack on a new card when the old card it's on
		//  evaporates. This later attack does not come as a separate message,
		//  hence this new event, which should reset between sequences of attacks.
		OngoingFight = true;
		OngoingAnimation = true;
	}

	private void HandleFightEvent(Creature attacker, Customization.FightEventHelper attackerDamage,
	                              Creature defender, Customization.FightEventHelper defenderDamage) {
		// The split fight animation with a pause for the player is used only in the RULES_1
		// tutorial on turn 2. All other games use the plain fight coroutine.
		if (!TutorialManager.GameStarted) {
			StartCoroutine(FightCoroutine(attacker, attackerDamage, defender, defenderDamage));
		} else if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1
				   && Game.Instance.TurnNumber == 2) {
			StartCoroutine(TutorialFightCoroutine(attacker, attackerDamage, defender, defenderDamage));
		} else {
			StartCoroutine(FightCoroutine(attacker, attackerDamage, defender, defenderDamage));
		}
	}

	private IEnumerator FightCoroutine(Creature attacker, Customization.FightEventHelper attackerDamage,
									   Creature defender, Customization.FightEventHelper defenderDamage) {
		// First lock the input first to not allow new fight or move ops during the animation.
		UIManager.instance.LockInput();
		// The finally block pairs the UnlockInput below with the LockInput above when the iterator
		// finishes or throws.
		try {
			mainNotifier.DisplayMessage(Translations.GetString(attacker.NameKey) + " " + Translations.GetString(1179) + " " + Translations.GetString(defender.NameKey));
			IfMiniCard attMiniCard = grid.GetMiniCardWithID(attacker.CardID);
			IfMiniCard defMiniCard = grid.GetMiniCardWithID(defender.CardID);
			Vector3 direction = defMiniCard.transform.position - attMiniCard.transform.position;
			// direction is 0.4 of the vector between the two cards. Battle starts its own
			// coroutine and is not awaited, so the damage phases below overlap its tail.
			Battle(attMiniCard.gameObject, defMiniCard.gameObject, direction * 0.4f, 0.3f);

			// The damage phases run in the order quick, normal, slow. Each takes about 1.6 s and
			// is skipped when neither side takes damage in it.
			if (attackerDamage.quick > 0 || defenderDamage.quick > 0) {
				mainNotifier.DisplayMessage(Translations.GetString(1274));
				yield return new WaitForSeconds(0.4f);
				AudioManager.Instance.PlaySfx(SFX.Strike);
				yield return new WaitForSeconds(0.2f);
				attMiniCard.DisplayDamage(attackerDamage.quick);
				defMiniCard.DisplayDamage(defenderDamage.quick);	
				yield return new WaitForSeconds(1.0f);
			}
			
			if (attackerDamage.normal > 0 || defenderDamage.normal > 0) {
				mainNotifier.DisplayMessage(Translations.GetString(1272));
				yield return new WaitForSeconds(0.4f);
				AudioManager.Instance.PlaySfx(SFX.Strike);	
				yield return new WaitForSeconds(0.2f);
				attMiniCard.DisplayDamage(attackerDamage.normal);
				defMiniCard.DisplayDamage(defenderDamage.normal);
				yield return new WaitForSeconds(1.0f);
			}
			
			// Printing 0 is boring
			if (attackerDamage.slow > 0 || defenderDamage.slow > 0) {
				mainNotifier.DisplayMessage(Translations.GetString(1273));
				yield return new WaitForSeconds(0.4f);
				AudioManager.Instance.PlaySfx(SFX.Strike);
				yield return new WaitForSeconds(0.2f);
				attMiniCard.DisplayDamage(attackerDamage.slow);
				defMiniCard.DisplayDamage(defenderDamage.slow);
				yield return new WaitForSeconds(1.0f);
			}
	
			// Stat indicators are refreshed only after all damage numbers have been shown.
			attMiniCard.StatIndicator.Refresh();
			defMiniCard.StatIndicator.Refresh();
			
			yield return new WaitForSeconds(0.5f);
			attMiniCard.FadeFlash(0.5f, 1.5f);
			defMiniCard.FadeFlash(0.5f, 1.5f);
			// Through the OngoingFight setter this also runs grid.ExecuteDelayed, which releases
			// work held back during the fight.
			OngoingFight = false;
			
			OngoingAnimation = false;
		} finally {
			// Unlock the input after animations is done.
			UIManager.instance.UnlockInput(false);
		}
	}

	/// <summary>
	/// Same fight as FightCoroutine, except that the lunge and the hit are split by TutorialBattle
	/// and RestOfTutorialBattle. Between them the player is asked to tap, and only normal damage is
	/// shown.
	/// </summary>
	private IEnumerator TutorialFightCoroutine(Creature attacker, Customization.FightEventHelper attackerDamage,
									   		   Creature defender, Customization.FightEventHelper defenderDamage) 
	{
		// First lock the input first to not allow new fight or move ops during the animation.
		UIManager.instance.LockInput();
		
		try {
			IfMiniCard attMiniCard = grid.GetMiniCardWithID(attacker.CardID);
			IfMiniCard defMiniCard = grid.GetMiniCardWithID(defender.CardID);
			Vector3 direction = defMiniCard.transform.position - attMiniCard.transform.position;

			OngoingAnimation = true;
			Battle(attMiniCard.gameObject, defMiniCard.gameObject, direction * 0.4f, 0.3f);
			
			yield return new WaitForSeconds(0.2f);
			
			AudioManager.Instance.PlaySfx(SFX.Strike);	
			
			yield return new WaitForSeconds(0.6f);

			OngoingAnimation = false;
			
			// While the tutorial waits for a tap, input is unlocked and this loop polls every 0.05
			// s. It ends when continueTutorial is set elsewhere or the wait flag clears, and input
			// is then locked again.
			if (TutorialUIController.WaitForUserInput) {
				AllowNextTutorial = true;
				continueTutorial = false;
				UIManager.instance.UnlockInput(false);
				while (TutorialUIController.WaitForUserInput && !continueTutorial) {
					yield return new WaitForSeconds(0.05f);
				}
				UIManager.instance.LockInput();
				continueTutorial = false;
				AllowNextTutorial = false;
			}
			
			// RestOfTheBattle repeats the second half of StartBattle: the flash and the return
			// moves.
			OngoingAnimation = true;
			
			RestOfTheBattle(attMiniCard.gameObject, defMiniCard.gameObject, direction * 0.4f, 0.3f);
			
			yield return new WaitForSeconds(0.3f);			
			
			// Printing 0 is boring
			if (attackerDamage.normal > 0 || defenderDamage.normal > 0) {
				mainNotifier.DisplayMessage(Translations.GetString(1272));
				yield return new WaitForSeconds(0.2f);
				attMiniCard.DisplayDamage(attackerDamage.normal);
				defMiniCard.DisplayDamage(defenderDamage.normal);
	
				attMiniCard.StatIndicator.Refresh();
				defMiniCard.StatIndicator.Refresh();
				
				yield return new WaitForSeconds(1.0f);
			}
			
			OngoingAnimation = false;
			
			// A second pause for the player after the damage, with the same unlock, poll and
			// relock pattern as above.
			continueTutorial = false;
			AllowNextTutorial = true;
			UIManager.instance.UnlockInput(false);
			while (TutorialUIController.WaitForUserInput && !continueTutorial) {
				yield return new WaitForSeconds(0.05f);
			}
			UIManager.instance.LockInput();			
			continueTutorial = false;
			AllowNextTutorial = true;
			
			yield return new WaitForSeconds(0.5f);
			OngoingAnimation = true;
			attMiniCard.FadeFlash(0.5f, 1.5f);
			defMiniCard.FadeFlash(0.5f, 1.5f);
			OngoingFight = false;
			OngoingAnimation = false;
		} finally {
			// Unlock the input after animations is done.
			UIManager.instance.UnlockInput(false);
		}
	}
	
	/// <summary>
	/// Uses the same tutorial test as HandleFightEvent so the two halves of the tutorial animation
	/// stay paired; TutorialBattle plays only the lunge.
	/// </summary>
	public void Battle(GameObject attacker, GameObject defender, Vector3 direction, float time) {
		if (!TutorialManager.GameStarted) {
			StartCoroutine(StartBattle(attacker, defender, direction, time));
		} else if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1
				   && Game.Instance.TurnNumber == 2) {
			StartCoroutine(TutorialBattle(attacker, defender, direction, time));
		} else {
			StartCoroutine(StartBattle(attacker, defender, direction, time));
		}
	}
	
	private void RestOfTheBattle(GameObject attacker, GameObject defender, Vector3 direction, float time) {
		StartCoroutine(RestOfTutorialBattle(attacker, defender, direction, time));
	}
	
	private IEnumerator StartBattle(GameObject attacker, GameObject defender, Vector3 direction, float time) {
		// The attacker lunges 0.3 of direction. With cards 10 units apart the callers pass
		// direction 4, so the attacker moves 1.2 units and the defender 0.4.
		iTween.MoveBy(attacker, 
			iTween.Hash("amount", direction * 0.3f, "time", time, "easetype", iTween.EaseType.easeInOutElastic));

		// With time 0.3 the defender starts recoiling 0.2 s into the lunge, so the two moves
		// overlap.
		yield return new WaitForSeconds(time - 0.1f);
		
		iTween.MoveBy(defender, direction * 0.1f, 0.30f);
			
		yield return new WaitForSeconds(0.20f);
		
		attacker.GetComponentInChildren<IfMiniCard>().Flash(IfMiniCard.FLASH_COLOR.WHITE);
		defender.GetComponentInChildren<IfMiniCard>().Flash(IfMiniCard.FLASH_COLOR.WHITE);
		
		// The attacker returns by the same amount it lunged, and the defender follows 0.1 s later,
		// so both cards end where they started.
		iTween.MoveBy(attacker, 
			iTween.Hash("amount", -direction * 0.3f, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuart));

		yield return new WaitForSeconds(0.1f);
		
		iTween.MoveBy(defender, -direction * 0.1f, 0.20f);

		// This trailing wait delays only the end of this coroutine. Callers start it without
		// waiting on it.
		yield return new WaitForSeconds(1.20f);		
	}
		
	private IEnumerator TutorialBattle(GameObject attacker, GameObject defender, Vector3 direction, float time) {
		iTween.MoveBy(attacker, 
			iTween.Hash("amount", direction * 0.3f, "time", time, "easetype", iTween.EaseType.easeInOutElastic));

		yield return new WaitForSeconds(time - 0.1f);
		
		iTween.MoveBy(defender, direction * 0.1f, 0.30f);
			
		yield return new WaitForSeconds(0.20f);		
	}	

	/// <summary>
	/// Completes the move pair begun by TutorialBattle. It must follow that call for the same
	/// cards, or they stay displaced.
	/// </summary>
	private IEnumerator RestOfTutorialBattle(GameObject attacker, GameObject defender, Vector3 direction, float time) {
		attacker.GetComponentInChildren<IfMiniCard>().Flash(IfMiniCard.FLASH_COLOR.WHITE);
		defender.GetComponentInChildren<IfMiniCard>().Flash(IfMiniCard.FLASH_COLOR.WHITE);
		
		iTween.MoveBy(attacker, 
			iTween.Hash("amount", -direction * 0.3f, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuart));

		yield return new WaitForSeconds(0.1f);
		
		iTween.MoveBy(defender, -direction * 0.1f, 0.20f);
	}

	private void CreatureHealthChanged(Creature critter, int points) {
		
	}

	private void GameStartHandler() {
		// The match-time analytics event is named by tutorial stage. GameOver ends the timed event
		// under the same name test.
		if(TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.AI_STARTER) {
			EventReporter.ReportEvent("TUTORIAL_5_BATTLE_TIME", false, true);
		} else {
			EventReporter.ReportEvent("MATCH_START", true, true);
		}
	}

	public Card AbilityCard {
		get { return abilityCard; }
	}

	private IfCard selectedIfCard;

	private IfCard SelectedIfCard {
		get {
			return selectedIfCard;
		}
		set {
			// Sound depends on the transition. Clearing an existing selection plays the deselect
			// sound and selecting a board mini card plays the unit sound. Any other card plays the
			// card sound, and clearing an empty selection plays nothing.
			if (value == null && selectedIfCard != null) {
				// Deselect
				AudioManager.Instance.PlaySfx(SFX.DeselectUnit);
			} else if (value != null && value is IfMiniCard) {
				// Select
				AudioManager.Instance.PlaySfx(SFX.SelectUnit);
			} else if (value != null) {
				// Select and bring in
				AudioManager.Instance.PlaySfx(SFX.SelectCard);
			}
			selectedIfCard = value;
			// Raised on every assignment, even when the value is unchanged. The empty delegate at
			// the declaration means it is never null.
			SelectedCardChangedEvent(selectedIfCard);
		}
	}
	public event System.Action<IfCard> SelectedCardChangedEvent = delegate {};

	public UI_MODE UIMode
	{
		get {
			return uiMode;
		}
		private set {
			// oldMode changes only on a real change, so reassigning the same mode reruns the
			// prompt and event without losing the previous mode.
			if (uiMode != value) {
				oldMode = uiMode;
			}
			uiMode = value;
			// Returning to NORMAL drops the pending ability card and clears any sacrifice already
			// chosen for it.
			if (uiMode == UI_MODE.NORMAL) {
				if (abilityCard != null)
					abilityCard.Ability.chosenSacrifice = null;
				abilityCard = null;
			}
			// These messages appear above the top bar when in certain modes
			if (uiMode == UI_MODE.ENEMY_CREATURE_SELECTION) {
				mainNotifier.DisplayMessage(Translations.GetString(1277), true);
			} else if (uiMode == UI_MODE.FRIENDLY_CREATURE_SELECTION) {
				mainNotifier.DisplayMessage(Translations.GetString(1278), true);
			} else if (uiMode == UI_MODE.ABILITY_ACTIVATION) {
				mainNotifier.DisplayMessage(Translations.GetString(1279), true);
			} else if (uiMode == UI_MODE.HERO_SELECTION) {
				mainNotifier.DisplayMessage(Translations.GetString(1279), true);
			} else if (uiMode == UI_MODE.ENEMY_HERO_SELECTION) {
				mainNotifier.DisplayMessage(Translations.GetString(1279), true);
			} else if (uiMode == UI_MODE.NEUTRAL_NODE_SELECTION) {
				mainNotifier.DisplayMessage(Translations.GetString(1296), true);
			} else if (uiMode == UI_MODE.FRIENDLY_NODE_SELECTION) {
				mainNotifier.DisplayMessage(Translations.GetString(1297), true);
			} else if (uiMode == UI_MODE.ALL_FRIENDLY_NODES_SELECTION) {
				mainNotifier.DisplayMessage(Translations.GetString(1637), true);
			} else if (uiMode == UI_MODE.SACRIFICE_SELECTION) {
				// The sacrifice prompt depends on the ability: the babaYagaHack flag, then the
				// move-to-adjacent-node ability type, then the default text.
				if(abilityCard.Ability.babaYagaHack) {
					mainNotifier.DisplayMessage(Translations.GetString(1176), true);
				} else if (abilityCard.Ability is Ability_MoveFriendlyUnitToAdjacentNode) {
					mainNotifier.DisplayMessage(Translations.GetString(1638), true);
				} else {
					mainNotifier.DisplayMessage(Translations.GetString(1195), true);
				}
			} else if (uiMode == UI_MODE.SACRIFICE_ADJ_EMPTY_NODE_SELECTION) {
				mainNotifier.DisplayMessage(Translations.GetString(1177), true);
			} else {
				// Any mode without its own prompt lets the notifier hide by itself.
				mainNotifier.Autohide = true;
			}

			if (UIModeChanged != null)
				UIModeChanged(uiMode, oldMode);
		}
	}

	/// <summary>
	/// Restore the previous UI mode. This has only one step of memory so it's
	/// not reentrant (that is, if the new mode is set twice in a row, calling
	/// this restores the first mode).
	/// </summary>
	public void ReturnToPreviousMode()
	{
		UIMode = oldMode;
	}

	private bool ongoingFight = false;
	public bool OngoingFight
	{
		get {
			return ongoingFight;
		}
		private set {
			ongoingFight = value;
			// Only clearing the flag triggers ExecuteDelayed. Setting it true does nothing else.
			if (!ongoingFight) {
				grid.ExecuteDelayed();
			}
		}
	}

	private bool ongoingAnimation = false;
	// Unlike OngoingFight, OngoingAnimation is permanent. That is:
	//   1. It's set manually to true before any animation.
	//   2. It's set to false in the end of the animation coroutine.
	// Hence timeout is not used.
	public bool OngoingAnimation
	{
		get {
			return ongoingAnimation;
		}
		set {
			ongoingAnimation = value;
		}
	}

	public System.DateTime LocalTurnStartTime
	{
		get {
			return localTurnStartTime;
		}
		set {
			localTurnStartTime = value;
		}
	}

	private Card heroCard;

	public Card ZoomedCard
	{
		get {
			return zoomedCard;
		}
	}

	/// <summary>
	/// The batched and non-batched views differ only in the mode value, which listeners of
	/// UIModeChanged read.
	/// </summary>
	public void ShowZoomedViewOf(Card card) 
	{
		zoomedCard = card;
		UIMode = UI_MODE.ZOOMED_CARD_VIEW;
	}

	public void ShowZoomedViewOfNonBatched(Card card) 
	{
		zoomedCard = card;
		UIMode = UI_MODE.ZOOMED_CARD_VIEW_NON_BATCHED;
	}

	public bool UseAbility(Card aCard) {
		bool used = PlayController.Instance.ActivateAbility(Game.Instance.LocalPlayerID, aCard);
		// Reassigning the current mode reruns its prompt and raises UIModeChanged without changing
		// oldMode, so views refresh after the ability call.
		this.UIMode = this.UIMode;
		return used;
	}

	public void AbilityTargetingHandler(Card aCard)
	{
		// abilityCard is stored before the switch, so it stays set even when an unknown target
		// type throws.
		abilityCard = aCard;
		switch (aCard.Ability.targetType) {
			case Ability.TARGET.ENEMY_CREATURE:
				UIMode = UI_MODE.ENEMY_CREATURE_SELECTION;
				break;
			case Ability.TARGET.NEUTRAL_NODE:
				UIMode = UI_MODE.NEUTRAL_NODE_SELECTION;
				break;
			case Ability.TARGET.FRIENDLY_NODE:
				UIMode = UI_MODE.FRIENDLY_NODE_SELECTION;
				break;
			case Ability.TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD:
				UIMode = UI_MODE.ALL_FRIENDLY_NODES_SELECTION;
				break;
			case Ability.TARGET.FRIENDLY_CREATURE:
				UIMode = UI_MODE.FRIENDLY_CREATURE_SELECTION;
				break;
			case Ability.TARGET.SINGLE_ADJACENT_ENEMY:
				UIMode = UI_MODE.ADJACENT_ENEMY_SELECTION;
				break;
			case Ability.TARGET.SINGLE_ADJACENT_FRIENDLY:
				UIMode = UI_MODE.ADJACENT_FRIENDLY_SELECTION;
				break;
			case Ability.TARGET.ANY_ADJACENT_UNIT:
				UIMode = UI_MODE.ANY_ADJACENT_SELECTION;
				break;
			case Ability.TARGET.ANY_CREATURE:
				UIMode = UI_MODE.ANY_CREATURE_SELECTION;
				break;
			case Ability.TARGET.ANY_NODE:
				UIMode = UI_MODE.ANY_NODE_SELECTION;
				break;
			case Ability.TARGET.SINGLE_SACRIFICE_ADJACENT_NODE:
				UIMode = UI_MODE.SACRIFICE_ADJ_EMPTY_NODE_SELECTION;
				break;
			// Both adjacent-node target types share the ADJACENT_EMPTY_NODE mode, and
			// damaged-creature targeting reuses ANY_CREATURE_SELECTION.
			case Ability.TARGET.ADJACENT_NODES:
				UIMode = UI_MODE.ADJACENT_EMPTY_NODE;
				break;
			case Ability.TARGET.ANY_ADJACENT_NODE:
				UIMode = UI_MODE.ADJACENT_EMPTY_NODE;
				break;
			case Ability.TARGET.ANY_DAMAGED_CREATURE:
				UIMode = UI_MODE.ANY_CREATURE_SELECTION;
				break;
			default:
				throw new System.NotImplementedException(aCard.Ability.targetType.ToString());
		}
	}

	public void SacrificeTargetingHandler(Card aCard)
	{
		// SelectCard later reads this card when the player picks the creature to sacrifice.
		abilityCard = aCard;
		UIMode = UI_MODE.SACRIFICE_SELECTION;
	}

	public GameObject SelectedCardGO() {
		return SelectedIfCard.gameObject;
	}

	public Card SelectedCard()
	{
		// Returns null when nothing is selected; otherwise it returns the card behind the selected
		// view.
		if (SelectedIfCard == null) {
			return null;
		}
		return SelectedIfCard.Card;
	}

	public Card HeroCard {
		get { return heroCard; }
		set { heroCard = value; }
	}

	private bool allowCardSelection = true;

	public bool AllowCardSelection {
		get { return allowCardSelection; }
		set { allowCardSelection = value; }
	}

	public void SelectCard(IfMainGameCard ifCard)
	{
		// The idle timer is reset even when card selection is disabled.
		ResetIdleTimer();
		
		if (!allowCardSelection) return;

		IfMiniCard miniCard = ifCard as IfMiniCard;
		Card card = ifCard.Card;
		
		//If UI_MODE is in discard pile, simply select that card only if it is yours.
		if (UIMode == UI_MODE.DISCARD_PILE) {
			if (card.Owner == Game.Instance.LocalPlayerID) {
				SelectedIfCard = ifCard;
			}
			return;
		}
		if (UIMode == UI_MODE.ENEMY_DISCARD_PILE) {
			if (card.Owner != Game.Instance.LocalPlayerID) {
				SelectedIfCard = ifCard;
			}
			return;
		}
		
		// An exact type check is used, so only a board mini card can be a sacrifice. The mode is
		// left only if the ability actually activated.
		if (UIMode == UI_MODE.SACRIFICE_SELECTION && ifCard.GetType() == typeof(IfMiniCard)) {
			// Creature selected as sacrifice for ability
			bool abilityUsed = false;
			if (miniCard.IsValidAbilityTargetForMode(UIMode)) {
				abilityCard.Ability.chosenSacrifice = card;
				abilityUsed = PlayController.Instance.ActivateAbility(Game.Instance.PlayerIDWithTurn, abilityCard);
			}
			
			if (abilityUsed)
				UIMode = UI_MODE.NORMAL;
			return;
		}
		
		// A pending ability with a valid creature target fires at once. An invalid creature
		// cancels the pending ability and the click is then handled as a normal selection.
		if (abilityCard != null && ifCard.GetType() == typeof(IfMiniCard)){ //Ability which targets a creature other than self
			
			if (miniCard.IsValidAbilityTargetForMode(uiMode)) {
				PlayController.Instance.ActivateAbilityWithTargetCreature(Game.Instance.LocalPlayerID, abilityCard, card as Creature);
				UIMode = UI_MODE.NORMAL;
				return;
			} else {
				abilityCard.Ability.chosenSacrifice = null;
				abilityCard = null;
			}
		}
		
		// Clicking an enemy creature moves the selected creature onto that creature's node when it
		// may enter, which leads to a fight. Otherwise the enemy is only inspected.
		if (card.Owner != Game.Instance.LocalPlayerID) {
			if (Customization.CanEnterNode(SelectedCard() as Creature, (card as Creature).HostNode)) {
				SelectNode((card as Creature).HostNode);
			} else {
				// List hypothetical combat affects by default, but with enemy orientation.
				SelectedIfCard = ifCard;
				UIMode = UI_MODE.CARD_INSPECT;
				creatureInspector.BringIn(card);
				
			}
			return;
		}
		
		SelectedIfCard = ifCard;
		
		// Outside the local turn an own card is selected but no mode is set for it.
		if (Game.Instance.LocalPlayerID == Game.Instance.PlayerIDWithTurn) {
			if (ifCard is IfMiniCard) {
				UIMode = UI_MODE.CARD_INSPECT;
				creatureInspector.BringIn(card);
			} else if (card is Creature) {
				UIMode = UI_MODE.UNIT_DEPLOY;
			} else if (card is Spell) {
				if (!Customization.CanHandCardBePlayed(Game.Instance, card, card.Owner)) {
					UIMode = UI_MODE.NORMAL;
				} else {
					// Returns before the abilityCard reset at the end, so a card stored by
					// AbilityTargetingHandler or SacrificeTargetingHandler during this call is
					// kept.
					if (card.Ability.RequiresTargeting() || card.Ability.requiresSacrifice) {
						PlayController.Instance.ActivateAbility(card.Owner, card);
						return;
					} else if (card.Ability.TargetsPlayer() != null) {
						UIMode = UI_MODE.ABILITY_ACTIVATION;
					}
				}
			}
		}
		// Every path that reaches here drops any pending ability.
		abilityCard = null;
	}

	public bool SelectNode(Node node)
	{
		ResetIdleTimer();
		
		// Node-target abilities cannot aim at a stronghold here. Only the all-friendly-nodes type,
		// checked next, accepts one.
		if (abilityCard != null && !(node is Stronghold)) {
			if (abilityCard.Ability.targetType == Ability.TARGET.FRIENDLY_NODE ||
				abilityCard.Ability.targetType == Ability.TARGET.NEUTRAL_NODE ||
			    abilityCard.Ability.targetType == Ability.TARGET.ENEMY_NODE ||
				abilityCard.Ability.targetType == Ability.TARGET.ANY_NODE ||
				abilityCard.Ability.targetType == Ability.TARGET.SINGLE_SACRIFICE_ADJACENT_NODE ||
				abilityCard.Ability.targetType == Ability.TARGET.ANY_ADJACENT_NODE) 
			{
				PlayController.Instance.ActivateAbilityWithTargetNode(Game.Instance.LocalPlayerID, abilityCard, node);
				DeselectAll();
				return true;
			}
		}

		if (abilityCard != null && abilityCard.Ability.targetType == Ability.TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD) {
			PlayController.Instance.ActivateAbilityWithTargetNode(Game.Instance.LocalPlayerID, abilityCard, node);
			DeselectAll();
			return true;
		}

		// With no node ability pending, the click is an attempt to deploy or move the selected
		// creature. The selection is cleared either way.
		bool cardPlayed = PlayCreatureTo(node);
		DeselectAll();
		
		return cardPlayed;
	}
	
	// This is the cheapest quick fix to be able to show a relevant enough description in the event message.
	// Ideally, more of the text should be shown w/ scroll effect or something, but that's a separate task.
	private string AbbreviateDescription(string ability) {
		// Texts over 50 characters are cut at the last space, period, comma or colon found
		// scanning from index 50 down to 1. For example, if index 47 is a space, the first 47
		// characters plus "..." are returned.
		if ( ability.Length > 50 ) {
			int cutPos = 0;
			for (int i=50; i > 0; i--) {
				char c = ability[i];
				if (c == ' ' || c == '.' || c == ',' || c == ':') {
					cutPos = i;
					break;
				} 
			}
			ability = ability.Substring(0, cutPos) + "...";
		}
		return ability;
	}
	
	public void CreatureDeployed(Player.PLAYER_ID playerID, Card card) {
		Debug.Log("Creature deployed");
		// Only the opponent's deployments produce a message: the card name plus, if present, its
		// shortened ability text.
		if (!IsLocalPlayer(playerID)) {
			string message = Translations.GetString(1792, new object[]{Translations.GetString(card.NameKey)});
			string ability = card.GetAbilityDescriptions();
			if (!string.IsNullOrEmpty(ability)) {
				message += "\n" + AbbreviateDescription(ability);
			}
			mainNotifier.DisplayMessage(message);
		}
	}
	
	public bool PlayCreatureTo(Node node)
	{
		bool played = false;
		Debug.Log("Play card");
		// Only a selected creature can be played. A creature already on the board has a HostNode,
		// so the same call moves it instead of deploying it.
		if (SelectedIfCard != null && SelectedCard() is Creature) {

			//block selected cards that are being served or discarded.
			if(SelectedIfCard is IfMainGameCard && (SelectedIfCard as IfMainGameCard).IsDiscarded) {
				return false;
			}
			// the tutorial allows only the move that its step asks for
			if (TutorialManager.GameStarted && !((SelectedCard() as Creature).HostNode == null
				? TutorialUIController.Instance.CanDeployToNode(Game.Instance.LocalPlayerID, SelectedCard(), node)
				: TutorialUIController.Instance.IsValidMovementTargetForCreature(node))) {
				return false;
			}

			bool triggersFight;
			played = PlayController.Instance.PlayCard(Game.Instance.LocalPlayerID, SelectedIfCard.Card, 
				node, out triggersFight);
			// The mode returns to NORMAL only when the controller accepted the play; triggersFight
			// is not used here.
			if (played) {
				UIMode = UI_MODE.NORMAL;
			}
		}
		
		return played;
	}

	public void DeselectAll()
	{
		// The selection is cleared first, so its deselect sound plays before the mode change
		// clears abilityCard.
		SelectedIfCard = null;
		UIMode = UI_MODE.NORMAL;
		abilityCard = null;
	}

	public void EndTurn()
	{
		ResetIdleTimer();

		// In a tutorial the turn can end only when the current step allows it.
		if (TutorialManager.GameStarted && !TutorialUIController.Instance.CanEndTurn()) {
			return;
		}

		PlayController.Instance.EndTurn(Game.Instance.LocalPlayerID);

		if (TutorialManager.GameStarted) {
			HideTutorialParticlesHandler(TutorialParticles.PARTICLE.END_TURN);
		}
	}

	/// <summary>
	/// Runs the AI's turn. It waits out fights, then every second checks that the AI is ready and
	/// AllowAIMove permits a move. MakeMove returns true when the AI has finished its turn.
	/// </summary>
	private IEnumerator AImovePoller() {
		bool done = false;
		while (!done) {
			while(OngoingFight) {
				yield return new WaitForSeconds(1);
			}
			yield return new WaitForSeconds(1.0f);
			if (AIOpponent.Instance.IsAIMoveReady() && AllowAIMove()) {
				// dontUpdate is false only while a move is being made and goes back to true when
				// more moves follow.
				dontUpdate = false;
				yield return new WaitForSeconds(0.5f);
				RegisterEventHandlers(true);
				done = AIOpponent.Instance.MakeMove();
				if(Game.Instance.IsGameOver()) {
					break;
				}
				if (!done) {
					dontUpdate = true;
				}
			}
		}
		PlayController.Instance.EndTurn(Game.Instance.OpposingPlayer.PlayerID);
	}

	/// <summary>
	/// Same loop as AImovePoller but with the scripted tutorial opponent and no readiness check.
	/// After each move it waits in 0.2 s steps while tutorial text is shown.
	/// </summary>
	private IEnumerator TutorialPoller() {
		bool done = false;

		while (!done) {
			while(OngoingFight) {
				yield return new WaitForSeconds(1);
			}
			yield return new WaitForSeconds(1.0f);

			dontUpdate = false;
			yield return new WaitForSeconds(0.5f);
			RegisterEventHandlers(true);
			done = TutorialOpponent.Instance.MakeMove();
			if(Game.Instance.IsGameOver()) {
				break;
			}
			
			if (!done) {
				dontUpdate = true;
			}

			if (TutorialOpponent.Instance.showTutorialText) {
				TutorialUIController.Instance.SetTutorialUI();
				while (TutorialOpponent.Instance.showTutorialText) {
					yield return new WaitForSeconds(0.2f);
				}
			}
		}
		
		yield return new WaitForSeconds(2.0f);
		
		// In the first three tutorials some turns are not ended here. For example, in RULES_1 on
		// turn 4 the opponent's turn stays open, while on turn 6 it is ended.
		if (!TutorialManager.Instance.IsOneOfTheFirstThreeTutorials) {
			PlayController.Instance.EndTurn(Game.Instance.OpposingPlayer.PlayerID);
		} else {
			if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_3
			    && (Game.Instance.TurnNumber == 2 || Game.Instance.TurnNumber == 6)) {
			} else if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_1
			           && (Game.Instance.TurnNumber == 2 || Game.Instance.TurnNumber == 4)) {
			} else if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.RULES_2
			           && (Game.Instance.TurnNumber == 2 || Game.Instance.TurnNumber == 4 || Game.Instance.TurnNumber == 8)){
			} else {
				PlayController.Instance.EndTurn(Game.Instance.OpposingPlayer.PlayerID);
			}
		}
	}
			

	private bool AllowAIMove() {
		// The AI waits while the pause menu is open or a card is shown in the zoomed view.
		return !isPauseMenuOpen && this.UIMode != UI_MODE.ZOOMED_CARD_VIEW;
	}

	public void Forfeit() {		
		EventReporter.ReportEvent("INGAME_MENU_PRESS_FORFEIT", true);
		// The popup's answer goes to ForfeitConfirmation. Tutorial games use a different set of
		// texts.
		SimplePopup popup = SimplePopup._PopupSmall();
		if (!TutorialManager.GameStarted) {
			popup.Initialize(ForfeitConfirmation, string.Empty, Translations.GetString(1192).ToUpper() + "\n" + Translations.GetString(1194), 
				true, -49, true, Translations.GetString(1192), true, Translations.GetString(1193), false, true);		
		} else {
			popup.Initialize(ForfeitConfirmation, string.Empty, Translations.GetString(1626).ToUpper() + "\n" + Translations.GetString(1581), 
				true, -49, true, Translations.GetString(1582), true, Translations.GetString(1585), false, true);
		}
	}
	
	private void ForfeitConfirmation(bool forfeit) {
				
		if (forfeit) {
			// Outside the tutorial the menu is closed and the forfeit is reported. In the
			// tutorial, forfeiting marks it skipped and triggers the TutorialGame state-machine
			// event.
			if (!TutorialManager.GameStarted) {
				menuHandler.Uninitialize(false);
				PlayController.Instance.Forfeit(Game.Instance.LocalPlayerID);

				EventReporter.ReportEvent("INGAME_MENU_FORFEIT_CONFIRMED", true);
			} else {
				PlayController.Instance.Forfeit(Game.Instance.LocalPlayerID);
				TutorialManager.Instance.UserSkippedTutorial();
				StateMachine.Trigger(SM_EVENTS.TutorialGame);
			}
		}

		// The pause flag is cleared whether or not the player confirmed.
		isPauseMenuOpen = false;
	}
	
	public void TurnChangedHandler(Player.PLAYER_ID playerID)
	{
		// Turn changes after game over are ignored, so the game-over mode is not replaced.
		if (Game.Instance.IsGameOver()) {
			return;
		}
		if (playerID == Game.Instance.LocalPlayerID) {
			// Both timeout clocks restart with the local turn.
			localTurnStartTime = System.DateTime.Now;
			previousActionTime = System.DateTime.Now;

			//Without this, the other player could play a card, then switch back to this player (manipulating turn order), and play another card.
			//This disables the ability to play more than one card during your turn manually (but you can use any amount of actions)			
			UIMode = UI_MODE.LOCAL_TURN;
			UIMode = UI_MODE.NORMAL;

			// In hotseat the end-turn button is never toggled by turn changes, since both players
			// use the same screen.
			if (Game.Instance.Type != Game.GameType.ONLY_HOTSEAT) {
				endturnButton.controlIsEnabled = true;
			}
			
			StartCoroutine(TurnStartAnimation());
		} else {
			UIMode = UI_MODE.OPPONENTS_TURN;

			mainNotifier.DisplayMessage(Translations.GetString(1175));

			if (Game.Instance.Type != Game.GameType.ONLY_HOTSEAT) {
				endturnButton.controlIsEnabled = false;
			}			

			// In local AI games and in the AI_STARTER tutorial, the opponent is run by
			// AImovePoller. Other tutorials use TutorialPoller. dontUpdate is set before either
			// starts.
			if (Game.Instance.Type == Game.GameType.LOCAL_AI) {
				dontUpdate = true;
				AIOpponent.Instance.BeginTurn();
				StartCoroutine(AImovePoller());
			}
			
			if (Game.Instance.Type == Game.GameType.TUTORIAL) {
				dontUpdate = true;

				if (TutorialManager.Instance.CurrentTutorial != TutorialManager.TutorialProgress.AI_STARTER) {
					TutorialOpponent.Instance.BeginTurn();
					StartCoroutine(TutorialPoller());
				} else {
					AIOpponent.Instance.BeginTurn();
					StartCoroutine(AImovePoller());
				}
			}
		}
	}
	
	private IEnumerator TurnStartAnimation()
	{
		UIManager.instance.LockInput();
		try {
			mainNotifier.DisplayMessage(Translations.GetString(1174), true);
			yield return new WaitForSeconds(0.0f);
		} finally {
			UIManager.instance.UnlockInput(false);
		}
	}
	
	public void GameOver(Player.PLAYER_ID winner, Game.VictoryType vt) {
		if(TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.AI_STARTER) {
			EventReporter.EndTimedEvent("TUTORIAL_5_BATTLE_TIME");
		} else {
			EventReporter.EndTimedEvent("MATCH_START");
		}
		
		// won feeds the XP and result calls below, and the analytics event name follows the same
		// test as GameStartHandler.
		bool won = winner == Game.Instance.LocalPlayerID;

		int level = MainSupport.opponentLevel;

		if (Game.Instance.Type == Game.GameType.LOCAL_AI) {
			// A single-player campaign game records its result there. Otherwise the local-AI
			// result is sent as a message, and either its reply or the 5 s Invoke shows the
			// game-over mode through FinishedAIMatchReply.
			if(SinglePlayerGame.gameStarted) {
				SinglePlayerGame.Instance.SetResult(won, vt == Game.VictoryType.Forfeit);
			} else {
				GarbeRio.Extraordinaries.Server.WinnerInfo wInfo = GarbeRio.Extraordinaries.Server.WinnerInfo._OPPONENT;
				if (winner == Game.Instance.LocalPlayerID)
					wInfo = GarbeRio.Extraordinaries.Server.WinnerInfo._LOCAL;
	
				XPManager.Instance.FinishedOnlineMatch(level, won, vt);
				MessageCreator._FinishedAIMatchMessage(FinishedAIMatchReply, wInfo);
				Invoke("FinishedAIMatchReply", 5.0f);
				// Returns before menuHandler.Uninitialize, so the game-over mode waits for the
				// reply or the timeout.
				return;
			}
		} else if(Game.Instance.Type == Game.GameType.REMOTE) {
			XPManager.Instance.FinishedOnlineMatch(level, won, vt);
		} else if(Game.Instance.Type == Game.GameType.FRIEND_MATCH) {
			XPManager.Instance.FinishedFriendMatch(level, won, vt);
		}
		
		menuHandler.Uninitialize(false);
		UIMode = UI_MODE.GAME_OVER;
	}
	
	private void FinishedAIMatchReply() {
		FinishedAIMatchReply(null);
	}
	
	private void FinishedAIMatchReply(string error) {
		// Whichever arrives first, the reply or the timed Invoke, cancels any pending Invoke and
		// switches to GAME_OVER.
		CancelInvoke("FinishedAIMatchReply");
		UIMode = UI_MODE.GAME_OVER;
	}

	public void AbilityActivatedHandler(Card card, Player.PLAYER_ID playerID)
	{
		GameObject mini = null;
		// A creature's mini card is shaken only if it exists and has no iTween component already
		// on it. A lookup that throws leaves mini null, and the rest of the handler still runs.
		if (card is Creature) {
			try {
				IfMiniCard ifMini = grid.GetMiniCardWithID(card.CardID);
				if (ifMini != null) {
					mini = ifMini.gameObject;
					if (mini.GetComponent<iTween>() != null) {
						mini = null;
					}
				} else {
					mini = null;
				}
			} catch (System.Exception) {
			}
		}
		// The local player's own activation clears selection. The opponent's activation is
		// announced with the card name and its shortened ability text.
		if (IsLocalPlayer(playerID)) {
			DeselectAll();
		} else {
			//TO TRANSLATOR: For instance, when the local player waits, an animation is played on the icon, and a
			//      message is shown to explain what the the opponent does. First part of the message is %s , which is the resolved value for the key 1181.
			//      The second part is the name of the acting card, in this case Kryomancer, and the third part is the flavor text of the card
			//      which in this case is something like ' Will block for this creature that attacks. '
			mainNotifier.DisplayMessage(Translations.GetString(1181) + " " +
				Translations.GetString(card.NameKey) + ":\n" +
				AbbreviateDescription(Translations.GetString(card.Ability.descriptionKey)));
		}
		if (mini != null) {
			iTween.ShakePosition(mini, shakeAmount, 1.0f);
		}
		if (card is Spell) {
			AudioManager.Instance.PlaySfx(SFX.PlayActionCard);
			// Enable showing "opponent played this card" for the opponent
			if (playerID != Game.Instance.LocalPlayerID) {
				zoomedCard = card;
				UIMode = UI_MODE.ZOOMED_CARD_VIEW;
			}
		} else if ((card is Creature) || (card is Hero)){
			AudioManager.Instance.PlaySfx(SFX.UseAbility);
		}
	}

	private void HandleUnitMovedToNode(Creature critter, Node node, Node.NodeOwner prevOwner) {
		// Casting the previous owner to a player ID lets the code compare it with the mover's
		// owner. No conquest sound plays when they match.
		if (critter.Owner == (Player.PLAYER_ID) prevOwner) {
			return;	// The critter has foolishly attacked their own node - nothing to do!
		}
		NodeStats stats = node.GetActiveStats() as NodeStats;
		if (!(critter.GetActiveStats() as CreatureStats).canConquer ?? true) {
			return;
		}
		// Only normal nodes use the empty-conquest sound. Strongholds and every other node type
		// use the location sound.
		if (stats.type == NodeStats.NODE_TYPE.STRONGHOLD) {
			AudioManager.Instance.PlaySfx(SFX.ConquerLocation);
		} else if (stats.type == NodeStats.NODE_TYPE.NORMAL) {
			AudioManager.Instance.PlaySfx(SFX.ConquerEmpty);
		} else {
			AudioManager.Instance.PlaySfx(SFX.ConquerLocation);	
		}
	}

	private MenuHandler menuHandler;

	#region Control Input
	
	public void LocalHeroClick()
	{
		DeselectAll();
		// In hotseat this is always P1's hero, whichever player has the turn.
		HeroCard = Game.Instance.LocalPlayer.HeroCard;

		SelectedIfCard = null;// For now, since unselecting on hero box click is a confusing UI behavior.

		if(Game.Instance.Type == Game.GameType.ONLY_HOTSEAT) {
			HeroCard = Game.Instance.PlayerWithID(Player.PLAYER_ID.P1).HeroCard;
		}

		if (UIMode == UI_MODE.HERO_SELECTION) {
			// For now all hero abilities require targeting - same as spell cards requiring targeting when clicking their ability button.
			// If an action requiring targeting is clicked it suffices to just initiate a call to the ability with no target.
			PlayController.Instance.ActivateAbility(Game.Instance.LocalPlayerID, SelectedCard());
			UIMode = UI_MODE.NORMAL;
		} else {
			UIMode = UI_MODE.CARD_INSPECT;
			creatureInspector.BringIn(HeroCard);
		}
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}
	
	public void LocalAbilityClick()
	{
		if (UIMode == UI_MODE.ABILITY_ACTIVATION) {
			// For now all hero abilities require targeting - same as spell cards requiring targeting when clicking their ability button.
			// If an action requiring targeting is clicked it suffices to just initiate a call to the ability with no target.
			PlayController.Instance.ActivateAbility(Game.Instance.LocalPlayerID, SelectedCard());
			UIMode = UI_MODE.NORMAL;
		}
		
		if (UIMode == UI_MODE.CARD_INSPECT && SelectedCard() == null) {
			HeroCard = Game.Instance.LocalPlayer.HeroCard;
			if(Game.Instance.Type == Game.GameType.ONLY_HOTSEAT) {
				HeroCard = Game.Instance.PlayerWithID(Player.PLAYER_ID.P1).HeroCard;
			}
			// With no card selected in inspect mode, the button uses the local hero's ability. The
			// mode returns to NORMAL only if the ability was used.
			if(HeroCard != null && HeroCard.Ability != null) {
				if(UseAbility(HeroCard)) {
					UIMode = UI_MODE.NORMAL;
				}
				return; //NB! Returning!
			}
		}

		if(SelectedCard() != null) {
			// Both branches call UseAbility the same way. The targeting check decides only which
			// branch runs, and UseAbility refreshes the current mode.
			if (UIMode == UI_MODE.CARD_INSPECT && 				
			    Customization.CanActivateAbility(Game.Instance, Game.Instance.LocalPlayerID, SelectedCard()) && 
				SelectedCard().Ability.RequiresTargeting()) {
				
				UseAbility(SelectedCard());
				return; //NB! Returning!
			} else if (UIMode == UI_MODE.CARD_INSPECT && 				
			           Customization.CanActivateAbility(Game.Instance, Game.Instance.LocalPlayerID, SelectedCard()) && 
				!SelectedCard().Ability.RequiresTargeting()) {
					UseAbility(SelectedCard());
					return; //NB! Returning!
			}
		}
		
		// In any of these selection modes the button acts as cancel and clears the selection and
		// mode.
		if (UIMode == UI_MODE.ENEMY_CREATURE_SELECTION ||
		    UIMode == UI_MODE.FRIENDLY_CREATURE_SELECTION ||
		    UIMode == UI_MODE.SACRIFICE_SELECTION ||
		    UIMode == UI_MODE.ANY_CREATURE_SELECTION ||
			UIMode == UI_MODE.ANY_ADJACENT_SELECTION ||
		    UIMode == UI_MODE.ADJACENT_ENEMY_SELECTION ||
		    UIMode == UI_MODE.ADJACENT_FRIENDLY_SELECTION ||
		    UIMode == UI_MODE.SACRIFICE_ADJ_EMPTY_NODE_SELECTION ||
		    UIMode == UI_MODE.ANY_NODE_SELECTION ||
		    UIMode == UI_MODE.NEUTRAL_NODE_SELECTION)
		{
			DeselectAll();
			return; //NB! Returning!
		}
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}
	
	public void OpponentHeroClick()
	{
		DeselectAll();
		// In hotseat the opponent box always shows P2's hero.
		HeroCard = Game.Instance.OpposingPlayer.HeroCard;
		if(Game.Instance.Type == Game.GameType.ONLY_HOTSEAT) {
			HeroCard = Game.Instance.PlayerWithID(Player.PLAYER_ID.P2).HeroCard;
		}
		SelectedIfCard = null;
		
		UIMode = UI_MODE.CARD_INSPECT;
		creatureInspector.BringIn(heroCard);
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}
	
	public void BarResourceClick()
	{
		// Each bar tip and its button sound happen only when tips are enabled in saved settings.
		if( SaveManager.GetShowTips() ) {
			Tip._CreateTip(Tip.TIP_ID.RESOURCES_PLAYER, new Vector3(-0.6530401f, -10.13728f, 0));
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
	}
	
	public void BarDominationClick()
	{
		if( SaveManager.GetShowTips() ) {
			Tip._CreateTip(Tip.TIP_ID.DOMINATION_PLAYER, new Vector3(2.459634f, -10.13728f, 0));
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
	}
	
	public void BarDeckClick()
	{
		if( SaveManager.GetShowTips() ) {
			Tip._CreateTip(Tip.TIP_ID.DECK_PLAYER, new Vector3(5.571247f, -10.13728f, 0));
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
	}
	
	public void BarGraveyardInput(ref POINTER_INFO ptr) {
		// Tells a tap from a hold. PRESS records the time and MOVE_OFF cancels tracking by setting
		// float.MaxValue.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) {
			graveyardPress = Time.time;							
		} else if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF) {
			graveyardPress = float.MaxValue;							
		} else if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE ||
			ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG ||
			ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE) {
			
			// A hold longer than 1 s shows the side's discard tip once. graveyardPress is then set
			// to float.MaxValue, so the later release fails the tap test.
			if ((Time.time - graveyardPress) > 1.0f && 
				graveyardPress != 0 &&
				SaveManager.GetShowTips()) {
				
				graveyardPress = float.MaxValue;

				Tip.TIP_ID tid = Tip.TIP_ID.DISCARD_PLAYER;

				if( ((string) ptr.targetObj.Data).Equals("opponent")) {
					tid = Tip.TIP_ID.DISCARD_OPPONENT;
				}

				Tip._CreateTip(tid, ptr.targetObj.gameObject.transform.position);
					
				return;
			}					
		} else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || 
			ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) {
			
			// A tap opens the pile only if the time is between 0 and 1 s. For example, a press at
			// 5.0 and release at 5.4 gives 0.4 and opens it, while after a hold or move-off the
			// value is hugely negative.
			double timerValue = Time.time - graveyardPress;
			graveyardPress = float.MaxValue;
				
			if(timerValue <= 1.0f && timerValue >= 0) {
				if( ((string) ptr.targetObj.Data).Equals("player") ) {
					BarGraveyardClick(2);
				} else {
					BarEnemyGraveyardClick(2);
				}
			}
		}
	}
		
	public void BarGraveyardClick(int tapOrHold)
	{
		// 1 shows the card at index 0 of the graveyard in the non-batched zoom. 2 opens the
		// discard-pile mode. Any other value only plays the sound.
		if(tapOrHold == 1) {
			Player localPlayer = Game.Instance.LocalPlayer;
			
			int topCard = localPlayer.Graveyard.cards.Count;
			Card card = null;
			if (topCard > 0) {
				card = localPlayer.Graveyard.cards[0];
			}
			if (card != null)
				ShowZoomedViewOfNonBatched(card);
		} else if (tapOrHold == 2){		 
			UIMode = UI_MODE.DISCARD_PILE;
		}
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}

	public void OpponentBarResourceClick()
	{
		if( SaveManager.GetShowTips() ) {
			Tip._CreateTip(Tip.TIP_ID.RESOURCES_OPPONENT, new Vector3(-0.5926027f, 17.95774f, 0));
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
	}
	
	public void OpponentBarDominationClick()
	{
		if( SaveManager.GetShowTips() ) {
			Tip._CreateTip(Tip.TIP_ID.DOMINATION_OPPONENT, new Vector3(2.513075f, 17.95774f, 0));
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
	}
	
	public void OpponentBarDeckClick()
	{
		if( SaveManager.GetShowTips() ) {
			Tip._CreateTip(Tip.TIP_ID.DECK_OPPONENT, new Vector3(5.557523f, 17.95774f, 0));
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
	}
	
	public void BarEnemyGraveyardClick(int tapOrHold)
	{
		// Same scheme as BarGraveyardClick, applied to the opposing player's graveyard and mode.
		if(tapOrHold == 1) {
			Player opponent = Game.Instance.OpposingPlayer;
			
			int topCard = opponent.Graveyard.cards.Count;
			Card card = null;
			if (topCard > 0) {
				card = opponent.Graveyard.cards[0];
			}
			if (card != null)
				ShowZoomedViewOfNonBatched(card);
		} else if (tapOrHold == 2){		 
			UIMode = UI_MODE.ENEMY_DISCARD_PILE;
		}
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}

	public void MenuClick()
	{
		Debug.Log("menuclick: isPauseMenuOpen: "+isPauseMenuOpen);
		// Setting this flag also makes AllowAIMove hold the AI until the menu is dismissed.
		isPauseMenuOpen = true;
		menuHandler.InitializeState(MenuHandler.GAMEMENU_STATES.PAUSEMENU);
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
	}
	
	public void ToggleMenu()
	{
		Debug.Log("toggle: isPauseMenuOpen: "+isPauseMenuOpen);
		// When the result screen is showing, the toggle just dismisses it, whatever the pause flag
		// says.
		if(menuHandler.CurrentState == MenuHandler.GAMEMENU_STATES.RESULT) {
			menuHandler.Dismiss();
		} else if(!isPauseMenuOpen) {
			MenuClick();
		} else {
			DismissMenu();
		}
	}
	
	private void UpdateMenuToggles() {
		if(AudioManager.Instance.IsSoundEnabled()) {
			soundToggleButton.Text = Translations.GetString(1172);
		} else {
			soundToggleButton.Text = Translations.GetString(1173);
		}
		if (AudioManager.Instance.IsMusicEnabled()) {
			musicToggleButton.Text = Translations.GetString(1069);
		} else {
			musicToggleButton.Text = Translations.GetString(1070);
		}
		// In local AI games the music button is disabled, shown with its off label and greyed out,
		// whatever the music setting is.
		if (Game.Instance != null && Game.Instance.Type == Game.GameType.LOCAL_AI) {
			musicToggleButton.controlIsEnabled = false;
			musicToggleButton.Text = Translations.GetString(1070);
			musicToggleButton.spriteText.SetColor(Color.grey);
		} else {
			musicToggleButton.controlIsEnabled = true;
			musicToggleButton.spriteText.SetColor(Color.white);
		}
	}
	
	public void DismissMenu()
	{
		menuHandler.Dismiss();
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		// Clearing the flag lets the AI poller resume its moves.
		isPauseMenuOpen = false;
	}
	
	public void SoundToggleClick()
	{
		AudioManager.Instance.ToggleSfx();
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		UpdateMenuToggles();		
	}
	
	public void MusicToggleClick()
	{
		AudioManager.Instance.ToggleMusic();
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		UpdateMenuToggles();
	}
	
	#endregion
	
	public TutorialBird TutorialBird {
		get {
			return tutBird.GetComponentInChildren<TutorialBird>();
		}
	}
	
	public TutorialArrow TutorialArrow {
		get {
			return arrow.GetComponentInChildren<TutorialArrow>();
		}
	}
	
	public GameObject TutorialClickDisabler {
		get {
			return tutorialClickDisabler;
		}
	}
	
	public BlinkingText BlinkingText {
		get {
			return enemyCardCover.transform.FindChild("blinkingtext").GetComponentInChildren<BlinkingText>();
		}
	}
	
	public void NextTutorialTurnPart() {
		if (TutorialUIController.WaitForUserInput) {
			// The tutorial advances only while it waits for input and AllowNextTutorial is set.
			// Hiding the opponent's text also ends TutorialPoller's wait loop.
			if (!OngoingFight || !OngoingAnimation) {
				if (AllowNextTutorial) {
					if (TutorialOpponent.Instance != null)
						TutorialOpponent.Instance.showTutorialText = false;
					TutorialUIController.Instance.SetTutorialUI();
				}
			}
		}
	}
	
	public void DelayedAllowInput(float delay) {
		StartCoroutine(DelayAllowInput(delay));
	}
	
	private IEnumerator DelayAllowInput(float delay) {
		yield return new WaitForSeconds(delay);
		TutorialUIController.Instance.DelayedAllowInput();
	}
	
	/// <summary>
	/// Shifts a found object's z by value; a missing object is ignored.
	/// </summary>
	private void MoveObjectOnZPlane(string name, int value) {
		if (name == null)
			return;
		
		GameObject go = GameObject.Find(name);
		
		if (go != null) {
			Vector3 temp = go.transform.position;
			temp.z += value;
			go.transform.position = temp;
		}
	}

	private void ShowTutorialParticlesHandler(TutorialParticles.PARTICLE particle) {
		// Unity's equality reports a destroyed component as null, and the static event can still
		// call this handler after destruction.
		if (this == null) // Component has been destroyed
			return;
		if (particle == TutorialParticles.PARTICLE.END_TURN) {
			// For the end-turn hint the click blocker is moved to z -1.5. Particles are attached
			// to the button, and the button is moved 8 units down in z. The hide handler adds the
			// 8 back.
			TutorialClickDisabler.transform.position = new Vector3(0,0,-1.5f);				
			
			
			GameObject go = (GameObject) Instantiate(Resources.Load("Support/TutorialParticles"));
			TutorialParticles.SetupParticles(go.GetComponentInChildren<ParticleSystem>(), TutorialParticles.PARTICLE.END_TURN);
			go.transform.parent = endturnButton.transform;
			go.transform.localPosition = new Vector3(0,0,0.1f);
			
			Vector3 pos = endturnButton.transform.position;
			pos.z -= 8.0f;
			endturnButton.transform.position = pos;
		}
	}
	
	private void HideTutorialParticlesHandler(TutorialParticles.PARTICLE particle) {
		if (this == null) // Component has been destroyed
			return;
		if (particle == TutorialParticles.PARTICLE.END_TURN) {
			// The button moves back only if the particle child exists, so the z shift is undone
			// exactly once per show.
			Transform trans = endturnButton.transform.FindChild("TutorialParticles(Clone)");
			if (trans != null && trans.gameObject != null) {
				Vector3 pos = endturnButton.transform.position;
				pos.z += 8.0f;
				endturnButton.transform.position = pos;
				
				trans.GetComponentInChildren<ParticleSystem>().Stop();
				Destroy(trans.gameObject);
			}
		}		
	}
	
	private void ShowUpdatingCards(Player.PLAYER_ID playerID) {
		cards = true;
		ShowUpdateBar();
	}
	
	private void HideUpdatingCards(Player.PLAYER_ID playerID) {
		cards = false;
		ShowUpdateBar();
	}
	
	private void ShowUpdatingDiscardPile(Player.PLAYER_ID playerID) {
		discard = true;
		ShowUpdateBar();
	}
	
	private void HideUpdatingDiscardPile(Player.PLAYER_ID playerID) {
		discard = false;
		ShowUpdateBar();
	}

	private void PendingServerMessages(int number) {	
		if(Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID) {
			endturnButton.controlIsEnabled = false;
		}
	}

	private void NoPendingServerMessages(int number) {
		if(Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID) {
			endturnButton.controlIsEnabled = true;
		}
	}
	
	private void ShowUpdateBar() {
		string message = "Updating ";
		// For example, with both flags the text is "Updating cards and discard pile."; with cards
		// only it is "Updating cards."; with the discard flag only it is "Updating discard pile.".
		if (cards) {
			message += "cards";
			if (discard) {
				message += " and ";
			} else {
				message += ".";
			}
		}
		if (discard) {
			message += "discard pile.";
		}
		// While any update runs during the local turn, end turn is disabled. It is enabled again
		// once both flags are clear.
		if (cards || discard) {
			secondaryNotifier.DisplayCardUpdateMessage(message);

			if(Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID) {
				endturnButton.controlIsEnabled = false;
			}
		} else {
			secondaryNotifier.HideCardUpdateMessage();

			if(Game.Instance.PlayerIDWithTurn == Game.Instance.LocalPlayerID) {
				endturnButton.controlIsEnabled = true;
			}			
		}
	}

	/// <summary>
	/// Amount passed to iTween.ShakePosition when a creature's ability activates.
	/// </summary>
	public Vector3 shakeAmount = new Vector3(0.1f,0.1f,0f);
	private UI_MODE uiMode;
	/// <summary>
	/// One step of mode history. The UIMode setter updates it, and ReturnToPreviousMode restores
	/// it.
	/// </summary>
	private UI_MODE oldMode;
	/// <summary>
	/// Set by the targeting and sacrifice handlers and read by SelectCard and SelectNode to finish
	/// the ability. It is cleared when the mode returns to NORMAL.
	/// </summary>
	private Card abilityCard;
	private Card zoomedCard;
	/// <summary>
	/// Set to true while the AI or tutorial opponent's turn is in progress and false just before
	/// each move attempt.
	/// </summary>
	public bool dontUpdate;	
	
	/// <summary>
	/// Set from outside to end the waits in TutorialFightCoroutine, which resets it after each
	/// wait.
	/// </summary>
	public bool continueTutorial;

	private static MainGameUIController _instance;
}
