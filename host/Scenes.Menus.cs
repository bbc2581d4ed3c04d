// The menu scenes (see Scenes.cs for the line format). Buttons that change state invoke GlobalUIController's methods;
// "Templates/..." objects and the list items' roots (Row, DeckListItem, ...) stand for the prefabs that the Inspector linked (the code instantiates them).
using System.Collections.Generic;

namespace Extraordinaries.Host
{
	public static partial class Scenes
	{
		// The account and options screen (AccountMenu): the player's name and e-mail, and the toggles kept in the saved data.
		static string[] AccountMenu(params string[] more)
		{
			// These are the 19 lines that OptionsScreen and AccountManagement share: the
			// AccountMenu script, its toggles with their labels, the name and e-mail fields with
			// their Text children, and the save, Facebook and back buttons. A new list is built on
			// each call, so the two scenes never share one array.
			List<string> lines = new List<string> {
				"AccountMenu: AccountMenu", "AccountMenu/ToggleRecordMatches: UIStateToggleBtn", "AccountMenu/Video submenu/ToggleZoom: UIStateToggleBtn > AccountMenu.ToggleZoom",
				"AccountMenu/ToggleTips: UIStateToggleBtn > AccountMenu.ToggleTips", "AccountMenu/ToggleTips/Label: SpriteText",
				"AccountMenu/ToggleBotMatch: UIStateToggleBtn > AccountMenu.ToggleAI", "AccountMenu/ToggleBotMatch/Label: SpriteText",
				"AccountMenu/ToggleMusic: UIStateToggleBtn > AccountMenu.MusicToggleClick", "AccountMenu/ToggleMusic/Label: SpriteText",
				"AccountMenu/ToggleSound: UIStateToggleBtn > AccountMenu.SoundToggleClick", "AccountMenu/ToggleSound/Label: SpriteText",
				"AccountMenu/ToggleAdvancedAI: UIStateToggleBtn > AccountMenu.ToggleAdvancedAI",
				"TextFieldUserName: UITextField", "TextFieldUserName/Text: SpriteText", "TextFieldEmail: UITextField", "TextFieldEmail/Text: SpriteText",
				"ButtonSaveUserName: UIButton > AccountMenu.SaveUserName", "OptionsFacebookButton: UIButton > AccountMenu.FacebookButtonPressed",
				"BackButton: UIButton > GlobalUIController.buttonBack" };
			// The extra lines come after the shared ones, in the order given. OptionsScreen passes
			// two (its language button and that button's flag), giving 21 lines. AccountManagement
			// passes none and gets the 19 alone.
			lines.AddRange(more);
			// ToArray copies the list, so the caller's array is independent of it.
			return lines.ToArray();
		}

		// The list items' prefabs of a scroll list: a button with its texts.
		static string[] Item(string path, string script, params string[] texts)
		{
			// Every item starts with two lines, its root and its Button child. For example,
			// Item("Templates/Item", "ShopListItem", "Title", "Subtitle", "RightSide") gives
			// "Templates/Item: ShopListItem, UIListItemContainer" and "Templates/Item/Button:
			// UIButton", then three text lines, five lines in all.
			List<string> lines = new List<string> { path + ": " + script + ", UIListItemContainer", path + "/Button: UIButton" };
			// Each text name becomes a SpriteText child under the item's path, in the order given.
			// Children that are not texts, such as Image, SilverLine or the booster and deck
			// buttons, come from a separate array that the caller joins after the item.
			foreach (string text in texts)
				lines.Add(path + "/" + text + ": SpriteText");
			return lines.ToArray();
		}

		/// <summary>
		/// Concatenates the arrays in argument order into one new array, so a scene can mix literal
		/// lines with Item and HelpPages output. An empty part adds nothing, and a call with no
		/// parts gives an empty array.
		/// </summary>
		static string[] Join(params string[][] parts)
		{
			List<string> lines = new List<string>();
			// AddRange throws ArgumentNullException on a null part, so every argument must be an
			// array, even if empty.
			foreach (string[] part in parts)
				lines.AddRange(part);
			// Lines keep the order of their parts, so each Item's lines stay together, followed by
			// the extra children joined after them.
			return lines.ToArray();
		}

		/// <summary>
		/// Gives one bare object line per how-to-play topic, so HelpMenu has as many pages under
		/// TutorialImages as HelpScrollList.howToPlayTopics has entries. The array is read on each
		/// call, so the page count follows it.
		/// </summary>
		static string[] HelpPages()
		{
			List<string> pages = new List<string>();
			// Pages are numbered from 1: with six topics the loop runs i = 1 to 6 and yields Page1
			// to Page6. With no topics it yields nothing.
			for (int i = 1; i <= HelpScrollList.howToPlayTopics.Length; i++)
				pages.Add("HelpMenu/TutorialImages/Page" + i);
			return pages.ToArray();
		}

		/// <summary>
		/// Holds the lines of every menu scene, keyed by its state; MainGame's lines are kept apart
		/// in mainGame. Several scenes repeat the same objects because each scene gets its own
		/// list: the XPBar lines in PlayMenu and SinglePlayerLobby, the ZoomedCardView lines in
		/// ShopScreen and DeckManagement, and the Menu Header labels. In HelpMenu, when there are
		/// at least five topics, Page5 appears twice: once bare from HelpPages and again on its
		/// TutorialCombatPage line.
		/// </summary>
		static Dictionary<STATES, string[]> menus
		{
			// Each get builds a new dictionary with new arrays and calls AccountMenu, Join, Item
			// and HelpPages again. A caller may change what it gets without affecting the next
			// get, and the help page count is read whenever the getter runs, not just once.
			get
			{
				// The collection initializer adds each entry with Dictionary.Add, so listing a
				// state twice would throw ArgumentException on every get. Here each of the 15
				// states appears once. In Leaderboard, Item expands Row (three texts) into five
				// lines and RowExpanded (five texts) into seven, each followed by its SilverLine.
				// In ShopScreen, the item, booster and deck templates come out at five, seven and
				// five lines before their extra children.
				return new Dictionary<STATES, string[]>
				{
				{ STATES.MainMenu, new[] {
				"MainMenuMenu: MainMenuManager(panelManager=MainMenuMenu), UIPanelManager", "MainMenuMenu/Main: UIPanel",
				"MainMenuMenu/Main/PlayButton: UIButton > GlobalUIController.buttonPlayMenuScreen",
				"MainMenuMenu/Main/OptionsButton: UIButton > GlobalUIController.buttonOptions",
				"MainMenuMenu/Main/DeckManagerButton: UIButton > GlobalUIController.buttonDeckManager",
				"MainMenuMenu/Main/ShopButton: UIButton > GlobalUIController.buttonShopScreen",
				"MainMenuMenu/Main/NewsButton: UIButton, NewMessagesIndicator(_newMessagesIndicator=MainMenuMenu/Main/NewsButton/New;_newMessagesAmount=MainMenuMenu/Main/NewsButton/New/Amount) > NewsManager/News.Show",
				"MainMenuMenu/Main/NewsButton/New/Amount: SpriteText",
				"MainMenuMenu/Main/AccountButton: UIButton > GlobalUIController.buttonAccountManager",
				"MainMenuMenu/Main/LinksButton: UIButton > GlobalUIController.buttonLinksMenu",
				"MainMenuMenu/Main/LanguageButton: UIButton > GlobalUIController.buttonLanguageMenu",
				"MainMenuMenu/Main/LoginButton: UIButton > GlobalUIController.buttonBack", "MainMenuMenu/Main/LoginButton/Label: SpriteText",
				"MainMenuMenu/Main/RegisterButton: UIButton > GlobalUIController.buttonBack", "MainMenuMenu/Main/ExitGameButton: UIButton",
				"MainMenuMenu/Play: UIPanel",
				"NewsManager: NewsManager", "NewsManager/News: NewsView", "NewsManager/News/NewsText: SpriteText",
				"NewsManager/News/BackButton: UIButton > GlobalUIController.buttonBack" } },
				{ STATES.PlayMenu, new[] {
				"PlayMenu: PlayMenu(_onlineMatch=PlayMenu/OnlineMatchButton;_friendMatch=PlayMenu/FriendMatchButton;_singlePlayer=PlayMenu/SinglePlayerButton;" +
					"_howToPlay=PlayMenu/HowToPlayButton;_replays=PlayMenu/ReplaysButton;_leaderboards=PlayMenu/LeaderboardsButton;" +
					"_onlineMatchSubtitleLeft=PlayMenu/OnlineMatchButton/SubtitleLeft;_onlineMatchSubtitleRight=PlayMenu/OnlineMatchButton/SubtitleRight)",
				"PlayMenu/OnlineMatchButton: UIButton > GlobalUIController.buttonQuickChallenge", "PlayMenu/OnlineMatchButton/SubtitleLeft: SpriteText",
				"PlayMenu/OnlineMatchButton/SubtitleRight: SpriteText", "PlayMenu/FriendMatchButton: UIButton > GlobalUIController.buttonFriendMatch",
				"PlayMenu/SinglePlayerButton: UIButton > GlobalUIController.buttonOfflineGame", "PlayMenu/HowToPlayButton: UIButton > GlobalUIController.buttonHelpMenu",
				"PlayMenu/ReplaysButton: UIButton", "PlayMenu/LeaderboardsButton: UIButton > GlobalUIController.buttonLeaderboards",
				"PlayMenu/TutorialButton: UIButton > GlobalUIController.buttonTutorialScreen", "PlayMenu/BackButton: UIButton > GlobalUIController.buttonBack",
				"XPBar#XPBarParent: XPBarUpdateHelper", "XPBar/Bar: UIProgressBar", "XPBar/CurrentXPText: SpriteText", "XPBar/XPBarPlayerLevel: SpriteText" } },
				{ STATES.OptionsScreen, AccountMenu("AccountMenu/LanguageButton: UIButton, LanguageButton_Options(_flag=AccountMenu/LanguageButton/Flag) > GlobalUIController.buttonLanguageMenu",
					"AccountMenu/LanguageButton/Flag: SimpleSprite, MeshRenderer") },
				{ STATES.AccountManagement, AccountMenu() },
				{ STATES.HelpMenu, Join(new[] {
				"HelpMenu: HelpScrollList(listItemPrefabNormal=Templates/HelpItem;listItemPrefabLight=Templates/HelpItem;popupItems=HelpMenu/PopupItems;" +
					"prevButton=HelpMenu/PopupItems/PrevButton;nextButton=HelpMenu/PopupItems/NextButton;pageNumber=HelpMenu/PopupItems/PageNumber;" +
					"scrollList=HelpMenu/ScrollList;tutorialImages=HelpMenu/TutorialImages)",
				"HelpMenu/ScrollList: UIScrollList",
				// the list's own item, "How to play": its pages in a popup (InitList adds the tutorials after it)
				"HelpMenu/ScrollList/Mover/HowToPlay: HelpListItem(TutorialButton=HelpMenu/ScrollList/Mover/HowToPlay/Button;" +
					"TutorialTitleSpriteText=HelpMenu/ScrollList/Mover/HowToPlay/LabelTitle;TutorialSubTitleSpriteText=HelpMenu/ScrollList/Mover/HowToPlay/LabelSubTitle), UIListItemContainer",
				"HelpMenu/ScrollList/Mover/HowToPlay/Button: UIButton > HelpMenu.ListButtonPressed", "HelpMenu/ScrollList/Mover/HowToPlay/LabelSubTitle: SpriteText",
				"HelpMenu/ScrollList/Mover/HowToPlay/LabelTitle: SpriteText, MeshRenderer, SceneMaterial, FontLoader(TranslationKey=1600)",
				"HelpMenu/PopupItems/PrevButton: UIButton > HelpMenu.prevTutorialPressed",
				"HelpMenu/PopupItems/NextButton: UIButton > HelpMenu.nextTutorialPressed", "HelpMenu/PopupItems/PageNumber: SpriteText",
				"HelpMenu/BackButton: UIButton > GlobalUIController.buttonBack",
				"Templates/HelpItem: HelpListItem(CompletedIcon=Templates/HelpItem/CompletedIcon;TutorialButton=Templates/HelpItem/Button;" +
					"TutorialTitleSpriteText=Templates/HelpItem/LabelTitle;TutorialSubTitleSpriteText=Templates/HelpItem/LabelSubTitle)",
				"Templates/HelpItem/Button: UIButton", "Templates/HelpItem/LabelTitle: SpriteText", "Templates/HelpItem/LabelSubTitle: SpriteText",
				"Templates/HelpItem/CompletedIcon: PackedSprite" }, HelpPages(), new[] {
				// the combat page of "how to play" (its fifth, "Fighting"): a toughness, a fast attack and a slow attack unit
				"HelpMenu/TutorialImages/Page5: TutorialCombatPage(toughnessCardId=19;fastAttackCardId=15;slowAttackCardId=31;parentToughnessCard=HelpMenu/TutorialImages/Page5/Toughness;" +
					"parentFastAttackCard=HelpMenu/TutorialImages/Page5/FastAttack;parentSlowAttackCard=HelpMenu/TutorialImages/Page5/SlowAttack)",
				"HelpMenu/TutorialImages/Page5/Toughness", "HelpMenu/TutorialImages/Page5/FastAttack", "HelpMenu/TutorialImages/Page5/SlowAttack" }) },
				{ STATES.SinglePlayerLobby, new[] { "SinglePlayerManager: SinglePlayerManager", "SinglePlayerManager/Heroes/SP-Hero-Card-2", "SinglePlayerManager/Heroes/SP-Hero-Card-13",
				"SinglePlayerManager/Heroes/SP-Hero-Card-47", "SinglePlayerManager/Heroes/SP-Hero-Card-50", "SinglePlayerManager/Heroes/SP-Hero-Card-62", "SinglePlayerManager/Heroes/SP-Hero-Card-65",
				"SinglePlayerManager/Heroes/SP-Hero-Card-79", "SinglePlayerManager/Heroes/SP-Hero-Card-141", "SinglePlayerManager/Heroes/SP-Hero-Card-142",
				"SinglePlayerManager/Heroes/SP-Hero-Card-151", "SinglePlayerManager/Heroes/SP-Hero-Card-152", "SinglePlayerManager/BackButton: UIButton > GlobalUIController.buttonBack",
				"XPBar#XPBarParent: XPBarUpdateHelper", "XPBar/Bar: UIProgressBar", "XPBar/CurrentXPText: SpriteText", "XPBar/XPBarPlayerLevel: SpriteText" } },
				{ STATES.Leaderboard, Join(new[] {
				"Leaderboard: LeaderboardScrollList(listItemPrefabNormalCollapsed=Row;listItemPrefabLightCollapsed=Row;" +
					"listItemPrefabNormalExpanded=RowExpanded;listItemPrefabLightExpanded=RowExpanded;scrollList=Leaderboard/ScrollList)",
				"Leaderboard/ScrollList: UIScrollList", "Leaderboard/BackButton: UIButton > GlobalUIController.buttonBack",
				"Menu Header/LabelTitle: SpriteText", "Menu Header/LabelSubTitle: SpriteText" },
				Item("Row", "LeaderboardListItem", "PlayerRankSpriteText", "PlayerNameSpriteText", "PlayerPointsSpriteText"), new[] { "Row/SilverLine" },
				Item("RowExpanded", "LeaderboardListItemExpanded", "PlayerRankSpriteText", "PlayerNameSpriteText", "PlayerPointsSpriteText",
					"PlayerLevelSpriteText", "PlayerMatchesSpriteText"), new[] { "RowExpanded/SilverLine" }) },
				{ STATES.ShopScreen, Join(new[] {
				"Shop: Shop(zoomView=ZoomedCardView;boosterViewGO=BoosterView;menuTitleHeader=Menu Header/LabelTitle;menuSubHeader=Menu Header/LabelSubTitle)",
				"ShopBackButton: UIButton > GlobalUIController.buttonBack",
				"ShopScrollList: UIScrollList, ShopScrollList(shopListItemPrefabNormal=Templates/Item;shopListItemPrefabLight=Templates/Item;" +
					"shopBoosterListItemPrefabNormal=Templates/BoosterItem;shopBoosterListItemPrefabLight=Templates/BoosterItem;" +
					"shopStarterDeckListItemPrefabNormal=Templates/DeckItem;shopStarterDeckListItemPrefabLight=Templates/DeckItem)",
				"BoosterView/BoosterPile", "BoosterView/BottomBlocker", "BoosterView/BoosterPack", "BoosterView/BoosterViewListButton: UIButton > Shop.ShowBoosterListView", "BoosterView: ShopBoosterView",
				"ZoomedCardView/Card Picture", "ZoomedCardView/Background darkener: SimpleSprite, UIButton > ZoomedCardView.Dismiss", "ZoomedCardView: ZoomedCardView",
				"ZoomedCardView/BuyCardButton: UIButton, PackedSprite, ShopBuyButtonState(type=BUY) > Shop.CardShopPurchaseCard",
				"ZoomedCardView/SellCardButton: UIButton, PackedSprite, ShopBuyButtonState(type=SELL) > Shop.CardShopSellCard",
				"ZoomedCardView/ConvertCardButton: UIButton, PackedSprite, ShopBuyButtonState(type=CONVERT) > Shop.CardShopConvertCardToElite",
				"InfluenceCounter/Number: SpriteText, NumberDisplay", "InfluenceCounter/NumberBg", "InfluenceCounter: ShopInfluenceCounter(pollWaitTime=5)",
				"VoucherScreen: ShopVoucherScreen(redeemButton=VoucherScreen/GiftCode/RedeemButton;tfVoucher=VoucherScreen/GiftCode/TextFieldVoucher;" +
					"setReferrerButton=VoucherScreen/Referrer/SetReferrerButton;tfReferrer=VoucherScreen/Referrer/TextFieldReferrer;referrerGameObject=VoucherScreen/Referrer;" +
					"giftCodeGameObject=VoucherScreen/GiftCode;textItems=VoucherScreen/Texts;stMyReferralCode=VoucherScreen/Texts/MyReferralCode)",
				"VoucherScreen/GiftCode/RedeemButton: UIButton > VoucherScreen.RedeemVoucher", "VoucherScreen/GiftCode/TextFieldVoucher: UITextField",
				"VoucherScreen/Referrer/SetReferrerButton: UIButton > VoucherScreen.SetReferrer", "VoucherScreen/Referrer/TextFieldReferrer: UITextField",
				"VoucherScreen/Texts/MyReferralCode: SpriteText", "Menu Header/LabelTitle: SpriteText, MeshRenderer, SceneMaterial(material=MenuFont), FontLoader(AutoLoadTranslations=false)",
				"Menu Header/LabelSubTitle: SpriteText, MeshRenderer, SceneMaterial(material=MenuFont), FontLoader(AutoLoadTranslations=false)" },
				Item("Templates/Item", "ShopListItem", "Title", "Subtitle", "RightSide"), new[] { "Templates/Item/Image: PackedSprite" },
				Item("Templates/BoosterItem", "ShopListItem", "Title", "Subtitle", "RightSide", "DescriptionTitle", "Description"),
				new[] { "Templates/BoosterItem/Image: PackedSprite", "Templates/BoosterItem/ButtonBuyBooster: UIButton" },
				Item("Templates/DeckItem", "ShopListItem", "Title", "Subtitle", "RightSide"),
				new[] { "Templates/DeckItem/Image: PackedSprite", "Templates/DeckItem/ButtonShowDeck: UIButton", "Templates/DeckItem/ButtonBuyDeck: UIButton" }) },
				{ STATES.DeckManagement, new[] {
				"Menu Header#MenuHeader", "Menu Header/LabelTitle#LabelTitle: SpriteText", "Menu Header/LabelSubTitle#LabelSubtitle: SpriteText",
				"MenuBackground#MenuBackground: MenuBackground", "MenuBackgroundAnimation#MenuBackgroundAnimation", "MenuBackgroundAnimation/Rectangles: MenuBackgroundAnimation",
				"IpadBorders#IpadBorders", "Templates/Symbol: PackedSprite", "Templates/DeckEditorCardRing",
				"Templates/DeckEditorCardRing/Count: DeckEditorCardCount(cardCount=Templates/DeckEditorCardRing/Count/Number), MeshRenderer",
				"Templates/DeckEditorCardRing/Count/Number: SpriteText, MeshRenderer",
				"Templates/DeckButton: UIButton, DeckButton(symbolPrefab=Templates/Symbol)", "DeckListItem: DeckListItem(SymbolPrefab=Templates/Symbol)",
				"DeckListItem/DeckButton: UIButton", "DeckListItem/SymbolPosition", "DeckListItem/DeckNameSpriteText: SpriteText",
				"DeckListItem/DeckCardsSpriteText: SpriteText", "DeckListItem/DeckMatchesSpriteText: SpriteText", "PositionHelper1", "PositionHelper2", "PositionHelper3",
				"ZoomedCardView/Card Picture", "ZoomedCardView/Background darkener: SimpleSprite, UIButton > ZoomedCardView.Dismiss", "ZoomedCardView: ZoomedCardView",
				"DeckEdit: EditorDeckEdit, BoxCollider", "DeckEdit/Mover", "DeckEdit/labelDeckCardCount: SpriteText", "CardPoolEdit: EditorCardPoolEdit(cardRingPrefab=Templates/DeckEditorCardRing), BoxCollider", "CardPoolEdit/Mover",
				"DeckScrollList#DeckScrollList: UIScrollList, DeckScrollList(listItemPrefabNormal=DeckListItem;listItemPrefabLight=DeckListItem;scrollList=DeckScrollList)",
				"NewDeckCreator#NewDeckCreator: NewDeckCreator(DeckButtonPrefab=Templates/DeckButton)",
				"DeckEditor/DarkBackgroundButton: UIButton, BgButton", "DeckEditor/PopupBg",
				"DeckEditor/MenuExit/SaveButton: UIButton > DeckEditor.ExitAndSave", "DeckEditor/MenuExit/CancelButton: UIButton > DeckEditor.HideExitMenu",
				"DeckEditor/MenuTrash/DeleteButton: UIButton > DeckEditor.DeleteDeck", "DeckEditor/MenuTrash/CancelButton: UIButton > DeckEditor.HideTrashMenu",
				"DeckEditor/DeckEditorBackButton: UIButton > DeckEditor.ExitMenu", "DeckEditor/DeckEditorTrashButton: UIButton > DeckEditor.TrashMenu",
				// Back from the deck list and the new deck's symbols (the editor's own Back above asks to save a changed deck first)
				"DeckEditor/BackButton: UIButton > GlobalUIController.buttonBack",
				"DeckEditor/NewDeckButton: UIButton > GlobalUIController.buttonDeckManagerCreateNewDeck", "DeckEditor/ShopButton: UIButton > GlobalUIController.buttonShopScreen",
				"DeckEditor/ToggleFaction: UIStateToggleBtn > CardPoolEdit.ChangeToNextFactionFilter", "DeckEditor/ToggleCardType: UIStateToggleBtn > CardPoolEdit.ChangeToNextCardTypeFilter",
				"DeckEditor: DeckEditor", "LoyaltyIconLeft: PackedSprite", "LoyaltyIconRight: PackedSprite" } },
				{ STATES.DeckSelection, new[] {
				"DeckScrollList#DeckScrollList: DeckScrollList", "DeckScrollList/scrollList: UIScrollList", "Menu Header: MenuHeader", "Menu Header/LabelTitle: SpriteText", "Menu Header/LabelSubTitle: SpriteText",
				"Templates/SymbolPrefab: PackedSprite", "listItemPrefabNormal: DeckListItem", "listItemPrefabNormal/DeckButton: UIButton",
				"listItemPrefabNormal/SymbolPosition", "listItemPrefabNormal/DeckNameSpriteText: SpriteText",
				"listItemPrefabNormal/DeckCardsSpriteText: SpriteText", "listItemPrefabNormal/DeckMatchesSpriteText: SpriteText",
				"listItemPrefabLight: DeckListItem", "listItemPrefabLight/DeckButton: UIButton", "listItemPrefabLight/SymbolPosition",
				"listItemPrefabLight/DeckNameSpriteText: SpriteText", "listItemPrefabLight/DeckCardsSpriteText: SpriteText",
				"listItemPrefabLight/DeckMatchesSpriteText: SpriteText",
				"DeckScrollList/FriendCode/friendGameCode: SpriteText", "DeckScrollList/BackButton: UIButton > GlobalUIController.buttonBack" } },
				{ STATES.FriendMatch, new[] {
				"FriendMatchMenu: FriendMatchMenu", "FriendMatchMenu/CodeField: UITextField", "FriendMatchMenu/CreateGameButton: UIButton > FriendMatchMenu.CreateGame",
				"FriendMatchMenu/JoinGameButton: UIButton > FriendMatchMenu.JoinGame", "FriendMatchMenu/BackButton: UIButton > GlobalUIController.buttonBack" } },
				{ STATES.LinksMenu, new[] {
				"LinksMenu: LinksMenuManager(panelManager=LinksMenu), UIPanelManager", "LinksMenu/Main: UIPanel",
				"LinksMenu/Main/WebsiteButton: UIButton > LinksMenu.WebsitePressed", "LinksMenu/Main/ForumButton: UIButton > LinksMenu.ForumPressed",
				"LinksMenu/Main/FacebookButton: UIButton > LinksMenu.FacebookPressed", "LinksMenu/Main/GooglePlusButton: UIButton > LinksMenu.GooglePlusPressed",
				"LinksMenu/Main/TwitterButton: UIButton > LinksMenu.TwitterPressed", "LinksMenu/Main/GameCircleButton: UIButton",
				"LinksMenu/Main/BackButton: UIButton > GlobalUIController.buttonBack" } },
				{ STATES.LanguageMenu, new[] {
				"LanguageMenu: LanguageMenuHandler(_sceneTitle=Menu Header/LabelTitle;_sceneSubTitle=Menu Header/LabelSubTitle;_buttonLocationHelper=LanguageMenu/ButtonLocation;buttonPrefab=Templates/LanguageButton)",
				"LanguageMenu/ButtonLocation", "LanguageMenu/BackButton: UIButton > GlobalUIController.buttonBack",
				"Menu Header/LabelTitle: SpriteText, MeshRenderer, SceneMaterial(material=MenuFont), FontLoader(TranslationKey=1810)", "Menu Header/LabelSubTitle: SpriteText",
				"Templates/LanguageButton: UIButton, LanguageButton(_button=Templates/LanguageButton;_flag=Templates/LanguageButton/Flag;_text=Templates/LanguageButton/Text)",
				"Templates/LanguageButton/Flag: PackedSprite", "Templates/LanguageButton/Text: SpriteText" } },
				{ STATES.Tutorial, new[] { "TutorialUIController: TutorialUIController" } },
				{ STATES.RegisterScreen, new[] {
				"RegisterMenu: RegisterMenu, LoginHandler", "RegisterMenu/TextFieldAccountName: UITextField", "RegisterMenu/TextFieldEmail: UITextField",
				"RegisterMenu/TextFieldPassword: UITextField", "RegisterMenu/TextFieldPasswordVerify: UITextField", "RegisterMenu/RegisterButton: UIButton > RegisterMenu.RegisterPressed",
				"RegisterMenu/FacebookLoginButton: UIButton", "RegisterMenu/CancelButton: UIButton > GlobalUIController.buttonBack", "RegisterMenu/LabelPassword: SpriteText",
				"RegisterMenu/LabelPasswordVerify: SpriteText" } },
				};
			}
		}
	}

	// The material that the scene's renderer had (a font or sprite material, its art missing here), given before the scripts after it read it.
	public class SceneMaterial : UnityEngine.MonoBehaviour
	{
		public string material;	// its name, as the material store lists it

		/// <summary>
		/// Works on this object's own renderer, so the object needs one; the scene lines give
		/// MeshRenderer on the same object before SceneMaterial.
		/// </summary>
		void Awake()
		{
			// Reading renderer.material gives this renderer its own instance of its material.
			// Storing that back as sharedMaterial makes the renderer use the instance, so the
			// rename below touches only this renderer's material and not one that other renderers
			// share.
			renderer.sharedMaterial = renderer.material;
			// The name comes from the scene line; for example, SceneMaterial(material=MenuFont)
			// names the material MenuFont. Its other settings stay as they were.
			renderer.sharedMaterial.name = material;
		}
	}
}
