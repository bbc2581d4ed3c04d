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
				"Prefab Main Camera#MainCamera: Camera, iPadCameraAdjust", "Prefab Main Camera", "IpadBorders",
				"MainGameUIController#MainGameUIController: MainGameUIController", "GridTest: GridTest", "Board", "TutorialDelayHelper: TutorialDelayHelper",
				"HandTouchManager: BoxCollider, HandTouchManager", "OpponentsCards: BoxCollider, OpponentsCards",
				"DiscardTouchManager: BoxCollider, DiscardTouchManager", "DiscardTouchManager/Discard Background: PackedSprite", "DiscardTouchManager/labelDiscard: SpriteText",
				"DiscardTouchManager/ScrollLeft: UIButton", "DiscardTouchManager/ScrollRight: UIButton", "DiscardTouchManager/mover",
				"MessageBar#MainGameNotifier: PackedSprite, MessageBar", "MessageBar/text: SpriteText", "MessageBar/text2: SpriteText",
				"BarMessage#MainGameBarNotifier: PackedSprite, MessageBar", "BarMessage/text: SpriteText", "BarMessage/text2: SpriteText",
				"CreatureInspector: CreatureInspector", "CreatureInspector/Card Picture", "CreatureInspector/AbilityText: SpriteText",
				"ZoomedCardView: ZoomedCardView", "ZoomedCardView/Card Picture: SimpleSprite", "ZoomedCardView/Background darkener: SimpleSprite",
				"GameOverScreen: IfGameOverScreen",
				"PlayerBar", "PlayerBar/HeroButton: UIButton, IfHeroButton > MainGameUIController.LocalHeroClick", "PlayerBar/HeroButton/Hero targeting: PackedSprite, MeshRenderer, IfTargeting",
				"PlayerBar/HeroButton/Hero name: SpriteText", "PlayerBar/AbilityButton: UIButton, IfAbilityButton > MainGameUIController.LocalAbilityClick",
				"PlayerBar/AbilityButton/Ability targeting: PackedSprite, MeshRenderer, IfTargeting", "PlayerBar/AbilityButton/Ability-Button Text: SpriteText",
				"PlayerBar/Faction: PackedSprite, BarFactionSymbol", "PlayerBar/GraveyardButton: UIButton",
				"PlayerBar/Resources: SpriteText, NumberDisplay, IfStatCounter", "PlayerBar/Resources/CountChangeFlash: PackedSprite",
				"PlayerBar/Domination: SpriteText, NumberDisplay, IfStatCounter", "PlayerBar/Domination/CountChangeFlash: PackedSprite",
				"OpponentBar", "OpponentBar/HeroButton: UIButton, IfHeroButton > MainGameUIController.OpponentHeroClick", "OpponentBar/HeroButton/Hero targeting: PackedSprite, MeshRenderer, IfTargeting",
				"OpponentBar/HeroButton/Hero name: SpriteText", "OpponentBar/Faction: PackedSprite, BarFactionSymbol", "OpponentBar/GraveyardButton: UIButton",
				"OpponentBar/Resources: SpriteText, NumberDisplay, IfStatCounter", "OpponentBar/Resources/CountChangeFlash: PackedSprite",
				"OpponentBar/Domination: SpriteText, NumberDisplay, IfStatCounter", "OpponentBar/Domination/CountChangeFlash: PackedSprite",
				"EndTurnButton: UIButton > MainGameUIController.EndTurn", "Menu button: UIButton > MainGameUIController.ToggleMenu", "TutorialClickDisabler",
				"MenuHandler: MenuHandler", "MenuHandler/MatchIntroView: UIButton, MatchIntroView", "MenuHandler/MatchIntroView/LocalHero", "MenuHandler/MatchIntroView/OpponentHero",
				"MenuHandler/TimeOutView: TimeOutView", "MenuHandler/TimeOutView/TimeLeft: SpriteText", "MenuHandler/Menu Header",
				"MenuHandler/Menu Header/LabelTitle: SpriteText", "MenuHandler/Menu Header/LabelSubTitle: SpriteText",
				"MenuHandler/menuBackButton: UIButton > MainGameUIController.DismissMenu", "MenuHandler/menuForfeitButton: UIButton > MenuHandler.Forfeit",
				"MenuHandler/FadeElement", "MenuHandler/BigBackground: MenuBackgroundAnimation", "MenuHandler/SmallBackground: MenuBackgroundAnimation"
		}; } }

		// The Inspector's references: "<object path>.<field> = <object path>|@<Resources path>|<enum value>".
		static readonly string[] mainGameFields = {
			"MainGameUIController.grid = GridTest", "MainGameUIController.creatureInspector = CreatureInspector", "MainGameUIController.endturnButton = EndTurnButton",
			"MainGameUIController.playerBar = PlayerBar", "MainGameUIController.opponentBar = OpponentBar", "MainGameUIController.tutorialClickDisabler = TutorialClickDisabler",
			"MainGameUIController.gameOverScreen = GameOverScreen", "MainGameUIController.timeOutview = MenuHandler/TimeOutView",
			"MainGameUIController.graveyardButton = PlayerBar/GraveyardButton", "MainGameUIController.opponentGraveyardButton = OpponentBar/GraveyardButton",
			"GridTest.uiController = MainGameUIController", "GridTest.matchIntroView = MenuHandler/MatchIntroView", "GridTest.gameOverScreen = GameOverScreen",
			"GridTest.nodePrefab = @MainGame/Node", "GridTest.nodeParent = Board", "GridTest.hand = HandTouchManager",
			"DiscardTouchManager.mover = DiscardTouchManager/mover", "DiscardTouchManager.buttonScrollLeft = DiscardTouchManager/ScrollLeft",
			"DiscardTouchManager.buttonScrollRight = DiscardTouchManager/ScrollRight", "DiscardTouchManager.labelDiscard = DiscardTouchManager/labelDiscard",
			"CreatureInspector.cardPicture = CreatureInspector/Card Picture", "CreatureInspector.abilityText = CreatureInspector/AbilityText",
			"MenuHandler.bigBackgroundAnimationGO = MenuHandler/BigBackground", "MenuHandler.smallBackgroundAnimationGO = MenuHandler/SmallBackground",
			"MenuHandler.resultScreenPrefab = @MainGame/ResultScreen", "MenuHandler/MatchIntroView.matchIntroPlayerInfoPrefab = @MainGame/MatchIntroPlayerInfo",
			"PlayerBar/Faction.turnIndicatorPrefab = @MainGame/TurnIndicator", "PlayerBar/Faction.secondaryFactionPrefab = @MainGame/SecondaryFaction",
			"OpponentBar/Faction.turnIndicatorPrefab = @MainGame/TurnIndicator", "OpponentBar/Faction.secondaryFactionPrefab = @MainGame/SecondaryFaction",
			"OpponentBar/HeroButton.localOrOpponent = OPPONENT", "OpponentBar/Faction.localOrRemotePlayer = REMOTE",
			"PlayerBar/Resources.playerType = LOCAL", "PlayerBar/Domination.playerType = LOCAL", "PlayerBar/Domination.statType = DOMINATION",
			"OpponentBar/Resources.playerType = REMOTE", "OpponentBar/Domination.playerType = REMOTE", "OpponentBar/Domination.statType = DOMINATION"
		};

		// Called by Build after each scene's lines.
		static void AfterBuild(STATES scene)
		{
			if (scene != STATES.MainGame)
				return;
			foreach (string line in mainGameFields)
			{
				string[] parts = line.Split('=');
				string target = parts[0].Trim();
				int dot = target.LastIndexOf('.');
				SetField(Find(target.Substring(0, dot)).gameObject, target.Substring(dot + 1), parts[1].Trim());
			}
			// The prefabs' own references and buttons, as their Inspector had them (the loaded prefab is kept, so once is enough).
			GameObject node = Prefab("MainGame/Node");
			if (node.GetComponent<NodeName>() == null)
			{
				Wire(node.GetComponent<UIButton>(), node.GetComponent<IfNode>(), "Click");
				node.AddComponent<NodeName>();
				GameObject result = Prefab("MainGame/ResultScreen");
				SetField(result, "resultScreenLocalHeroInfoPrefab", "@MainGame/ResultScreenLocalHeroInfo");
				SetField(result, "resultScreenOpponentHeroInfoPrefab", "@MainGame/ResultScreenOpponentHeroInfo");
				Wire(result.transform.FindChild("ResultMenu/BackToMenuButton").GetComponent<UIButton>(), result.GetComponent<ResultScreen>(), "Dismiss");
				foreach (string indicator in new[] { "CardStatIndicatorHand", "CardStatIndicatorTable", "cardStatIndicatorSmallMenu" })
					SetField(Prefab("CardStuff/" + indicator), "loyaltyPrefab", "@CardStuff/LoyaltyIndicator");
				// the hero info texts' font material (FontLoader reads its name)
				foreach (string info in new[] { "ResultScreenLocalHeroInfo", "ResultScreenOpponentHeroInfo" })
					foreach (Renderer text in Prefab("MainGame/" + info).GetComponentsInChildren<Renderer>())
						text.sharedMaterial = text.material;
			}
		}

		// A prefab as the game loads it (Resources keeps one object per path and type).
		static GameObject Prefab(string path)
		{
			return (GameObject)Resources.Load(path, typeof(GameObject));
		}

		static void Wire(UIButton button, MonoBehaviour script, string method)
		{
			button.scriptWithMethodToInvoke = script;
			button.methodToInvoke = method;
		}

		// Sets the field on the script of g that has it: an enum value, a Resources prefab (@path) or a scene object (or its component of the field's type).
		static void SetField(GameObject g, string field, string value)
		{
			foreach (MonoBehaviour script in g.GetComponents<MonoBehaviour>())
			{
				FieldInfo f = script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f == null)
					continue;
				object v;
				if (f.FieldType.IsEnum)
					v = Enum.Parse(f.FieldType, value);
				else if (value.StartsWith("@"))
					v = Prefab(value.Substring(1));
				else
				{
					GameObject o = Find(value).gameObject;
					v = f.FieldType == typeof(GameObject) ? (object)o : o.GetComponent(f.FieldType);
				}
				f.SetValue(script, v);
				return;
			}
			throw new ArgumentException("no field " + field + " on " + g.name);
		}
	}

	// Names each board node after its place on the grid ("Node <column>,<row>"), so that a user's `tap Board/Node 2,3` finds it.
	public class NodeName : MonoBehaviour
	{
		void Start()
		{
			Node node = GetComponent<IfNode>().node;
			for (int column = 0; column < 5; column++)
				for (int row = 0; row < 5; row++)
					if (node != null && node.Grid.GetNode(column, row) == node)
						name = "Node " + column + "," + row;
		}
	}
}
