using System;
using System.IO;
using System.Reflection;
using Extraordinaries.Host;
using GarbeRio.GameEngine;
using UnityEngine;
using GarbeRio.Extraordinaries.Server;

// Matches on the host's scenes, played through the taps a user makes (jobs 4 to 7, 9): deploy, move, end turn, the AI's
// turn, a targeted hero ability, conquest or forfeit, the result screen and back to the menus.
[Collection("Unity host")]
public class MatchTests
{
	public MatchTests()
	{
		// The data path is set before Quit, and the preferences are cleared after it, so Start
		// runs as a fresh install.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ExtraordinariesMatchTests");
		UnityEngine.Host.Quit();
		PlayerPrefs.DeleteAll();
		// a new player: the state machine starts again with the first scene (fresh install: the tutorial screen)
		HostTests.Start();
	}

	static void Tap(string path)
	{
		// One second per tap, for the match's animations.
		HostTests.Tap(path, 1f);
	}

	/// <summary>
	/// The board object that holds the creature, as a Find path. Null when the creature is on no
	/// node.
	/// </summary>
	static string NodeOf(Creature c)
	{
		foreach (IfNode n in UnityEngine.Object.FindObjectOfType<GridTest>().IfNodes)
			if (n.node == c.HostNode)
				return "Board/" + n.name;
		return null;
	}

	// Hotseat (GridTest.Awake with no game): P1 deploys on its stronghold and walks to P2's; P2 only ends its turns.
	[Fact]
	public void HotseatMatchIsWonByConquestThroughTaps()
	{
		// Released so that GridTest.Awake finds no game and builds a hotseat match.
		Game.Release();
		StateMachine.ChangeState(STATES.MainGame);
		UnityEngine.Host.RunFor(3f);
		Game game = Game.Instance;
		Assert.Equal(Game.GameType.LOCAL_HOTSEAT, game.Type);
		Tap("MenuHandler/MatchIntroView");

		// canConquer counts as true when it is null; only an explicit false rules a card out.
		Predicate<Card> playable = c => c is Creature && Customization.CanHandCardBePlayed(game, c, Player.PLAYER_ID.P1)
			&& (((Creature)c).GetPersistentStats() as CreatureStats).canConquer != false;
		while (game.LocalPlayer.HandCards.cards.Find(playable) == null)	// a hand dealt with no unit to play: discards and draws until there is one
		{
			game.LocalPlayer.MoveCardFromHandToGraveyard(game.LocalPlayer.HandCards.cards[0]);
			game.LocalPlayer.MoveCardFromDeckToHand();
		}
		UnityEngine.Host.RunFor(1f);
		Card unit = game.LocalPlayer.HandCards.cards.Find(playable);
		Tap("HandTouchManager/Card" + unit.CardClass + "(Clone)");
		Assert.Equal(MainGameUIController.UI_MODE.UNIT_DEPLOY, MainGameUIController.Instance.UIMode);
		Tap("Board/Node 2,4");
		Creature creature = (Creature)unit;
		Assert.Equal("Board/Node 2,4", NodeOf(creature));

		// two Reinforces back in P1's hand, played on the unit 1.5 s apart: the second "+2" waits for the first one's flash, no script failing
		int failures = UnityEngine.Host.Exceptions.Count;
		// Cut to 6 cards, so the two added make 8, the hand's limit.
		while (game.LocalPlayer.HandCards.cards.Count > 6)	// room for both in the hand, which takes 8 at most
			game.LocalPlayer.MoveCardFromHandToGraveyard(game.LocalPlayer.HandCards.cards[0]);
		foreach (int id in new[] { 9000, 9001 })
		{
			// IDs 9000 and 9001 keep these copies apart from any Reinforce in the deck, so each is
			// found by its ID.
			Card reinforce = CardManager.GetCopyOfCard(game, 22, id, Player.PLAYER_ID.P1);
			game.LocalPlayer.Graveyard.Add(reinforce);
			game.LocalPlayer.MoveCardFromGraveyardToHand(reinforce);
		}
		// Four end turns are two rounds, so it is P1's turn again when the cards are played.
		for (int i = 0; i < 4; i++)
			Tap("EndTurnButton");
		string mini = NodeOf(creature) + "/miniCard" + unit.CardClass + "(Clone)";
		foreach (int id in new[] { 9000, 9001 })
		{
			IfMainGameCard inHand = Array.Find(UnityEngine.Object.FindObjectsOfType<IfMainGameCard>(), c => c.Card.CardID == id);	// the deck may hold Reinforces too
			Assert.True(inHand.GetComponent<AutoSpriteControlBase>().Press());
			UnityEngine.Host.RunFor(0.5f);
			HostTests.Tap(mini, id == 9000 ? 1f : 1.5f);
		}
		Assert.Equal("+2", HostTests.Text(mini + "/NumberDisplay(Clone)"));
		Assert.Equal(failures, UnityEngine.Host.Exceptions.Count);

		// Each round moves the unit one row, from row 3 towards row 0. The loop stops early once
		// the game is over.
		for (int row = 3; row >= 0 && !game.IsGameOver(); row--)
		{
			Tap("EndTurnButton");
			Assert.Equal(Player.PLAYER_ID.P2, game.PlayerIDWithTurn);
			Assert.DoesNotContain(Translations.GetString(1175), new[] { HostTests.Text("MessageBar/text"), HostTests.Text("MessageBar/text2") });	// each seat sees its own turn
			Tap("EndTurnButton");
			Tap(NodeOf(creature) + "/miniCard" + unit.CardClass + "(Clone)");
			Assert.Equal(MainGameUIController.UI_MODE.CARD_INSPECT, MainGameUIController.Instance.UIMode);
			Tap("Board/Node 2," + row);
			Assert.Equal("Board/Node 2," + row, NodeOf(creature));
		}
		Assert.True(game.IsGameOver());
		UnityEngine.Host.RunFor(5f);
		Assert.Equal("VICTORY", Scenes.Find("MenuHandler/Menu Header/LabelTitle").GetComponent<SpriteText>().Text);
		Tap("MenuHandler/ResultScreen(Clone)/ResultMenu/BackToMenuButton");
		UnityEngine.Host.RunFor(2f);
		Assert.Equal(STATES.PlayMenu, StateMachine.currentState);
		// Only printed to help find a failure; these exceptions are not asserted.
		foreach (Exception e in UnityEngine.Host.Exceptions) Console.WriteLine("EXC " + e.GetType().Name + " " + e.Message + " @ " + e.StackTrace.Split('\n')[0]);
	}

	// Single player (jobs 4, 6, 7): an enemy and a deck chosen, the AI's turn, the hero's targeted ability, forfeit, the result screen.
	[Fact]
	public void CampaignMatchAgainstTheAIToTheResultScreen()
	{
		DeckData deck = new DeckData();
		deck.saveSlot = 1;
		deck.heroId = 13;
		// The AI's deck, counted into one entry per card class.
		foreach (Deck.CardInfo info in CardManager.GetSingleplayerAIDeck(13, 1))
		{
			CardCountData count = deck.cards.Find(c => c.cardClass == info.CardClass);
			if (count == null)
				deck.cards.Add(new CardCountData(info.CardClass, 1));
			else
				count.count++;
		}
		// Saved locally in slot 1, so the deck selection lists it with no server.
		CardStorage.Instance.SaveDeckLocally(deck);
		foreach (SM_EVENTS e in new[] { SM_EVENTS.TutorialExit, SM_EVENTS.PlayMenuScreen, SM_EVENTS.OfflineGame })
		{
			StateMachine.Trigger(e);
			UnityEngine.Host.RunFor(2f);
		}
		Tap("EnemyTabNormal(Clone)");
		Assert.Equal(STATES.DeckSelection, StateMachine.currentState);
		Tap("DeckScrollList/scrollList/Mover/listItemPrefabNormal(Clone)/DeckButton");
		UnityEngine.Host.RunFor(3f);
		Game game = Game.Instance;
		Assert.Equal(Game.GameType.LOCAL_AI, game.Type);
		Assert.Equal(SinglePlayerGame.Instance.chosenEnemy.hero.CardClass, game.OpposingPlayer.HeroCard.CardClass);
		Tap("MenuHandler/MatchIntroView");

		// the AI's turns: it deploys and hands the turn back (again, where its hand let it deploy nothing)
		for (int turn = 3; turn == 3 || game.Grid.GetCreaturesForPlayer(Player.PLAYER_ID.P2).Count == 0 && turn < 11; turn += 2)
		{
			Tap("EndTurnButton");
			// At most 300 seconds of play per turn before the turn number is asserted.
			for (int i = 0; i < 300 && game.TurnNumber < turn; i++)
			{
				UnityEngine.Host.RunFor(1f);
				if (MainGameUIController.Instance.UIMode == MainGameUIController.UI_MODE.ZOOMED_CARD_VIEW)
					Tap("ZoomedCardView/Background darkener");	// the card the AI played, shown until the player dismisses it
			}
			Assert.Equal(turn, game.TurnNumber);
		}
		// Throws unless the loop above left P2 at least one creature.
		Creature enemy = game.Grid.GetCreaturesForPlayer(Player.PLAYER_ID.P2)[0];

		// Loki's ability: 1 damage to the enemy unit tapped, less its toughness
		int damage = enemy.DamageTaken, toughness = (enemy.GetActiveStats() as CreatureStats).toughness ?? 0;
		Tap("PlayerBar/HeroButton");
		Tap("PlayerBar/AbilityButton");
		Assert.Equal(MainGameUIController.UI_MODE.ENEMY_CREATURE_SELECTION, MainGameUIController.Instance.UIMode);
		Tap(NodeOf(enemy) + "/miniCard" + enemy.CardClass + "(Clone)");
		Assert.True(enemy.DamageTaken == damage + Math.Max(0, 1 - toughness) || enemy.HostNode == null);

		Tap("Menu button");
		Tap("MenuHandler/menuForfeitButton");
		Tap("SimplePopupSmall(Clone)/ButtonYes");
		UnityEngine.Host.RunFor(5f);
		Assert.Equal(Translations.GetString(1295).ToUpper(), Scenes.Find("MenuHandler/Menu Header/LabelTitle").GetComponent<SpriteText>().Text);
		Assert.Equal(Translations.GetString(1187).ToUpper(), Scenes.Find("MenuHandler/Menu Header/LabelSubTitle").GetComponent<SpriteText>().Text);
		Assert.False(SinglePlayerGame.Instance.gameWon);
		Tap("MenuHandler/ResultScreen(Clone)/ResultMenu/BackToMenuButton");
		Assert.Equal(STATES.SinglePlayerLobby, StateMachine.currentState);
	}

	// The first tutorial (job 9) from a fresh install: the bird's taps, the Stone Guard deployed and walked to the enemy stronghold.
	[Fact]
	public void FirstTutorialMatchIsPlayedFromTheTutorialScreen()
	{
		foreach (string path in new[] { "bird(Clone)/continue", "bird(Clone)/continue" })
			Tap(path);
		UnityEngine.Host.RunFor(5f);
		Assert.Equal(Game.GameType.TUTORIAL, Game.Instance.Type);
		foreach (string path in new[] { "bird(Clone)/continue", "bird(Clone)/continue", "HandTouchManager/Card35(Clone)", "Board/Node 2,3",
			"bird(Clone)/continue", "Board/Node 2,3/miniCard35(Clone)", "Board/Node 2,2", "bird(Clone)/continue", "EndTurnButton" })
			Tap(path);
		UnityEngine.Host.RunFor(8f);
		foreach (string path in new[] { "bird(Clone)/continue", "Board/Node 2,2/miniCard35(Clone)", "Board/Node 2,1" })
			Tap(path);
		Assert.True(Game.Instance.IsGameOver());
		Assert.True(TutorialManager.playerWon);
		UnityEngine.Host.RunFor(3f);
		Tap("bird(Clone)/continue");
		UnityEngine.Host.RunFor(3f);
		Assert.Equal(STATES.Tutorial, StateMachine.currentState);
		Assert.Equal(TutorialManager.TutorialProgress.RULES_2, TutorialManager.Instance.CurrentTutorial);
		// the match's controller left with its scene: none of its handlers is left to get the next tutorial's fights
		Delegate fight = (Delegate)typeof(Customization).GetField("FightEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Assert.DoesNotContain(fight.GetInvocationList(), d => d.Target is MainGameUIController);
	}
}
