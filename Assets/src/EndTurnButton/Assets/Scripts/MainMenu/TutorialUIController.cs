using System;
using UnityEngine;
using GarbeRio.GameEngine;

/// <summary>
/// Runs the current tutorial: on the tutorial screen (scene Tutorial) it introduces the tutorial and starts it, in a
/// tutorial match it walks through TutorialSteps (texts, the one move the player may make, the scripted opponent's
/// turn), and in the shop it follows the shop's reports. The tutorial's bird shows the texts; its "continue" is a tap.
/// </summary>
public class TutorialUIController : MonoBehaviour
{
	/// <summary>
	/// Empty default handlers let the events be raised without a null check.
	/// </summary>
	public static event Action<TutorialParticles.PARTICLE> ShowTutorialParticlesEvent = delegate { };
	public static event Action<TutorialParticles.PARTICLE> HideTutorialParticlesEvent = delegate { };
	public static event Action ShowResourcesEvent = delegate { };
	public static event Action<GameObject> ShowTargetingHighlightEvent = delegate { };
	public static event Action<IfStatCounter.STATS> StartContinuousFlashingEvent = delegate { };
	public static event Action<IfStatCounter.STATS> StopContinuousFlashingEvent = delegate { };
	public static event Action<NodeStats.NODE_TYPE> StartNodeAnimationEvent = delegate { };
	public static event Action<NodeStats.NODE_TYPE> StopNodeAnimationEvent = delegate { };
	public static event Action<bool> SellButtonHighlight = delegate { };
	public static event Action<bool> UpgradeButtonHighlight = delegate { };

	/// A text of the tutorial is shown and waits for the player's tap.
	public static bool WaitForUserInput;

	/// The index of the current step in TutorialSteps.
	public int TurnPart;
	/// The name of a hand card's object that the tutorial brings to the front (HandTouchManager); none here.
	public string handCardHax = string.Empty;

	private static TutorialUIController _instance;

	private string[] steps;
	/// <summary>
	/// -1 matches no step, so part 0 is never taken as already shown.
	/// </summary>
	private int shownPart = -1;		// the step whose text or hint is shown
	/// <summary>
	/// Set only inside UserTapped and reset in its finally.
	/// </summary>
	private bool tapped;			// SetTutorialUI runs for the player's tap
	private bool inputAllowed;
	private bool ended;				// the match's ending is shown
	private bool needsLogin;		// the tutorial screen asks the player to log in
	private bool introShown;		// the tutorial screen shows its text
	private Game hookedGame;
	private Card freeEliteCard;
	private TutorialBird screenBird;

	public static TutorialUIController Instance
	{
		get
		{
			if (_instance == null)
			{
				// No DontDestroyOnLoad here: the object goes with its scene, and OnDestroy clears
				// the instance.
				_instance = new GameObject("TutorialUIController").AddComponent<TutorialUIController>();
				WaitForUserInput = false;
			}
			return _instance;
		}
	}

	/// <summary>
	/// The old object is not destroyed; its Update and DelayedAllowInput do nothing once it is no
	/// longer _instance.
	/// </summary>
	public static void Release()
	{
		_instance = null;
		WaitForUserInput = false;
	}

	void Awake()
	{
		if (_instance == null)
		{
			// a new scene's tutorial: no text of the last one waits
			_instance = this;
			WaitForUserInput = false;
		}
	}

	void Start()
	{
		// Only the tutorial screen starts itself; a match is driven by Update and taps, the shop
		// by its reports.
		if (StateMachine.currentState == STATES.Tutorial && _instance == this)
		{
			SetTutorialUI();
		}
	}

	void Update()
	{
		// The player's moves and the turns are watched here; texts wait for the tap.
		if (_instance == this && InMatch && !WaitForUserInput && !Game.Instance.IsGameOver())
		{
			MatchStep();
		}
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	private static bool InMatch
	{
		get { return TutorialManager.GameStarted && Game.Instance != null && Game.Instance.Type == Game.GameType.TUTORIAL; }
	}

	private static bool InShop
	{
		get { return TutorialManager.shopTutorialStarted && Shop.Instance != null; }
	}

	private static TutorialManager.TutorialProgress Current
	{
		get { return TutorialManager.Instance.CurrentTutorial; }
	}

	/// Shows the tutorial's current step, or goes on when what it waits for is done (the caller's report or tap).
	public void SetTutorialUI()
	{
		if (InMatch)
		{
			MatchStep();
		}
		else if (InShop)
		{
			ShopStep();
		}
		else
		{
			ScreenStep();
		}
	}

	/// The tutorial bird's "continue".
	public void UserTapped()
	{
		// Taps are ignored while no text waits or within 0.3 s of a new text; in the shop, a tap
		// with no text waiting goes to the shop instead.
		if (!WaitForUserInput || !inputAllowed)
		{
			if (InShop && !WaitForUserInput && GetSomethingToDo() != null)
			{
				Shop.Instance.ClickSomewhereToDoSomething();
			}
			return;
		}
		if (TutorialOpponent.Instance != null)
		{
			// The opponent's pending text is being answered, so the poller must not show it again.
			TutorialOpponent.Instance.showTutorialText = false;
		}
		tapped = true;
		// Without the finally, an exception would leave tapped true, and later calls would be
		// taken as taps.
		try
		{
			SetTutorialUI();
		}
		finally
		{
			tapped = false;
		}
	}

	/// The tutorial bird's "skip" on the tutorial screen.
	public void Skip()
	{
		TutorialManager.Instance.UserSkippedTutorial();
		Exit();
	}

	public void DelayedAllowInput()
	{
		if (this != _instance)
		{
			return;		// the tutorial of a scene that is gone
		}
		inputAllowed = true;
		if (InMatch && MainGameUIController.Instance != null)
		{
			MainGameUIController.Instance.AllowNextTutorial = true;
		}
		UIManager.instance.UnlockInput(true);
	}

	#region Steps

	public string[] CurrentStep
	{
		get
		{
			// Loaded once from the tutorial current at first use; a later change of
			// CurrentTutorial does not reload them.
			if (steps == null)
			{
				steps = TutorialSteps.For(Current);
			}
			// Split afresh on each read, e.g. "deploy 35 17" gives {"deploy", "35", "17"}; null
			// past the last step.
			return TurnPart < steps.Length ? steps[TurnPart].Split(' ') : null;
		}
	}

	/// The opponent made its scripted move.
	public void StepDone()
	{
		TurnPart++;
	}

	private void MatchStep()
	{
		Game game = Game.Instance;
		// Turn 0 means the board is not dealt yet.
		if (game.TurnNumber == 0)
		{
			return;		// the board is not dealt yet
		}
		// The handler is hooked once per Game; it captures that game to compare the winner with
		// its local player.
		if (hookedGame != game)
		{
			hookedGame = game;
			game.GameOverEvent += (winner, how) => TutorialManager.playerWon = winner == game.LocalPlayerID;
		}
		if (game.IsGameOver())
		{
			// Update skips a finished game, so this branch runs through SetTutorialUI: the first
			// call shows the ending, a tap after it finishes.
			if (!ended)
			{
				ShowVictoryBird(Translations.GetString(TutorialManager.playerWon ? 3090 : 3091), TutorialManager.playerWon);
			}
			else if (tapped)
			{
				FinishMatch();
			}
			return;
		}
		if (WaitForUserInput)
		{
			// Only the tap passes a "say"; a call without one leaves the text up.
			if (!tapped)
			{
				return;
			}
			WaitForUserInput = false;
			TurnPart++;
		}
		string[] s;
		// Steps already met pass in one call. E.g. on turn 1, "turn 1", "draw 2" and "say 3001"
		// draw two cards and show the text together.
		while ((s = CurrentStep) != null)
		{
			bool waits;
			switch (s[0])
			{
			case "turn":
				waits = game.TurnNumber < Arg(s, 1);
				break;
			case "draw":
				// Runs once, because the step is passed right after it.
				PlayController.Instance.DrawCards(game.LocalPlayerID, Arg(s, 1));
				waits = false;
				break;
			case "say":
				Say(Arg(s, 1));
				return;
			case "deploy":
				// The step waits while the deploy can still be made; once made or impossible, it
				// passes.
				waits = CanDeploy(Arg(s, 1), Arg(s, 2));
				break;
			case "move":
				Creature unit = Unit(game.LocalPlayerID, Arg(s, 1));
				// As with deploy, the step passes once the unit is gone or can no longer enter the
				// node.
				waits = unit != null && Customization.CanEnterNode(unit, NodeAt(Arg(s, 2)));
				break;
			case "end":
				waits = game.PlayerIDWithTurn == game.LocalPlayerID;
				break;
			case "play":
				// Only the first pass raises the event; Hint then marks the part as shown.
				if (shownPart != TurnPart)
				{
					ShowResourcesEvent();
				}
				waits = true;
				break;
			default:
				// "foe-deploy" and "foe-move" are passed by TutorialOpponent through StepDone, not
				// here.
				waits = true;	// the opponent's move: TutorialOpponent.MakeMove
				break;
			}
			if (waits)
			{
				Hint(s);
				return;
			}
			Unhint(s);
			TurnPart++;
		}
	}

	private void ShopStep()
	{
		string[] s = CurrentStep;
		if (s == null)
		{
			return;
		}
		if (s[0] == "say")
		{
			if (shownPart != TurnPart)
			{
				Say(Arg(s, 1));
				return;
			}
			if (!tapped)
			{
				return;
			}
			WaitForUserInput = false;
		}
		else if (tapped || shownPart != TurnPart)
		{
			// A tap never passes a "wait"; only an untapped call (the shop's report) after it is
			// shown does.
			return;		// a "wait" goes on only when the shop reports
		}
		TurnPart++;
		s = CurrentStep;
		// The shop arrays end with "done", so the step after a "say" or "wait" is never null.
		if (s[0] == "say")
		{
			Say(Arg(s, 1));
		}
		else if (s[0] == "wait")
		{
			// A "wait" marks itself shown because it does not go through Say.
			shownPart = TurnPart;
			ShowText(Translations.GetString(Arg(s, 1)), false);
			// MY_COLLECTION's part 5: upgrade the shown card (not sell it)
			SellButtonHighlight(false);
			if (Current == TutorialManager.TutorialProgress.MY_COLLECTION && TurnPart == 5)
			{
				TriggerShowUpgradeHighlight();
			}
		}
		else
		{
			FinishShop();
		}
	}

	private void Say(int key)
	{
		// Repeated calls for the same part are ignored, so MatchStep's per-frame calls do not
		// restart the input delay.
		if (shownPart == TurnPart && WaitForUserInput)
		{
			return;
		}
		shownPart = TurnPart;
		WaitForUserInput = true;
		string text = Translations.GetString(key);
		// Text 3066 takes the free elite card's name when one was set.
		if (key == 3066 && freeEliteCard != null)
		{
			text = Translations.GetString(key, Translations.GetString(freeEliteCard.NameKey));
		}
		ShowText(text, false);
	}

	private void ShowText(string text, bool canSkip)
	{
		Debug.Log("Tutorial: " + text);
		inputAllowed = false;
		// A second text within 0.3 s restarts the delay instead of unlocking early.
		CancelInvoke("DelayedAllowInput");
		Invoke("DelayedAllowInput", 0.3f);
		TutorialBird bird = Bird;
		if (bird != null)
		{
			bird.Show(text, new Vector3(0f, -6f, -12f), canSkip);
		}
	}

	private TutorialBird Bird
	{
		get
		{
			if (InMatch)
			{
				MainGameUIController ui = MainGameUIController.Instance;
				// In a match, the bird is null until the game UI exists.
				return ui != null ? ui.TutorialBird : null;
			}
			if (InShop)
			{
				return Shop.Instance.TutorialBird;
			}
			if (screenBird == null)
			{
				// The screen's bird is made once for each controller.
				screenBird = ((GameObject)Instantiate(Resources.Load("Tutorial/bird"))).GetComponent<TutorialBird>();
			}
			return screenBird;
		}
	}

	// Points out what the step asks for, once.
	private void Hint(string[] s)
	{
		if (shownPart == TurnPart)
		{
			return;
		}
		shownPart = TurnPart;
		if (Bird != null)
		{
			Bird.Hide();
		}
		if (s[0] == "end")
		{
			ShowEndTurn();
		}
		else if (s[0] == "deploy")
		{
			StartNodeAnimationEvent(NodeStats.NODE_TYPE.STRONGHOLD);
			// the hand card to play (HandTouchManager highlights it)
			foreach (IfMainGameCard handCard in FindObjectsOfType(typeof(IfMainGameCard)))
			{
				// The first full-size hand card of the step's class that the local player owns.
				if (!(handCard is IfMiniCard) && handCard.Card != null && handCard.Card.CardClass == Arg(s, 1)
					&& handCard.Card.Owner == Game.Instance.LocalPlayerID)
				{
					ShowTargetingHighlightEvent(handCard.gameObject);
					break;
				}
			}
		}
		MainGameUIController ui = MainGameUIController.Instance;
		if (ui != null && (s[0] == "deploy" || s[0] == "move"))
		{
			Node node = NodeAt(Arg(s, 2));
			IfNode ifNode = ui.grid.IfNodes.Find(n => n.node == node);
			if (ifNode != null)
			{
				// The arrow sits 3 units above the node and 5 units toward negative z.
				ui.TutorialArrow.SetupArrow(ifNode.transform.position + new Vector3(0f, 3f, -5f), TutorialArrow.ArrowDirection.DOWN);
			}
		}
		if (TutorialManager.Instance.IsOneOfTheFirstThreeTutorials && ui != null)
		{
			// Scripted opponent steps show blinking text 1175; any other step clears it.
			bool foes = s[0].StartsWith("foe");
			SetupBlinkingText(foes ? Translations.GetString(1175) : string.Empty, foes);
		}
	}

	private void Unhint(string[] s)
	{
		MainGameUIController ui = MainGameUIController.Instance;
		if (ui != null && (s[0] == "deploy" || s[0] == "move"))
		{
			ui.TutorialArrow.HideArrow();
		}
		if (s[0] == "deploy")
		{
			StopNodeAnimationEvent(NodeStats.NODE_TYPE.STRONGHOLD);
		}
		else if (s[0] == "end")
		{
			HideTutorialParticlesEvent(TutorialParticles.PARTICLE.END_TURN);
		}
	}

	private static int Arg(string[] s, int i)
	{
		return int.Parse(s[i]);
	}

	public Node NodeAt(int index)
	{
		// Row by row, five to a row: index 17 is x 2, y 3. IndexOf must stay its inverse (3 * 5 +
		// 2 = 17).
		return Game.Instance.Grid.GetNode(index % 5, index / 5);
	}

	private static int IndexOf(Node node)
	{
		int x, y;
		node.Grid.GetIndexFromReference(node, out x, out y);
		return y * 5 + x;
	}

	private static Creature Unit(Player.PLAYER_ID owner, int cardClass)
	{
		return Game.Instance.Grid.GetCreaturesForPlayer(owner).Find(c => c.CardClass == cardClass);
	}

	// The step's deploy can still be made (once made, or impossible, the step is over).
	private bool CanDeploy(int cardClass, int nodeIndex)
	{
		Game game = Game.Instance;
		// The first hand card of that class; it must be a Creature.
		Creature card = game.LocalPlayer.HandCards.cards.Find(c => c.CardClass == cardClass) as Creature;
		return card != null && Customization.CanDeployToNode(game.LocalPlayerID, card, NodeAt(nodeIndex))
			&& Customization.CanHandCardBePlayed(game, card, game.LocalPlayerID);
	}

	private bool Asks(string verb)
	{
		string[] s = CurrentStep;
		// False while a text waits or after the game is over, so the player can make no move then.
		return s != null && s[0] == verb && !WaitForUserInput && !Game.Instance.IsGameOver();
	}

	#endregion

	#region The player's moves

	/// The step asks the player to deploy this card there (in free play: the rules allow it).
	public bool CanDeployToNode(Player.PLAYER_ID playerID, Card card, Node node)
	{
		Creature critter = card as Creature;
		if (critter == null || !Customization.CanDeployToNode(playerID, critter, node))
		{
			return false;
		}
		// Outside the first three tutorials, or in free play, only the rules decide.
		if (!TutorialManager.Instance.IsOneOfTheFirstThreeTutorials || Asks("play"))
		{
			return true;
		}
		// Card class and board index must both match the step.
		return Asks("deploy") && card.CardClass == Arg(CurrentStep, 1) && IndexOf(node) == Arg(CurrentStep, 2);
	}

	/// The step asks the selected unit (or the step's unit) to move there.
	public bool IsValidMovementTargetForCreature(Node node)
	{
		Creature critter = MainGameUIController.Instance != null ? MainGameUIController.Instance.SelectedCard() as Creature : null;
		if (!TutorialManager.Instance.IsOneOfTheFirstThreeTutorials || Asks("play"))
		{
			return critter != null && Customization.CanEnterNode(critter, node);
		}
		if (!Asks("move") || IndexOf(node) != Arg(CurrentStep, 2))
		{
			return false;
		}
		// With nothing selected, the step's own unit is used.
		if (critter == null)
		{
			critter = Unit(Game.Instance.LocalPlayerID, Arg(CurrentStep, 1));
		}
		return critter != null && critter.CardClass == Arg(CurrentStep, 1) && Customization.CanEnterNode(critter, node);
	}

	/// An ability's target: the scripted tutorials use none; in free play the rules decide.
	public bool ValidateTarget(MainGameUIController.UI_MODE mode, Game game, Card card, Card target)
	{
		// In every step except "play", each target is rejected.
		if (!Asks("play"))
		{
			return false;
		}
		switch (mode)
		{
		case MainGameUIController.UI_MODE.ENEMY_CREATURE_SELECTION:
		case MainGameUIController.UI_MODE.FRIENDLY_CREATURE_SELECTION:
		case MainGameUIController.UI_MODE.ANY_CREATURE_SELECTION:
		case MainGameUIController.UI_MODE.ADJACENT_ENEMY_SELECTION:
		case MainGameUIController.UI_MODE.ADJACENT_FRIENDLY_SELECTION:
		case MainGameUIController.UI_MODE.ANY_ADJACENT_SELECTION:
			return Customization.ValidateAbilityTarget(game, card.Owner, card, target);
		case MainGameUIController.UI_MODE.SACRIFICE_SELECTION:
			return Customization.ValidateSacrificeTarget(game, card, target);
		default:
			return false;
		}
	}

	/// The player may end the turn only when the step asks for it.
	public bool CanEndTurn()
	{
		return !TutorialManager.Instance.IsOneOfTheFirstThreeTutorials || Asks("end") || Asks("play");
	}

	#endregion

	#region The match's end

	public void ShowEndTurn()
	{
		ShowTutorialParticlesEvent(TutorialParticles.PARTICLE.END_TURN);
	}

	public void SetupBlinkingText(string text, bool blinking)
	{
		// Outside the shop this needs MainGameUIController.Instance to exist.
		BlinkingText blinker = InShop ? Shop.Instance.BlinkingText : MainGameUIController.Instance.BlinkingText;
		blinker.blinking = blinking;
		blinker.GetComponent<SpriteText>().Text = text;
	}

	public void ShowVictoryBird(string tweet, bool victory)
	{
		// ended stops MatchStep from showing the ending again; the next tap finishes the match.
		ended = true;
		TutorialManager.playerWon = victory;
		WaitForUserInput = true;
		ShowText(tweet, false);
	}

	public void ShowVictoryBird(string tweet, string grayTweet, bool victory)
	{
		ShowVictoryBird(tweet + "\n" + grayTweet, victory);
	}

	public void Tutorial5Ending()
	{
		ShowVictoryBird(Translations.GetString(3092), true);
	}

	public void Tutorial5Failed()
	{
		ShowVictoryBird(Translations.GetString(3091), false);
	}

	// After the ending's tap: a won tutorial is done; MainGame then opens the next tutorial (or the Help menu).
	private void FinishMatch()
	{
		WaitForUserInput = false;
		if (TutorialManager.playerWon)
		{
			TutorialManager.Instance.Completed();
		}
		StateMachine.Trigger(SM_EVENTS.TutorialGame);
	}

	#endregion

	#region Shop

	public void TriggerShowUpgradeHighlight()
	{
		UpgradeButtonHighlight(true);
	}

	public void SetFreeEliteCard(Card card)
	{
		freeEliteCard = card;
	}

	/// The shop item that the current step would have the player press.
	public ShopListItem GetSomethingToDo()
	{
		Shop shop = Shop.Instance;
		if (Current == TutorialManager.TutorialProgress.SHOP_BOOSTER && shop.SubState == Shop.SUB_STATE.BOOSTER)
		{
			return shop.GetShopListItem("10cardboosterprimal") ?? shop.GetShopListItem("10cardboosterdominion");
		}
		if (shop.SubState != Shop.SUB_STATE.MAIN)
		{
			return null;
		}
		if (Current == TutorialManager.TutorialProgress.SHOP_STARTER)
		{
			return shop.GetShopListItem(Shop.SUB_STATE.STARTER_DECKS);
		}
		if (Current == TutorialManager.TutorialProgress.MY_COLLECTION)
		{
			return shop.GetShopListItem(Shop.SUB_STATE.MY_COLLECTION);
		}
		return null;
	}

	private void FinishShop()
	{
		WaitForUserInput = false;
		TutorialManager.Instance.Completed();
		TutorialManager.shopTutorialStarted = false;
		KeyboardInput.allowInput = true;
		// Started from the Help menu: go back there, with no tutorial current.
		if (TutorialManager.startedFromMenu)
		{
			TutorialManager.startedFromMenu = false;
			TutorialManager.Instance.CurrentTutorial = TutorialManager.TutorialProgress.UNDONE;
			StateMachine.ChangeState(STATES.HelpMenu);
		}
		else
		{
			StateMachine.Trigger(SM_EVENTS.TutorialScreen);
		}
	}

	#endregion

	#region The tutorial screen

	private void ScreenStep()
	{
		TutorialManager.TutorialProgress t = Current;
		if (!introShown)
		{
			introShown = true;
			needsLogin = NeedsLogin(t);
			// Skip is offered only in the tutorial chain, and not before it starts or after it
			// ends.
			bool canSkip = !TutorialManager.startedFromMenu && t != TutorialManager.TutorialProgress.DONE
				&& t != TutorialManager.TutorialProgress.UNDONE;
			WaitForUserInput = true;
			// Without login, each TutorialProgress value has its own intro text, keyed from 3070
			// by its number.
			ShowText(Translations.GetString(!needsLogin ? 3070 + (int)t : SinglePlayerGame.offlineGame ? 1791 : 3080), canSkip);
			return;
		}
		if (!tapped)
		{
			return;
		}
		WaitForUserInput = false;
		// Reset so that the recursive calls below show the next tutorial's intro.
		introShown = false;
		if (needsLogin)
		{
			// offline, the chain stops here
			if (SinglePlayerGame.offlineGame)
			{
				Exit();
				return;
			}
			StateMachine.ChangeState(STATES.LoginScreen);
			return;
		}
		switch (t)
		{
		case TutorialManager.TutorialProgress.FIRST_SCREEN:
			TutorialManager.Instance.CurrentTutorial = TutorialManager.TutorialProgress.RULES_1;
			// tapped is still true, but with introShown reset this call only shows the RULES_1
			// intro.
			ScreenStep();
			break;
		case TutorialManager.TutorialProgress.RULES_1:
		case TutorialManager.TutorialProgress.RULES_2:
		case TutorialManager.TutorialProgress.RULES_3:
		case TutorialManager.TutorialProgress.AI_STARTER:
			StartMatch(t);
			break;
		case TutorialManager.TutorialProgress.SHOP_STARTER:
		case TutorialManager.TutorialProgress.SHOP_BOOSTER:
			bool had = t == TutorialManager.TutorialProgress.SHOP_STARTER ? MainSupport.defaultDeckChosen : MainSupport.boosterChosen;
			if (had)
			{
				// the free deck or booster was taken already
				TutorialManager.Instance.Completed();
				// Shows the intro of whatever tutorial is current after Completed.
				ScreenStep();
				break;
			}
			TutorialManager.shopTutorialStarted = true;
			StateMachine.Trigger(SM_EVENTS.ShopScreen);
			break;
		case TutorialManager.TutorialProgress.MY_COLLECTION:
			TutorialManager.shopTutorialStarted = true;
			StateMachine.Trigger(SM_EVENTS.ShopScreen);
			break;
		default:
			Exit();
			break;
		}
	}

	// The shop's tutorials and the match with the player's own deck need an account, a session with the server.
	private static bool NeedsLogin(TutorialManager.TutorialProgress t)
	{
		if (t == TutorialManager.TutorialProgress.AI_STARTER)
		{
			// The match with the player's own deck needs a session and at least one deck.
			return ConnectionManager.SessionId == -1 || CardStorage.Instance.GetDeckList().Count == 0;
		}
		return ConnectionManager.SessionId == -1 && (t == TutorialManager.TutorialProgress.SHOP_STARTER
			|| t == TutorialManager.TutorialProgress.SHOP_BOOSTER || t == TutorialManager.TutorialProgress.MY_COLLECTION);
	}

	private static void StartMatch(TutorialManager.TutorialProgress t)
	{
		// "Against the AI" again from the Help menu: the deck of the player's own collection (AI_CUSTOM)
		TutorialScenario.TutorialScenarioType type = t != TutorialManager.TutorialProgress.AI_STARTER ? (TutorialScenario.TutorialScenarioType)((int)t - 1)
			: TutorialManager.startedFromMenu ? TutorialScenario.TutorialScenarioType.AI_CUSTOM : TutorialScenario.TutorialScenarioType.AI_STARTER;
		TutorialManager.Instance.chosenEnemy = new TutorialScenario(type, CardManager.GetCopyOfCard(79) as Hero);
		TutorialManager.GameStarted = true;
		// decks 1..3 are the scripted tutorial decks (their heroes by slot); a higher slot is the player's own deck
		GridTest.StartTutorialGame(t == TutorialManager.TutorialProgress.AI_STARTER ? 4 : (int)t, 0);
	}

	private static void Exit()
	{
		WaitForUserInput = false;
		if (MainSupport.IsLoggedIn())
		{
			StateMachine.Trigger(SM_EVENTS.TutorialExit);
		}
		else
		{
			StateMachine.ChangeState(STATES.LoginScreen);
		}
	}

	#endregion
}
