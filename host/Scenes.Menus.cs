// The menu scenes (see Scenes.cs for the line format).
using System.Collections.Generic;

namespace Extraordinaries.Host
{
	public static partial class Scenes
	{
		static Dictionary<STATES, string[]> menus
		{
			get
			{
				return new Dictionary<STATES, string[]>
				{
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
				"DeckScrollList#DeckScrollList: DeckScrollList", "DeckScrollList/scrollList: UIScrollList", "Menu Header: MenuHeader", "Menu Header/LabelTitle: SpriteText", "Menu Header/LabelSubTitle: SpriteText",
				"Templates/SymbolPrefab: PackedSprite", "Templates/listItemPrefabNormal: DeckListItem", "Templates/listItemPrefabNormal/DeckButton: UIButton",
				"Templates/listItemPrefabNormal/SymbolPosition", "Templates/listItemPrefabNormal/DeckNameSpriteText: SpriteText",
				"Templates/listItemPrefabNormal/DeckCardsSpriteText: SpriteText", "Templates/listItemPrefabNormal/DeckMatchesSpriteText: SpriteText",
				"Templates/listItemPrefabLight: DeckListItem", "Templates/listItemPrefabLight/DeckButton: UIButton", "Templates/listItemPrefabLight/SymbolPosition",
				"Templates/listItemPrefabLight/DeckNameSpriteText: SpriteText", "Templates/listItemPrefabLight/DeckCardsSpriteText: SpriteText",
				"Templates/listItemPrefabLight/DeckMatchesSpriteText: SpriteText" } },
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
			}
		}
	}
}
