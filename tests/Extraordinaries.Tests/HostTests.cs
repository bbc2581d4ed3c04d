using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Extraordinaries.Host;
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

// The start (issue 13) and the menus as the host builds them: taps on their buttons, from scene 0 on (jobs 3, 17, 19, 21, 23).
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
		typeof(StateMachine).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(StateMachine).GetField("changingState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		GarbeRio.GameEngine.TutorialManager.Release();
		TutorialUIController.Release();
		SinglePlayerGame.offlineGame = true;
		MainSupport.offlinePopupShown = false;
		Scenes.Start();
		UnityEngine.Host.RunFor(1f);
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
		Tap("PlayMenu/SinglePlayerButton", 1f);
		Assert.Equal("SinglePlayerLobby", Application.loadedLevelName);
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
		Tap("MainMenuMenu/Main/OptionsButton");
		Assert.Equal("OptionsScreen", Application.loadedLevelName);
		Tap("AccountMenu/ToggleMusic");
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
		Tap("MainMenuMenu/Main/OptionsButton");
		Assert.Equal(0, Scenes.Find("AccountMenu/ToggleMusic").GetComponent<UIStateToggleBtn>().StateNum);
		Assert.Equal(0, Scenes.Find("AccountMenu/ToggleSound").GetComponent<UIStateToggleBtn>().StateNum);
		Tap("AccountMenu/ToggleMusic");
		Assert.True(AudioManager.Instance.IsMusicEnabled());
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

	[Fact]
	public void AHelpTopicStartsItsTutorialAndLockedOnesDoNot()
	{
		StartToMainMenu();
		Tap("MainMenuMenu/Main/PlayButton");
		Tap("PlayMenu/HowToPlayButton");
		Transform list = Scenes.Find("HelpMenu/ScrollList/Mover");
		Assert.Equal(7, list.childCount);
		Assert.Equal("Tutorial 2", list.GetChild(1).FindChild("LabelTitle").GetComponent<SpriteText>().Text);
		// offline, the shop's tutorial (the fourth) takes no taps
		list.GetChild(3).FindChild("Button").GetComponent<UIButton>().Press();
		UnityEngine.Host.RunFor(0.5f);
		Assert.Equal("HelpMenu", Application.loadedLevelName);
		list.GetChild(1).FindChild("Button").GetComponent<UIButton>().Press();
		UnityEngine.Host.RunFor(0.5f);
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Assert.Equal(GarbeRio.GameEngine.TutorialManager.TutorialProgress.RULES_2, GarbeRio.GameEngine.TutorialManager.Instance.CurrentTutorial);
	}
}

// The log-in screen and the online menus against the game server stand-in (jobs 2, 16, 20).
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
}
