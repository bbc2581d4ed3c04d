// The scenes of the game as the player builds them: no scene files exist, so each scene is a list of the objects that
// its scripts look up by name, tag or type, one line each: "<path>[#<tag>]: <Script>, <Script>[ > <object path>.<method>]".
// The part after ">" wires an EZ GUI control as the Inspector did: its methodToInvoke on a script of that object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Extraordinaries.Host
{
	public static partial class Scenes
	{
		// Every scene holds a StateMachineUnityHook first (its Awake hands the scene to the state machine), a camera and the menu buttons' controller.
		static readonly string[] common = { "StateMachineUnityHook: StateMachineUnityHook", "Main Camera#MainCamera: Camera, iPadCameraAdjust",
			"GlobalUIController#GlobalUIController: GlobalUIController" };

		static readonly Dictionary<STATES, string[]> scenes = new Dictionary<STATES, string[]>
		{
			{ STATES.Splash, new[] { "Splash: ScriptSplash" } },
			{ STATES.LoginScreen, new[] {
				"LoginMenu: LoginMenu, LoginHandler", "LoginMenu/TextFieldAccountName: UITextField", "LoginMenu/TextFieldPassword: UITextField",
				"LoginMenu/ToggleRememberMe: UIStateToggleBtn", "LoginMenu/LoginRegisterButton: UIButton > LoginMenu.LoginPressed",
				"LoginMenu/FacebookLoginButton: UIButton", "LoginMenu/PlayOfflineGameButton: UIButton" } },
			{ STATES.MainMenu, new[] {
				"MainMenuMenu: MainMenuManager, UIPanelManager", "MainMenuMenu/Main: UIPanel", "MainMenuMenu/Main/ExitGameButton: UIButton",
				"MainMenuMenu/Main/RegisterButton: UIButton", "MainMenuMenu/Play: UIPanel, PlayMenu", "NewsManager: NewsManager", "NewsManager/News: NewsView" } },
			{ STATES.PlayMenu, new[] { "PlayMenu: PlayMenu" } },
			{ STATES.OptionsScreen, new[] { "Options: LanguageButton_Options" } },
			{ STATES.HelpMenu, new[] { "HelpMenu: HelpScrollList", "HelpMenu/LabelTitle: SpriteText", "TutorialCombatPage: TutorialCombatPage" } },
			{ STATES.SinglePlayerLobby, new[] { "SinglePlayerManager: SinglePlayerManager", "SinglePlayerManager/Heroes/SP-Hero-Card-2", "SinglePlayerManager/Heroes/SP-Hero-Card-13",
				"SinglePlayerManager/Heroes/SP-Hero-Card-47", "SinglePlayerManager/Heroes/SP-Hero-Card-50", "SinglePlayerManager/Heroes/SP-Hero-Card-62", "SinglePlayerManager/Heroes/SP-Hero-Card-65",
				"SinglePlayerManager/Heroes/SP-Hero-Card-79", "SinglePlayerManager/Heroes/SP-Hero-Card-141", "SinglePlayerManager/Heroes/SP-Hero-Card-142",
				"SinglePlayerManager/Heroes/SP-Hero-Card-151", "SinglePlayerManager/Heroes/SP-Hero-Card-152" } },
			{ STATES.Leaderboard, new[] { "Leaderboard: LeaderboardScrollList", "LabelSubTitle: SpriteText" } },
			{ STATES.AccountManagement, new[] {
				"AccountMenu: AccountMenu", "TextFieldEmail: UITextField", "TextFieldUserName: UITextField", "ButtonSaveUserName: UIButton > AccountMenu.SaveUserName",
				"OptionsFacebookButton: UIButton" } },
			{ STATES.ShopScreen, new[] { "Shop: Shop", "ShopScrollList: ShopScrollList", "ShopBackButton: UIButton" } },
			{ STATES.DeckManagement, new[] {
				"DeckEditor: DeckEditor", "DeckEditor/MenuExit", "DeckEditor/MenuTrash", "DeckEditor/DarkBackgroundButton: UIButton", "DeckEditor/PopupBg",
				"DeckEditor/DeckEditorBackButton: UIButton", "DeckEditor/DeckEditorTrashButton: UIButton", "DeckEdit: EditorDeckEdit", "CardPoolEdit: EditorCardPoolEdit",
				"ZoomedCardView: ZoomedCardView", "NewDeckCreator#NewDeckCreator: NewDeckCreator", "PositionHelper1", "PositionHelper2", "PositionHelper3",
				"DeckScrollList#DeckScrollList: DeckScrollList, UIScrollList", "Menu Header#MenuHeader: MenuHeader", "Menu Header/LabelTitle#LabelTitle: SpriteText",
				"Menu Header/LabelSubTitle#LabelSubtitle: SpriteText", "MenuBackground#MenuBackground", "MenuBackgroundAnimation#MenuBackgroundAnimation", "IpadBorders#IpadBorders" } },
			{ STATES.DeckSelection, new[] {
				"DeckScrollList#DeckScrollList: DeckScrollList, UIScrollList", "Menu Header: MenuHeader", "Menu Header/LabelTitle: SpriteText", "Menu Header/LabelSubTitle: SpriteText" } },
			{ STATES.MainGame, mainGame },
			{ STATES.LoadingScreen, new string[0] },
			{ STATES.FriendMatch, new[] { "FriendMatchMenu: FriendMatchMenu" } },
			{ STATES.LinksMenu, new[] {
				"LinksMenu: LinksMenuManager", "LinksMenu/Main/WebsiteButton: UIButton", "LinksMenu/Main/ForumButton: UIButton", "LinksMenu/Main/FacebookButton: UIButton",
				"LinksMenu/Main/GooglePlusButton: UIButton", "LinksMenu/Main/TwitterButton: UIButton", "LinksMenu/Main/GameCircleButton: UIButton" } },
			{ STATES.LanguageMenu, new[] { "LanguageMenu: LanguageMenuHandler" } },
			{ STATES.Tutorial, new[] { "TutorialUIController: TutorialUIController" } },
			{ STATES.RegisterScreen, new[] {
				"RegisterMenu: RegisterMenu", "RegisterMenu/TextFieldAccountName: UITextField", "RegisterMenu/TextFieldEmail: UITextField",
				"RegisterMenu/TextFieldPassword: UITextField", "RegisterMenu/TextFieldPasswordVerify: UITextField", "RegisterMenu/RegisterButton: UIButton",
				"RegisterMenu/FacebookLoginButton: UIButton", "RegisterMenu/CancelButton: UIButton", "RegisterMenu/LabelPassword: SpriteText",
				"RegisterMenu/LabelPasswordVerify: SpriteText" } },
		};

		// Registers the scenes in STATES order and loads scene 0, as the player does at launch.
		public static void Start()
		{
			string[] names = new string[scenes.Count];
			foreach (STATES s in scenes.Keys)
				names[(int)s] = s.ToString();
			UnityEngine.Host.RegisterScenes(names, Build);
			Application.LoadLevel(0);
		}

		static void Build(int index)
		{
			List<KeyValuePair<Component, string>> wires = new List<KeyValuePair<Component, string>>();
			foreach (string line in common)
				Add(line, wires);
			foreach (string line in scenes[(STATES)index])
				Add(line, wires);
			foreach (KeyValuePair<Component, string> wire in wires)
			{
				int dot = wire.Value.LastIndexOf('.');
				Transform target = Find(wire.Value.Substring(0, dot));
				AutoSpriteControlBase control = (AutoSpriteControlBase)wire.Key;
				control.methodToInvoke = wire.Value.Substring(dot + 1);
				foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
					if (script.GetType().GetMethod(control.methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
						control.scriptWithMethodToInvoke = script;
			}
			AfterBuild((STATES)index);
		}

		static void Add(string line, List<KeyValuePair<Component, string>> wires)
		{
			string[] parts = line.Split(':');
			string[] wire = (parts.Length > 1 ? parts[1] : "").Split('>');
			string[] name = parts[0].Trim().Split('#');
			Transform t = Make(name[0]);
			if (name.Length > 1)
				t.gameObject.tag = name[1];
			foreach (string script in wire[0].Split(','))
				if (script.Trim().Length > 0)
				{
					Component c = t.gameObject.AddComponent(Type.GetType(script.Trim() + ", Extraordinaries") ?? Type.GetType("UnityEngine." + script.Trim() + ", UnityEngine", true));
					if (c is AutoSpriteControlBase && wire.Length > 1)
						wires.Add(new KeyValuePair<Component, string>(c, wire[1].Trim()));
				}
		}

		static Transform Make(string path)
		{
			Transform t = Find(path);
			if (t != null)
				return t;
			int slash = path.LastIndexOf('/');
			t = new GameObject(path.Substring(slash + 1)).transform;
			if (slash > 0)
				t.parent = Make(path.Substring(0, slash));
			return t;
		}

		// An object by its path from the scene's root: "Root/Child/Child".
		public static Transform Find(string path)
		{
			int slash = path.IndexOf('/');
			GameObject root = GameObject.Find(slash < 0 ? path : path.Substring(0, slash));
			return root == null || slash < 0 ? (root == null ? null : root.transform) : root.transform.FindChild(path.Substring(slash + 1));
		}

		public static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}
	}
}
