using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Extraordinaries.Host;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using GenericServer;
using UnityEngine;

// Online quick match (job 10) and experience with level-up (job 13) through the host's scenes and taps, against the game server stand-in:
// the other seat is played by the test with the game's messages.
[Collection("Unity host")]
public class OnlineTests : IClassFixture<GameServerProcess>, IDisposable
{
	readonly GameServerProcess server;
	readonly int failures = UnityEngine.Host.Exceptions.Count;

	public OnlineTests(GameServerProcess server)
	{
		this.server = server;
		UnityEngine.Host.Quit();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ExtraordinariesOnlineTests");
		PlayerPrefs.DeleteAll();
		HostTests.NewProcessStatics();
		NetworkTests.PointAt(server.Port);
		ConnectionManager.Instance.disableConnections = false;
	}

	// The match scene and its game are left behind for the next tests' own games.
	public void Dispose()
	{
		ConnectionManager._StopPoll();
		UnityEngine.Host.Quit();
		Game.Release();
		PlayController.Release();
	}

	static void Tap(string path)
	{
		HostTests.Tap(path, 1f);
	}


	// A new account logged in from the start screen, its first deck chosen, then quick match with that deck.
	void QuickMatchFromTheMenus()
	{
		string email = "online" + DateTime.Now.Ticks + "@example.com";
		server.Send(new RegisterMessage { email = email, password = MessageCreator.HashString("secret") });
		Scenes.Start();
		UnityEngine.Host.RunFor(1f);
		Tap("bird(Clone)/skip");
		UnityEngine.Host.RunFor(2f);
		Tap("MainMenuMenu/Main/LoginButton");
		Scenes.Find("LoginMenu/TextFieldAccountName").GetComponent<UITextField>().Type(email);
		Scenes.Find("LoginMenu/TextFieldPassword").GetComponent<UITextField>().Type("secret");
		Tap("LoginMenu/LoginRegisterButton");
		UnityEngine.Host.RunFor(3f);
		Tap("DefaultDeckSelection(Clone)/ChooseDeckButton");
		UnityEngine.Host.RunFor(4f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Tap("MainMenuMenu/Main/PlayButton");
		Tap("PlayMenu/OnlineMatchButton");
		Tap("DeckScrollList/scrollList/Mover/listItemPrefabNormal(Clone)/DeckButton");
		UnityEngine.Host.RunFor(2f);
	}

	// Runs frames until the condition holds (at most a minute of game time).
	static void Until(Func<bool> condition)
	{
		for (int i = 0; i < 60 && !condition(); i++)
			UnityEngine.Host.RunFor(1f);
		Assert.True(condition());
	}

	[Fact]
	public void QuickMatchIsPairedPlaysTheSeatsMoveAndTheWinLevelsUpWithARewardAccepted()
	{
		QuickMatchFromTheMenus();
		string seatEmail = "seat" + DateTime.Now.Ticks + "@example.com";
		server.Send(new RegisterMessage { email = seatEmail, password = MessageCreator.HashString("other") });
		int seat = ((LoginReply)server.Send(new LoginMessage { email = seatEmail, password = MessageCreator.HashString("other") })).sessionId;
		DeckData seatDeck = ((ChooseDefaultDeckReply)server.Send(new ChooseDefaultDeckMessage(seat) { heroId = 62 })).deck;
		server.Send(new WaitForQuickMatchMessage(seat) { deckId = seatDeck.deckId });
		Until(() => Game.Instance != null && Game.Instance.BoardLayout != null);
		Game game = Game.Instance;
		Assert.Equal(Game.GameType.REMOTE, game.Type);
		Assert.IsType<RemotePlayController>(PlayController.Instance);
		Assert.IsType<RemotePlayer>(game.OpposingPlayer);
		UnityEngine.Host.RunFor(3f);
		Assert.StartsWith("SEAT", HostTests.Text("MenuHandler/MatchIntroView/OpponentHero/MatchIntroPlayerInfo(Clone)/Player name"));
		Tap("MenuHandler/MatchIntroView");
		UnityEngine.Host.RunFor(2f);
		Player.PLAYER_ID me = game.LocalPlayerID, other = Game.OpponentOfPlayerID(me);
		if (me == Player.PLAYER_ID.P1)
			Tap("EndTurnButton");

		// the seat deploys a unit where its rules let it and ends its turn: the client's polls play both
		Until(() => game.PlayerIDWithTurn == other);
		CardData[] hand = ((CurrentHandReply)server.Send(new CurrentHandMessage(seat))).cards;
		var deploy = (from c in hand from Node n in game.Grid.GetAllNodes()
			let unit = CardManager.GetCopyOfCard(game, c.cardClass, c.id, other) as Creature
			where unit != null && n.Card == null && Customization.CanDeployToNode(other, unit, n) && Customization.PlayerDeploysCreature(game, other, unit, true)
			select new { c, n }).First();
		System.Collections.Generic.KeyValuePair<int, int> xy = game.Grid.GetIndexFromReference(deploy.n);
		server.Send(new DeployCreatureMessage(seat) { card = deploy.c, coordinate = new CoordinateData(xy.Key, xy.Value) });
		server.Send(new EndTurnMessage(seat));
		Until(() => game.PlayerIDWithTurn == me);
		Assert.Same(deploy.n, ((Creature)game.Grid.GetCardWithID(deploy.c.id)).HostNode);
		Assert.Equal(other, game.Grid.GetCardWithID(deploy.c.id).Owner);

		// the client's idle time runs out with the pause menu open: the time-out view, answered by a tap, back to the menu
		UnityEngine.Host.RunFor(2f);
		MenuHandler menu = GameObject.Find("MenuHandler").GetComponent<MenuHandler>();
		FieldInfo idleSince = typeof(MainGameUIController).GetField("previousActionTime", BindingFlags.NonPublic | BindingFlags.Instance);
		Tap("Menu button");
		idleSince.SetValue(MainGameUIController.Instance, DateTime.Now.AddSeconds(-85));
		UnityEngine.Host.RunFor(2f);
		Assert.Equal(MenuHandler.GAMEMENU_STATES.TIMEOUT, menu.CurrentState);
		Tap("MenuHandler/TimeOutView");
		Assert.Equal(MenuHandler.GAMEMENU_STATES.PAUSEMENU, menu.CurrentState);
		HostTests.Tap("MenuHandler/menuBackButton", 2f);
		Assert.Equal(MenuHandler.GAMEMENU_STATES.NONE, menu.CurrentState);

		// with no menu open it runs out again: the time-out view, answered by a tap, back to the match
		idleSince.SetValue(MainGameUIController.Instance, DateTime.Now.AddSeconds(-85));
		UnityEngine.Host.RunFor(2f);
		Assert.Equal(MenuHandler.GAMEMENU_STATES.TIMEOUT, menu.CurrentState);
		Tap("MenuHandler/TimeOutView");
		Assert.Equal(MenuHandler.GAMEMENU_STATES.NONE, menu.CurrentState);

		// the client ends its turn, the seat its own, and the seat forfeits during the client's turn: a win, with the server's
		// rating change and the experience of a win over a level 1 player (new accounts get 1.5 times)
		Tap("EndTurnButton");
		Until(() => game.PlayerIDWithTurn == other);
		server.Send(new EndTurnMessage(seat));
		Until(() => game.PlayerIDWithTurn == me);
		server.Send(new ForfeitMessage(seat));
		Until(() => HostTests.Text("MenuHandler/Menu Header/LabelTitle") == "VICTORY");
		UnityEngine.Host.RunFor(4f);
		Assert.Equal("+16", HostTests.Text("MenuHandler/ResultScreen(Clone)/LocalPlayerStats/Rating/Change"));
		Assert.Equal("+" + (int)(SPConfig.XpFromWinning(1) * 1.5f), HostTests.Text("MenuHandler/ResultScreen(Clone)/LocalPlayerStats/XP/Change"));
		Assert.Equal(Translations.GetString(1377) + " 2", HostTests.Text("MenuHandler/ResultScreen(Clone)/LocalPlayerStats/LocalHero/ResultScreenLocalHeroInfo(Clone)/Player level"));

		// back on the play menu: the experience bar at level 2 and the level-up view with its reward card
		Tap("MenuHandler/ResultScreen(Clone)/ResultMenu/BackToMenuButton");
		UnityEngine.Host.RunFor(3f);
		Assert.Equal("PlayMenu", Application.loadedLevelName);
		Assert.Equal(Translations.GetString(1381, 2), HostTests.Text("XPBar/XPBarPlayerLevel"));
		Tap("LevelUpView(Clone)/IntroScreen");
		int reward = (int)XPManager.Instance.unshownRewards[0].common;
		int owned = CardStorage.Instance.GetCardCountFromPoolNoEx(reward);
		Tap("LevelUpView(Clone)/CardRewardScreen/ButtonCheckMark");
		Tap("SimplePopupSmall(Clone)/ButtonYes");
		UnityEngine.Host.RunFor(2f);
		Assert.Equal(owned + 1, CardStorage.Instance.GetCardCountFromPoolNoEx(reward));
		Assert.Null(GameObject.Find("LevelUpView(Clone)"));
		Assert.Empty(XPManager.Instance.unshownRewards);
		Assert.Equal(failures, UnityEngine.Host.Exceptions.Count);	// no script failed on the way
	}

	[Fact]
	public void QuickMatchWithNoOpponentStartsAnAIMatchWhenTheWaitRunsOut()
	{
		Assert.True(SaveManager.UseOnlineAI);
		QuickMatchFromTheMenus();
		Assert.Equal("DeckSelection", Application.loadedLevelName);
		Until(() => Application.loadedLevelName == "MainGame");
		UnityEngine.Host.RunFor(2f);
		Assert.Equal(Game.GameType.LOCAL_AI, Game.Instance.Type);
		Assert.Equal(STATES.MainGame, StateMachine.currentState);
		Assert.NotEqual(HostTests.Text("MenuHandler/MatchIntroView/LocalHero/MatchIntroPlayerInfo(Clone)/Player name"),
			HostTests.Text("MenuHandler/MatchIntroView/OpponentHero/MatchIntroPlayerInfo(Clone)/Player name"));
		Assert.Equal(failures, UnityEngine.Host.Exceptions.Count);	// no script failed on the way
	}
}
