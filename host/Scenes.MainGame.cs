// The MainGame scene: the board, the hands, the bars and the menus of a match (see Scenes.cs for the line format).
using System;
using System.Reflection;
using UnityEngine;
using GarbeRio.GameEngine;

namespace Extraordinaries.Host
{
	public static partial class Scenes
	{
		// A property, so that it is there whatever the order in which the partial class's fields start.
		static string[] mainGame { get { return new[] {
				"Prefab Main Camera", "IpadBorders", "Board", "TutorialClickDisabler", "TutorialDelayHelper: TutorialDelayHelper",
				"GameOverScreen: IfGameOverScreen", "MainGameUIController#MainGameUIController: MainGameUIController(grid=GridTest;creatureInspector=CreatureInspector;" +
					"endturnButton=EndTurnButton;playerBar=PlayerBar;opponentBar=OpponentBar;tutorialClickDisabler=TutorialClickDisabler;gameOverScreen=GameOverScreen;" +
					"timeOutview=MenuHandler/TimeOutView;graveyardButton=PlayerBar/GraveyardButton;opponentGraveyardButton=OpponentBar/GraveyardButton)",
				"GridTest: GridTest(uiController=MainGameUIController;matchIntroView=MenuHandler/MatchIntroView;gameOverScreen=GameOverScreen;nodeParent=Board;hand=HandTouchManager)",
				"HandTouchManager: BoxCollider, HandTouchManager", "OpponentsCards: BoxCollider, OpponentsCards",
				"DiscardTouchManager/Discard Background: PackedSprite", "DiscardTouchManager/labelDiscard: SpriteText", "DiscardTouchManager/ScrollLeft: UIButton",
				"DiscardTouchManager/ScrollRight: UIButton", "DiscardTouchManager/mover",
				"DiscardTouchManager: BoxCollider, DiscardTouchManager(buttonScrollLeft=DiscardTouchManager/ScrollLeft;buttonScrollRight=DiscardTouchManager/ScrollRight)",
				"MessageBar#MainGameNotifier: PackedSprite, MessageBar", "MessageBar/text: SpriteText", "MessageBar/text2: SpriteText",
				"BarMessage#MainGameBarNotifier: PackedSprite, MessageBar", "BarMessage/text: SpriteText", "BarMessage/text2: SpriteText",
				"CreatureInspector/Card Picture", "CreatureInspector/AbilityText: SpriteText",
				"CreatureInspector: CreatureInspector(cardPicture=CreatureInspector/Card Picture;abilityText=CreatureInspector/AbilityText)",
				"ZoomedCardView: ZoomedCardView", "ZoomedCardView/Card Picture: SimpleSprite", "ZoomedCardView/Background darkener: SimpleSprite, UIButton > ZoomedCardView.Dismiss",
				"PlayerBar/HeroButton: UIButton, IfHeroButton > MainGameUIController.LocalHeroClick", "PlayerBar/HeroButton/Hero targeting: PackedSprite, MeshRenderer, IfTargeting",
				"PlayerBar/HeroButton/Hero name: SpriteText", "PlayerBar/AbilityButton: UIButton, IfAbilityButton > MainGameUIController.LocalAbilityClick",
				"PlayerBar/AbilityButton/Ability targeting: PackedSprite, MeshRenderer, IfTargeting", "PlayerBar/AbilityButton/Ability-Button Text: SpriteText",
				"PlayerBar/Faction: PackedSprite, BarFactionSymbol", "PlayerBar/GraveyardButton: UIButton",
				"PlayerBar/Resources: SpriteText, NumberDisplay, IfStatCounter(playerType=LOCAL)", "PlayerBar/Resources/CountChangeFlash: PackedSprite",
				"PlayerBar/Domination: SpriteText, NumberDisplay, IfStatCounter(playerType=LOCAL;statType=DOMINATION)", "PlayerBar/Domination/CountChangeFlash: PackedSprite",
				"OpponentBar/HeroButton: UIButton, IfHeroButton(localOrOpponent=OPPONENT) > MainGameUIController.OpponentHeroClick",
				"OpponentBar/HeroButton/Hero targeting: PackedSprite, MeshRenderer, IfTargeting", "OpponentBar/HeroButton/Hero name: SpriteText",
				"OpponentBar/Faction: PackedSprite, BarFactionSymbol(localOrRemotePlayer=REMOTE)", "OpponentBar/GraveyardButton: UIButton",
				"OpponentBar/Resources: SpriteText, NumberDisplay, IfStatCounter(playerType=REMOTE)", "OpponentBar/Resources/CountChangeFlash: PackedSprite",
				"OpponentBar/Domination: SpriteText, NumberDisplay, IfStatCounter(playerType=REMOTE;statType=DOMINATION)", "OpponentBar/Domination/CountChangeFlash: PackedSprite",
				"Background: UIButton, MainGameBackgroundClick > Background.click", "EndTurnButton: UIButton > MainGameUIController.EndTurn",
				"Menu button: UIButton > MainGameUIController.ToggleMenu",
				"MenuHandler/MatchIntroView: UIButton, MatchIntroView", "MenuHandler/MatchIntroView/LocalHero", "MenuHandler/MatchIntroView/OpponentHero",
				"MenuHandler/TimeOutView: UIButton, TimeOutView > MenuHandler.TimeOutPrevented", "MenuHandler/TimeOutView/TimeLeft: SpriteText(text=5)", "MenuHandler/Menu Header",
				"MenuHandler/Menu Header/LabelTitle: SpriteText", "MenuHandler/Menu Header/LabelSubTitle: SpriteText",
				"MenuHandler/menuBackButton: UIButton > MainGameUIController.DismissMenu", "MenuHandler/menuForfeitButton: UIButton > MenuHandler.Forfeit",
				"MenuHandler/FadeElement", "MenuHandler/BigBackground: MenuBackgroundAnimation", "MenuHandler/SmallBackground: MenuBackgroundAnimation",
				"MenuHandler: MenuHandler(bigBackgroundAnimationGO=MenuHandler/BigBackground;smallBackgroundAnimationGO=MenuHandler/SmallBackground)"
		}; } }

		// The Inspector's links to prefabs (Resources): "<object path>.<field> = <Resources path>".
		static readonly string[] mainGamePrefabs = {
			"GridTest.nodePrefab = MainGame/Node", "MenuHandler.resultScreenPrefab = MainGame/ResultScreen",
			"MenuHandler/MatchIntroView.matchIntroPlayerInfoPrefab = MainGame/MatchIntroPlayerInfo",
			"PlayerBar/Faction.turnIndicatorPrefab = MainGame/TurnIndicator", "PlayerBar/Faction.secondaryFactionPrefab = MainGame/SecondaryFaction",
			"OpponentBar/Faction.turnIndicatorPrefab = MainGame/TurnIndicator", "OpponentBar/Faction.secondaryFactionPrefab = MainGame/SecondaryFaction"
		};

		// Called by Build after each scene's lines.
		static void AfterBuild(STATES scene)
		{
			// The main menu's only prefab link. The MainMenuMenu script that declares
			// gamesloadDialogPrefab gets the GamesloadCodeDialog prefab. It is set before the
			// MainGame check, so the MainMenu build returns just after it.
			if (scene == STATES.MainMenu)
				SetField(Find("MainMenuMenu").gameObject, "gamesloadDialogPrefab", "Support/GamesloadCodeDialog");
			// Only MainGame goes on to its scene links and the prefabs' own wiring; every other
			// scene stops here.
			if (scene != STATES.MainGame)
				return;
			// These fields are set on the live scene objects, so this loop runs on every MainGame
			// build, unlike the guarded prefab block below.
			foreach (string line in mainGamePrefabs)
			{
				// For example, "GridTest.nodePrefab = MainGame/Node" splits into
				// "GridTest.nodePrefab " and " MainGame/Node". Both are trimmed before use.
				string[] parts = line.Split('=');
				string target = parts[0].Trim();
				// The last dot separates the field, so the object path keeps its slashes. In
				// "PlayerBar/Faction.turnIndicatorPrefab" the dot is at index 17, which gives
				// object "PlayerBar/Faction" and field "turnIndicatorPrefab".
				int dot = target.LastIndexOf('.');
				SetField(Find(target.Substring(0, dot)).gameObject, target.Substring(dot + 1), parts[1].Trim());
			}
			// The prefabs' own references and buttons, as their Inspector had them (the loaded prefab is kept, so once is enough).
			GameObject node = Prefab("MainGame/Node");
			// NodeName serves as the marker that this block has run. A later MainGame build gets
			// back the same Node prefab, finds NodeName on it and skips the block. Without the
			// check, each build would add one more NodeName and redo every link.
			if (node.GetComponent<NodeName>() == null)
			{
				// A click on a board node calls Click on that node's IfNode. This holds in every
				// copy the grid instantiates from the prefab.
				Wire(node.GetComponent<UIButton>(), node.GetComponent<IfNode>(), "Click");
				// Added to the prefab rather than to a scene object, so each node made from it
				// renames itself in its Start.
				node.AddComponent<NodeName>();
				GameObject result = Prefab("MainGame/ResultScreen");
				// Like every SetField call, this sets the field on whichever of the result
				// screen's scripts declares it first.
				SetField(result, "resultScreenLocalHeroInfoPrefab", "MainGame/ResultScreenLocalHeroInfo");
				SetField(result, "resultScreenOpponentHeroInfoPrefab", "MainGame/ResultScreenOpponentHeroInfo");
				// The result screen's back-to-menu button calls Dismiss on its ResultScreen
				// script.
				Wire(result.transform.FindChild("ResultMenu/BackToMenuButton").GetComponent<UIButton>(), result.GetComponent<ResultScreen>(), "Dismiss");
				// Every GameObject under Resources/TableCards gets the NumberDisplay prefab.
				// SetField throws if any of them has no script with a NumberDisplayPrefab field,
				// so each table card must carry one.
				foreach (GameObject mini in Resources.LoadAll("TableCards", typeof(GameObject)))
					SetField(mini, "NumberDisplayPrefab", "CardStuff/NumberDisplay");
				// the hero info texts: their font material (FontLoader reads its name), set by the code rather than from a translation key
				foreach (string info in new[] { "ResultScreenLocalHeroInfo", "ResultScreenOpponentHeroInfo" })
					foreach (FontLoader text in Prefab("MainGame/" + info).GetComponentsInChildren<FontLoader>())
					{
						// Reading material gives this renderer its own instance of the material.
						// Making that instance the shared material lets the rename below change
						// only this text's material, not one that other renderers share.
						text.renderer.sharedMaterial = text.renderer.material;
						text.renderer.sharedMaterial.name = "MenuFont";
						text.AutoLoadTranslations = false;
					}
			}
		}

		// A prefab as the game loads it (Resources keeps one object per path and type).
		static GameObject Prefab(string path)
		{
			// The cast passes null through when nothing is at the path, so a wrong path only fails
			// where the result is first used.
			return (GameObject)Resources.Load(path, typeof(GameObject));
		}

		/// <summary>
		/// The button invokes the method by its name on the given script. A misspelled name is not
		/// caught here. A null script leaves the button without one.
		/// </summary>
		static void Wire(UIButton button, MonoBehaviour script, string method)
		{
			button.scriptWithMethodToInvoke = script;
			button.methodToInvoke = method;
		}

		// Sets the field on the script of g that has it to the prefab at the Resources path.
		static void SetField(GameObject g, string field, string path)
		{
			// Scripts are tried in GetComponents order, and the first one with the field wins. A
			// field of the same name on a later script stays unset.
			foreach (MonoBehaviour script in g.GetComponents<MonoBehaviour>())
			{
				// Looks up instance fields, public or not, so private fields are found too.
				// GetField on the runtime type does not see private fields declared in a base
				// class.
				FieldInfo f = script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null)
				{
					// The value is the GameObject that Prefab returns, so the field's type must
					// accept a GameObject; otherwise reflection throws ArgumentException.
					f.SetValue(script, Prefab(path));
					return;
				}
			}
			// A field name that no script on g declares stops the build here, and the message
			// names both the field and the object.
			throw new ArgumentException("no field " + field + " on " + g.name);
		}
	}

	// Names each board node after its place on the grid ("Node <column>,<row>"), so that a user's `tap Board/Node 2,3` finds it.
	public class NodeName : MonoBehaviour
	{
		/// <summary>
		/// Runs once on each node instance, using whatever Node its IfNode holds at that moment.
		/// </summary>
		void Start()
		{
			Node node = GetComponent<IfNode>().node;
			// Tries each position of a 5 by 5 grid, 25 GetNode calls in all. A node found at
			// column 2, row 3 is named "Node 2,3". If the node is null or sits at none of these
			// positions, its name stays as it was.
			for (int column = 0; column < 5; column++)
				for (int row = 0; row < 5; row++)
					if (node != null && node.Grid.GetNode(column, row) == node)
						name = "Node " + column + "," + row;
		}
	}
}
