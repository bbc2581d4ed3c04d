using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Extraordinaries.Host;
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

// The start and the menus as the host builds them: taps on their buttons, from scene 0 on (jobs 3, 17, 19, 21, 23).
[Collection("Unity host")]
public class HostTests
{
	static readonly string data = Path.Combine(Path.GetTempPath(), "ExtraordinariesHostTests");

	public HostTests()
	{
		UnityEngine.Host.Quit();
		if (Directory.Exists(data))
			Directory.Delete(data, true);
		Application.persistentDataPath = data;
		PlayerPrefs.DeleteAll();
		// no server answers: a port that nothing listens on
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		NetworkTests.PointAt(port);
		ConnectionManager.Instance.disableConnections = false;
	}

	// The player starts the game (again): the program's statics as a new process has them, scene 0.
	internal static void Start()
	{
		NewProcessStatics();
		Scenes.Start();
		UnityEngine.Host.RunFor(1f);
	}

	// The game's statics as a new process has them: no state, game, match screen or tutorial yet, offline.
	internal static void NewProcessStatics()
	{
		typeof(StateMachine).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(StateMachine).GetField("changingState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		GarbeRio.GameEngine.Game.Release();
		GarbeRio.GameEngine.PlayController.Release();
		SinglePlayerGame.ResetState();
		SinglePlayerGame.offlineGame = true;
		MainSupport.offlinePopupShown = false;
		GarbeRio.GameEngine.TutorialManager.Release();
		TutorialUIController.Release();
		MainGameUIController.Release();
		// the AI's turns register the match screen's handlers again and again; a new process starts with none
		typeof(GarbeRio.GameEngine.Ability).GetField("TargetingRequiredEvent", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	// A fresh install's tutorial screen skipped: the main menu offline.
	internal static void StartToMainMenu()
	{
		Start();
		Assert.Equal("Tutorial", Application.loadedLevelName);
		// skipped on the first run; on the next the tutorial screen only says it is done
		Tap(Scenes.Find("bird(Clone)/skip").gameObject.activeSelf ? "bird(Clone)/skip" : "bird(Clone)/continue");
		UnityEngine.Host.RunFor(2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	internal static void Tap(string path, float wait = 0.5f)
	{
		Transform t = Scenes.Find(path);
		Assert.True(t != null, "no object " + path);
		Assert.True(t.GetComponent<AutoSpriteControlBase>().Press(), path + " takes no input");
		UnityEngine.Host.RunFor(wait);
	}

	internal static string Text(string path)
	{
		return Scenes.Find(path).GetComponent<SpriteText>().Text;
	}

	// The play menu's state, counting the times it is told that its scene is left.
	class PlayMenuCountingExits : PlayMenuState
	{
		internal int exits;

		public override void Trigger(SM_EVENTS eventType)
		{
			if (eventType == SM_EVENTS.OnExit)
				exits++;
			base.Trigger(eventType);
		}
	}

	[Fact]
	public void TheGameStartsToTheMainMenuOfflineAndBackLeadsToTheMenuBefore()
	{
		StartToMainMenu();
		Assert.True(SinglePlayerGame.offlineGame);
		Assert.Equal("Log in", Text("MainMenuMenu/Main/LoginButton/Label"));
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, Scenes.Find("MainMenuMenu/Main/ShopButton").GetComponent<UIButton>().controlState);

		Tap("MainMenuMenu/Main/PlayButton");
		Assert.Equal("PlayMenu", Application.loadedLevelName);
		Assert.False(Scenes.Find("PlayMenu/OnlineMatchButton").GetComponent<UIButton>().Press());
		Tap("PlayMenu/HowToPlayButton");
		Assert.Equal("HelpMenu", Application.loadedLevelName);
		Tap("HelpMenu/BackButton");
		Assert.Equal("PlayMenu", Application.loadedLevelName);
		// the menu left is told so once, though the change passes the loading screen
		PlayMenuCountingExits playMenu = new PlayMenuCountingExits();
		StateMachine.currentStateObject = playMenu;
		Tap("PlayMenu/SinglePlayerButton", 1f);
		Assert.Equal("SinglePlayerLobby", Application.loadedLevelName);
		Assert.Equal(1, playMenu.exits);
		Tap("SinglePlayerManager/BackButton", 1f);
		Assert.Equal("PlayMenu", Application.loadedLevelName);
		Tap("PlayMenu/BackButton");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// and from the main menu offline, Back is the way to log in
		Tap("MainMenuMenu/Main/LoginButton");
		Assert.Equal("LoginScreen", Application.loadedLevelName);
	}

	[Fact]
	public void MusicAndSoundSwitchedOffInTheOptionsStayOffAfterARestart()
	{
		StartToMainMenu();
		Assert.False(Playing("Theme").mute);
		Tap("MainMenuMenu/Main/OptionsButton");
		Assert.Equal("OptionsScreen", Application.loadedLevelName);
		Tap("AccountMenu/ToggleMusic");
		Assert.True(Playing("Theme").mute);
		Tap("AccountMenu/ToggleSound");
		Assert.False(AudioManager.Instance.IsMusicEnabled());
		Tap("BackButton");
		Assert.Equal("MainMenu", Application.loadedLevelName);

		// the next run reads the saved data again
		UnityEngine.Host.Quit();
		Application.persistentDataPath = Path.Combine(data, "other");
		PlayerPrefs.HasKey("MusicOn");	// (the saved data of another folder read, so that ours is read from its file again)
		Application.persistentDataPath = data;
		StartToMainMenu();
		Assert.False(AudioManager.Instance.IsMusicEnabled());
		Assert.False(AudioManager.Instance.IsSoundEnabled());
		Assert.True(Playing("Theme").mute);
		Tap("MainMenuMenu/Main/OptionsButton");
		Assert.Null(Playing("ButtonPressed"));
		Assert.Equal(0, Scenes.Find("AccountMenu/ToggleMusic").GetComponent<UIStateToggleBtn>().StateNum);
		Assert.Equal(0, Scenes.Find("AccountMenu/ToggleSound").GetComponent<UIStateToggleBtn>().StateNum);
		Tap("AccountMenu/ToggleMusic");
		Assert.True(AudioManager.Instance.IsMusicEnabled());
	}

	// The audio manager's source playing that clip (its music, or a sound), if any.
	static AudioSource Playing(string clip)
	{
		return Array.Find(AudioManager.Instance.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == clip);
	}

	[Fact]
	public void TheOptionsFlagGetsTheTextureOfTheScreensSet()
	{
		Screen.width = 320;
		Screen.height = 480;
		try
		{
			StartToMainMenu();
			string flag = "Flags/" + Translations.CurrentLanguage;
			((Material)Resources.Load(flag)).mainTexture = null;	// (loaded afresh, as a new process does)
			Tap("MainMenuMenu/Main/OptionsButton");
			Assert.Same(Resources.Load("Textures/320x480/" + flag, typeof(Texture2D)), Scenes.Find("AccountMenu/LanguageButton/Flag").renderer.sharedMaterial.mainTexture);
		}
		finally
		{
			Screen.width = 960;
			Screen.height = 640;
		}
	}

	[Fact]
	public void EachLinkOpensItsPage()
	{
		StartToMainMenu();
		Tap("MainMenuMenu/Main/LinksButton");
		Assert.Null(Scenes.Find("LinksMenu/Main/GameCircleButton"));
		foreach (string link in new[] { "Website", "Forum", "Facebook", "GooglePlus", "Twitter" })
		{
			Application.lastOpenedURL = null;
			Tap("LinksMenu/Main/" + link + "Button");
			Assert.StartsWith("https://", Application.lastOpenedURL);
		}
		Tap("LinksMenu/Main/BackButton");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TheTextureSetIsChosenForTheScreenSize()
	{
		try
		{
			Screen.height = 480;
			Assert.True(TextureManager.Instance.IsResolution(TextureManager.RESOLUTION._320X480));
			UnityEngine.Host.Quit();	// the next run, on a larger screen
			Screen.height = 640;
			Assert.True(TextureManager.Instance.IsResolution(TextureManager.RESOLUTION._640X960));
		}
		finally
		{
			Screen.height = 640;
		}
	}

	// Offline, after the third tutorial, the chain stops before the shop's: the game's "needs an account", then the main menu.
	[Fact]
	public void OfflineTheTutorialChainStopsBeforeTheStepsThatNeedTheServer()
	{
		SaveManager.SetTutorialsDone(14);	// tutorials 1 to 3
		Start();
		Assert.Equal("Online play needs an account.", Text("bird(Clone)/tweet"));
		Tap("bird(Clone)/continue", 2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void AHelpTopicStartsItsTutorialAndLockedOnesDoNot()
	{
		StartToMainMenu();
		Tap("MainMenuMenu/Main/PlayButton");
		Tap("PlayMenu/HowToPlayButton");
		Transform list = Scenes.Find("HelpMenu/ScrollList/Mover");
		Assert.Equal(8, list.childCount);	// "How to play", then the seven tutorials
		Assert.Equal("Tutorial 2", list.GetChild(2).FindChild("LabelTitle").GetComponent<SpriteText>().Text);
		// offline, the shop's tutorial (the fourth) takes no taps
		list.GetChild(4).FindChild("Button").GetComponent<UIButton>().Press();
		UnityEngine.Host.RunFor(0.5f);
		Assert.Equal("HelpMenu", Application.loadedLevelName);
		list.GetChild(2).FindChild("Button").GetComponent<UIButton>().Press();
		UnityEngine.Host.RunFor(0.5f);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Assert.Equal(GarbeRio.GameEngine.TutorialManager.TutorialProgress.RULES_2, GarbeRio.GameEngine.TutorialManager.Instance.CurrentTutorial);
	}

	[Fact]
	public void HowToPlayPagesThroughToTheCombatPageAndCloses()
	{
		StartToMainMenu();
		Tap("MainMenuMenu/Main/PlayButton");
		Tap("PlayMenu/HowToPlayButton");
		Tap("HelpMenu/ScrollList/Mover/HowToPlay/Button");
		Assert.Equal("1/15", Text("HelpMenu/PopupItems/PageNumber"));
		for (int i = 0; i < 5; i++)
			Tap("HelpMenu/PopupItems/NextButton");
		Tap("HelpMenu/PopupItems/PrevButton");
		Assert.Equal("Fighting", Text("SimplePopupLarge(Clone)/Title"));
		GameObject combat = Scenes.Find("HelpMenu/TutorialImages/Page5").gameObject;
		Assert.True(combat.activeSelf);
		Assert.Equal(3, combat.GetComponentsInChildren<IfCard>(true).Length);
		Tap("SimplePopupLarge(Clone)/ButtonBG");
		Assert.False(combat.activeSelf);
		Tap("HelpMenu/ScrollList/Mover/HowToPlay/Button");	// back on the list, it opens again
		Assert.Equal("1/15", Text("HelpMenu/PopupItems/PageNumber"));
	}
}

// The log-in screen and the online menus against the game server stand-in (jobs 2, 14, 15, 16, 20).
[Collection("Unity host")]
public class HostOnlineTests : IClassFixture<GameServerProcess>
{
	readonly GameServerProcess server;
	readonly string email = "host" + DateTime.Now.Ticks + "@example.com";

	public HostOnlineTests(GameServerProcess server)
	{
		this.server = server;
		UnityEngine.Host.Quit();
		string data = Path.Combine(Path.GetTempPath(), "ExtraordinariesHostOnlineTests");
		if (Directory.Exists(data))
			Directory.Delete(data, true);
		Application.persistentDataPath = data;
		PlayerPrefs.DeleteAll();
		NetworkTests.PointAt(server.Port);
		ConnectionManager.Instance.disableConnections = false;
		server.Send(new GenericServer.RegisterMessage { email = email, password = MessageCreator.HashString("secret") });
	}

	// From the offline main menu, Back leads to the log-in screen: the player's fields typed, the log-in button tapped.
	void LogIn(string password)
	{
		HostTests.StartToMainMenu();
		HostTests.Tap("MainMenuMenu/Main/LoginButton");
		Scenes.Find("LoginMenu/TextFieldAccountName").GetComponent<UITextField>().Type(email);
		Scenes.Find("LoginMenu/TextFieldPassword").GetComponent<UITextField>().Type(password);
		HostTests.Tap("LoginMenu/ToggleRememberMe");
		HostTests.Tap("LoginMenu/LoginRegisterButton");
		UnityEngine.Host.RunFor(1f);	// the log-in refused, then the register that it tries refused too
		if (password != "secret")
			return;
		// a new account chooses its first deck, then the main menu
		UnityEngine.Host.RunFor(3f);
		if (Application.loadedLevelName != "MainMenu")
			HostTests.Tap("DefaultDeckSelection(Clone)/ChooseDeckButton");
		UnityEngine.Host.RunFor(4f);
	}

	// Experience gained with no log-in (job 13), as a match adds it: the play menu shows the level it reaches.
	[Fact]
	public void ExperienceGainedWithNoLogInShowsTheLevelItReaches()
	{
		HostTests.StartToMainMenu();
		XPManager.Instance.GainedXP(SPConfig.XPRequirement(1));
		HostTests.Tap("MainMenuMenu/Main/PlayButton");
		NetworkTests.Frames(() => XPManager.Instance.waitingForRewardResults ? null : "");
		UnityEngine.Host.RunFor(3f);
		Assert.Equal(Translations.GetString(1381, 2), HostTests.Text("XPBar/XPBarPlayerLevel"));
		Assert.Equal("1000 / 3000 XP", HostTests.Text("XPBar/CurrentXPText"));
	}

	[Fact]
	public void AWrongPasswordIsRefusedTheRightOneLogsInAndTheNextRunLogsInByItself()
	{
		LogIn("wrong");
		Assert.Equal("LoginScreen", Application.loadedLevelName);
		Assert.Equal("Wrong user name or password.", HostTests.Text("Loader(Clone)/FeedbackText"));

		LogIn("secret");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.False(SinglePlayerGame.offlineGame);
		// the news, read in the player's language
		HostTests.Tap("MainMenuMenu/Main/NewsButton");
		Assert.StartsWith("New heroes in the shop", HostTests.Text("NewsManager/News/NewsText"));

		UnityEngine.Host.Quit();
		HostTests.Start();
		UnityEngine.Host.RunFor(3f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.NotEqual(-1, ConnectionManager.SessionId);

		// experience and a level's reward gained since (700, 1050 with a new account's multiplier): the next log-in shows them
		server.Send(new SetPlayerExperience(ConnectionManager.SessionId, 0, 700));
		UnityEngine.Host.Quit();
		HostTests.Start();
		UnityEngine.Host.RunFor(3f);
		HostTests.Tap("MainMenuMenu/Main/PlayButton");
		Assert.Equal("1050 / 3000 XP", HostTests.Text("XPBar/CurrentXPText"));
		Assert.Equal(Translations.GetString(1381, 2), HostTests.Text("XPBar/XPBarPlayerLevel"));
		Assert.NotNull(GameObject.Find("LevelUpView(Clone)"));
	}

	[Fact]
	public void ThePlayMenuShowsThePlayersRankAndRating()
	{
		LogIn("secret");
		HostTests.Tap("MainMenuMenu/Main/PlayButton", 1f);
		GetRankReply rank = (GetRankReply)server.Send(new GetRankMessage(ConnectionManager.SessionId));
		Assert.Equal("Rank: " + rank.rank, HostTests.Text("PlayMenu/OnlineMatchButton/SubtitleLeft"));
		Assert.Equal("Rating: " + rank.rating, HostTests.Text("PlayMenu/OnlineMatchButton/SubtitleRight"));
	}

	// A new deck built in the editor (jobs 14, 22): its Back asks to save, the deck goes to the server, and it opens again from the
	// list before any match (the indicators' loyalty symbol linked at the start, not by the first match).
	[Fact]
	public void ADeckBuiltInTheEditorIsSavedFromBackAndOpensAgain()
	{
		((GameObject)Resources.Load("CardStuff/CardStatIndicatorHand")).GetComponent<CardStatIndicatorCommon>().loyaltyPrefab = null;	// unlinked, as in a new process before any match
		LogIn("secret");
		HostTests.Tap("MainMenuMenu/Main/DeckManagerButton");
		HostTests.Tap("DeckEditor/NewDeckButton");
		HostTests.Tap("NewDeckCreator/DeckButton(Clone)[1]");
		foreach (string card in new[] { "Card13", "Card6", "Card6", "Card12" })	// the hero, then three cards, each a double tap
		{
			Scenes.Find("CardPoolEdit/Mover/" + card + "(Clone)").GetComponent<UIButton>().Press();
			HostTests.Tap("CardPoolEdit/Mover/" + card + "(Clone)");
		}
		HostTests.Tap("DeckEditor/DeckEditorBackButton");
		HostTests.Tap("DeckEditor/MenuExit/SaveButton", 4f);
		GetDecksAndCardPoolReply onServer = (GetDecksAndCardPoolReply)server.Send(new GetDecksAndCardPoolMessage(ConnectionManager.SessionId));
		Assert.Contains(onServer.decks, d => d.saveSlot == 1 && d.heroId == 13 && d.cards.Sum(c => c.count) == 3);

		int failures = UnityEngine.Host.Exceptions.Count;
		HostTests.Tap("DeckScrollList/Mover/DeckListItem(Clone)[0]/DeckButton");	// the first deck, whose cards show loyalty symbols
		Assert.Equal(failures, UnityEngine.Host.Exceptions.Count);
		Assert.Equal("30/30+ CARDS", HostTests.Text("DeckEdit/labelDeckCardCount"));
		HostTests.Tap("DeckEditor/DeckEditorBackButton");
		HostTests.Tap("DeckEditor/BackButton");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	// The shop (job 15): a zoomed hero dismissed by tapping the background, then a booster bought at its own price,
	// its cards named on the opened cards and in the list view, all of the factions that the booster's text names.
	[Fact]
	public void AZoomedHeroIsDismissedAndABoosterOpensWithItsCardsNamed()
	{
		LogIn("secret");
		HostTests.Tap("MainMenuMenu/Main/ShopButton", 2f);
		HostTests.Tap("ShopScrollList/Mover/Item(Clone)[3]/Button", 2f);
		HostTests.Tap("ShopScrollList/Mover/Item(Clone)[0]/Button", 2f);
		HostTests.Tap("ZoomedCardView/Background darkener", 2f);
		HostTests.Tap("ShopBackButton", 2f);
		HostTests.Tap("ShopScrollList/Mover/Item(Clone)[1]/Button", 2f);
		HostTests.Tap("ShopScrollList/Mover/BoosterItem(Clone)[0]/ButtonBuyBooster", 1f);	// the popup takes taps after 0.8 s
		Assert.Equal(150, Shop.Instance.ActiveProductPrice);
		HostTests.Tap("SimplePopupSmall(Clone)/ButtonYes");
		NetworkTests.Frames(() => Shop.Instance.SubState == Shop.SUB_STATE.BOOSTER_OPEN ? "" : null);
		UnityEngine.Host.RunFor(5f);

		IfZoomedCardBooster shown = UnityEngine.Object.FindObjectsOfType(typeof(IfZoomedCardBooster)).Cast<IfZoomedCardBooster>().Single(c => !c.Hidden);
		Assert.Equal(shown.Card.Name, shown.transform.FindChild("txtName").GetComponent<SpriteText>().Text);
		HostTests.Tap("BoosterView/BoosterViewListButton", 2f);
		List<ShopListItem> items = Shop.Instance.GetScrollList().ItemsInUse;
		Assert.Equal(11, items.Count);
		foreach (ShopListItem item in items)
		{
			Assert.Equal(item.Card.Name, item.transform.FindChild("Title").GetComponent<SpriteText>().Text);
			Assert.Contains(item.Card.Faction, new[] { GarbeRio.GameEngine.GameConstants.Faction.MYSTICS, GarbeRio.GameEngine.GameConstants.Faction.COVENANT });	// Servants of the Bear & Danann Faeriefolk
		}
	}

	[Fact]
	public void TheAccountScreenChangesTheNameOnTheServerAndRefusesABadEmail()
	{
		LogIn("secret");
		HostTests.Tap("MainMenuMenu/Main/AccountButton");
		Assert.Equal("AccountManagement", Application.loadedLevelName);
		Assert.Equal(email, HostTests.Text("TextFieldEmail/Text"));
		Scenes.Find("TextFieldUserName").GetComponent<UITextField>().Type("HostPlayer");
		HostTests.Tap("ButtonSaveUserName");
		UnityEngine.Host.RunFor(1f);
		GetUserInfoAndCardsReply info = (GetUserInfoAndCardsReply)server.Send(new GetUserInfoAndCardsMessage(ConnectionManager.SessionId));
		Assert.Equal("HostPlayer", info.username);

		Scenes.Find("TextFieldEmail").GetComponent<UITextField>().Type("no-address");
		HostTests.Tap("ButtonSaveUserName");
		Assert.Equal("That e-mail address is not valid.", HostTests.Text("Loader(Clone)/FeedbackText"));
		Assert.Equal(email, HostTests.Text("TextFieldEmail/Text"));
		HostTests.Tap("BackButton");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ANewEmailAloneIsSavedAndTheNextRunLogsInWithIt()
	{
		LogIn("secret");
		HostTests.Tap("MainMenuMenu/Main/AccountButton");
		Scenes.Find("TextFieldEmail").GetComponent<UITextField>().Type("new" + email);
		HostTests.Tap("ButtonSaveUserName", 1f);

		UnityEngine.Host.Quit();
		HostTests.Start();
		UnityEngine.Host.RunFor(3f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("new" + email, MainSupport.AccountName);
	}

	[Fact]
	public void AFailedAutomaticLogInShowsTheRefusalAndTheFieldsAndRegistersNothing()
	{
		SaveManager.SetLoginInformation("gone" + email, "secret");
		HostTests.Start();
		UnityEngine.Host.RunFor(1f);
		Assert.Equal("LoginScreen", Application.loadedLevelName);
		Assert.Equal("Wrong user name or password.", HostTests.Text("Loader(Clone)/FeedbackText"));
		Assert.True(Scenes.Find("LoginMenu/TextFieldAccountName").gameObject.activeSelf);
		Assert.Throws<GenericServer.MessageErrorException>(() => server.Send(new GenericServer.LoginMessage { email = "gone" + email, password = MessageCreator.HashString("secret") }));
	}

	[Fact]
	public void TheFacebookLinkIsAnsweredAsNotAvailableAndItsPopupDismissed()
	{
		LogIn("secret");
		HostTests.Tap("MainMenuMenu/Main/AccountButton");
		HostTests.Tap("OptionsFacebookButton");
		HostTests.Tap("OptionsFacebookPopup(Clone)/DismissButton");
		Assert.Null(Scenes.Find("OptionsFacebookPopup(Clone)"));
		HostTests.Tap("OptionsFacebookButton");
		HostTests.Tap("OptionsFacebookPopup(Clone)/LoginButton", 1f);
		Assert.Equal("Failed.", HostTests.Text("Loader(Clone)/FeedbackText"));
	}

	[Fact]
	public void TheGamesloadCodeDialogRefusesAWrongCodeAndStopsAskingForGood()
	{
		LogIn("secret");
		HostTests.Tap("GamesloadCodeDialog(Clone)/okButton");	// no code: nothing asked
		Assert.Null(Scenes.Find("SimplePopupSmall(Clone)"));
		Scenes.Find("GamesloadCodeDialog(Clone)/codeField").GetComponent<UITextField>().Type("wrong1");
		HostTests.Tap("GamesloadCodeDialog(Clone)/okButton", 1f);
		Assert.Equal("Invalid voucher code", HostTests.Text("SimplePopupSmall(Clone)/Message"));
		HostTests.Tap("GamesloadCodeDialog(Clone)/StopAskingButton");
		Assert.Null(Scenes.Find("GamesloadCodeDialog(Clone)"));

		UnityEngine.Host.Quit();
		HostTests.Start();
		UnityEngine.Host.RunFor(3f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Null(Scenes.Find("GamesloadCodeDialog(Clone)"));
	}

	// The Help menu's "Against the AI", logged in: the player's own deck on the custom tutorial's board against its AI decks.
	[Fact]
	public void AgainstTheAIFromTheHelpMenuPlaysTheCustomDeckTutorial()
	{
		LogIn("secret");
		HostTests.Tap("MainMenuMenu/Main/PlayButton");
		HostTests.Tap("PlayMenu/HowToPlayButton");
		HostTests.Tap("HelpMenu/ScrollList/Mover/HelpItem(Clone)[4]/Button");
		HostTests.Tap("bird(Clone)/continue", 3f);
		Assert.Equal("MainGame", Application.loadedLevelName);
		Assert.Equal(TutorialScenario.TutorialScenarioType.AI_CUSTOM, GarbeRio.GameEngine.TutorialManager.Instance.chosenEnemy.scenarioType);
	}
}
