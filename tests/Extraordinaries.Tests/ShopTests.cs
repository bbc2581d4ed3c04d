/*
 * Drives the shop screen end to end. Each test logs in through DeckTests.LogIn and builds the
 * ShopScreen scene from code with LoadShop. It then presses the shop's own buttons and checks two
 * things: the client's influence counter and card pool, and the server's replies to messages the
 * test sends directly. The static constructor patches two loaded prefabs once, before any test of
 * the class runs. The instance constructor points the network at the fixture's port before any
 * login. PressPopup is the shared way to answer the newest popup after its input delay.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine;

// The shop's products and purchases, through Shop's own code against the game server stand-in.
[Collection("Unity host")]
public class ShopTests : IClassFixture<GameServerProcess>, IDisposable
{
	/// <summary>
	/// Shared by every test of the class. Besides serving the client, it answers the direct
	/// messages that check the server's side of each purchase or sale.
	/// </summary>
	readonly GameServerProcess server;

	static ShopTests()
	{
		// Created before any prefab is loaded; the instance itself is discarded.
		new StaticInitializer();
		// the popup prefab's Inspector links to its own children, which the prefab text does not hold
		GameObject popup = (GameObject)Resources.Load("Support/SimplePopupSmall");
		// If any FindChild below finds no child, the static constructor throws, and every test of
		// the class then fails on first use of the type.
		SimplePopup links = popup.GetComponent<SimplePopup>();
		links.ButtonYes = popup.transform.FindChild("ButtonYes").GetComponent<UIButton>();
		links.ButtonNo = popup.transform.FindChild("ButtonNo").GetComponent<UIButton>();
		links.ButtonYesText = popup.transform.FindChild("ButtonYesText").GetComponent<SpriteText>();
		links.ButtonNoText = popup.transform.FindChild("ButtonNoText").GetComponent<SpriteText>();
		links.ButtonBG = popup.transform.FindChild("ButtonBG").GetComponent<BgButton>();
		links.Title = popup.transform.FindChild("Title").GetComponent<SpriteText>();
		links.Message = popup.transform.FindChild("Message").GetComponent<SpriteText>();
		// and the booster card's loyalty symbols sit in one holder
		IfZoomedCardBooster card = ((GameObject)Resources.Load("CardStuff/ZoomedCardBoosterPrefab")).GetComponent<IfZoomedCardBooster>();
		// New holder made a child of the card, so the reparented sprites stay under the card, one
		// level deeper.
		Transform holder = new GameObject("LoyaltyCosts").transform;
		holder.parent = card.transform;
		foreach (PackedSprite cost in new[] { card.spriteLoyaltyCost1, card.spriteLoyaltyCost2, card.spriteLoyaltyCost3 })
			cost.transform.parent = holder;
	}

	public ShopTests(GameServerProcess server)
	{
		this.server = server;
		// A folder of this class's own, so files saved here do not mix with those of other test
		// classes.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ExtraordinariesShopTests");
		// Must run before DeckTests.LogIn, so that the login and every later message reach this
		// fixture's server.
		NetworkTests.PointAt(server.Port);
	}

	// the scene and its coroutines (polls, loaders) end with the test
	public void Dispose()
	{
		Host.Quit();
	}

	[Fact]
	public void BoosterBoughtWithInfluenceLowersItAndAddsItsCardsToThePool()
	{
		DeckTests.LogIn();
		Shop shop = LoadShop();
		// Influence before the purchase: the expected value after it is this minus the booster's
		// price.
		int influence = shop.InfluenceCounter.GetInfluence();
		// Class-to-count pool before the purchase. It is used twice: for the total of cards added,
		// and as each shown class's starting count.
		Dictionary<int, int> before = CardStorage.Instance.GetCardPool();

		Shop.ChangeSubState(Shop.SUB_STATE.BOOSTER);
		// Repeats the query over frames until the list holds a booster item, then returns that
		// item.
		ShopListItem booster = NetworkTests.Frames(() => shop.GetScrollList().ItemsInUse.FirstOrDefault(i => i.Data is BoosterProduct));
		booster.transform.FindChild("ButtonBuyBooster").GetComponent<UIButton>().Press();
		PressPopup("ButtonYes");
		// Boxing the sub state lets null stand for "not yet" while waiting.
		Assert.Equal(Shop.SUB_STATE.BOOSTER_OPEN, NetworkTests.Frames(() => shop.SubState == Shop.SUB_STATE.BOOSTER_OPEN ? (object)shop.SubState : null));

		BoosterProduct product = (BoosterProduct)booster.Data;
		// Example: 500 influence and a price of 100 must leave 400 on the counter, and the same on
		// the server in the next check.
		Assert.Equal(influence - product.price, shop.InfluenceCounter.GetInfluence());
		Assert.Equal(influence - product.price, ((GetInfluenceReply)server.Send(new GetInfluenceMessage(ConnectionManager.SessionId))).influence);
		// Total copies after minus total before. Example: 5 common, 2 uncommon and 1 rare cards
		// give 8, the number of taps below.
		int added = CardStorage.Instance.GetCardPool().Sum(c => c.Value) - before.Sum(c => c.Value);
		Assert.Equal(product.common + product.uncommon + product.rare, added);

		// opened card by card: a tap on the shown card brings the next, the last one closes the view
		Host.RunFor(5f);
		Dictionary<int, int> shown = new Dictionary<int, int>();
		for (int i = 0; i < added; i++)
		{
			// The card on screen is the one not hidden whose x lies within 1 of the centre. Single
			// fails the test if none or more than one matches.
			IfZoomedCardBooster card = UnityEngine.Object.FindObjectsOfType(typeof(IfZoomedCardBooster)).Cast<IfZoomedCardBooster>().Single(c => !c.Hidden && Mathf.Abs(c.transform.localPosition.x) < 1f); // the one on screen
			// Counts how many times each class is shown, so classes that appear twice are checked
			// with both copies.
			shown.AddOrIncrement(card.Card.CardClass, 1);
			Assert.True(card.transform.FindChild("TouchHandler").GetComponent<UIButton>().Press());
			// Half a second for the next card to come in before the next lookup.
			Host.RunFor(0.5f);
		}
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(IfZoomedCardBooster)));
		// Example: a class with 2 copies before and shown once must now count 3; a class absent
		// before counts from 0.
		foreach (KeyValuePair<int, int> card in shown)
			Assert.Equal(before.GetValueOrDefault(card.Key) + card.Value, CardStorage.Instance.GetCardCountFromPool(card.Key));
	}

	[Fact]
	public void APurchaseWithTooLittleInfluenceIsRefusedBeforeAnyMessageAndLeadsToTheInfluenceList()
	{
		DeckTests.LogIn();
		// Buying the first deck product through the server spends influence, so the shop loads
		// with less than that deck's price, which the next assert requires.
		DeckProduct deck = ((GetDeckProductsReply)server.Send(new GetDeckProductsMessage(ConnectionManager.SessionId))).products[0];
		server.Send(new PurchaseDeckMessage(ConnectionManager.SessionId) { productID = deck.productID });
		Shop shop = LoadShop();
		Assert.True(shop.InfluenceCounter.GetInfluence() < deck.price);

		Shop.ChangeSubState(Shop.SUB_STATE.STARTER_DECKS);
		ShopListItem item = NetworkTests.Frames(() => shop.GetShopListItem(deck.productID));
		// The message sequence number before the press; an unchanged value afterwards shows that
		// no message was created.
		int sent = MessageCreator.sequenceGenerator;
		item.transform.FindChild("ButtonBuyDeck").GetComponent<UIButton>().Press();
		Assert.Equal(sent, MessageCreator.sequenceGenerator);

		// "buy more influence?" yes: the influence list
		PressPopup("ButtonYes");
		// Waits for the influence sub state with more than one list item loaded.
		NetworkTests.Frames(() => shop.SubState == Shop.SUB_STATE.INFLUENCE && shop.GetScrollList().ItemsInUse.Count > 1 ? "" : null);
		Assert.Contains(shop.GetScrollList().ItemsInUse, i => i.Data is InfluenceProduct);
	}

	[Fact]
	public void ACardSoldFromTheCollectionGivesItsVendorPriceAndOneCopyLeavesThePool()
	{
		DeckTests.LogIn();
		DeckProduct deck = ((GetDeckProductsReply)server.Send(new GetDeckProductsMessage(ConnectionManager.SessionId))).products[0];
		// The bought deck fills the collection, so the collection list has cards to sell.
		server.Send(new PurchaseDeckMessage(ConnectionManager.SessionId) { productID = deck.productID });
		Shop shop = LoadShop();
		int influence = shop.InfluenceCounter.GetInfluence();

		// my collection: a faction, then one of its cards in the zoom view, sold
		Shop.ChangeSubState(Shop.SUB_STATE.MY_COLLECTION);
		// The first item is a faction; pressing it fills the list with that faction's cards.
		NetworkTests.Frames(() => shop.GetScrollList().ItemsInUse.FirstOrDefault()).transform.FindChild("Button").GetComponent<UIButton>().Press();
		Card card = shop.GetScrollList().ItemsInUse[0].Card;
		int count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
		// Pressing a card opens it in the zoom view, where the sell button lives.
		shop.GetScrollList().ItemsInUse[0].transform.FindChild("Button").GetComponent<UIButton>().Press();
		Host.RunFor(1f);
		Assert.True(GameObject.Find("ZoomedCardView").transform.FindChild("SellCardButton").GetComponent<UIButton>().Press());
		// One frame for the sell press to open its confirmation popup.
		Host.RunFrame();
		PressPopup("ButtonYes");
		NetworkTests.Frames(() => CardStorage.Instance.GetCardCountFromPoolNoEx(card.CardClass) < count ? "" : null);

		// The vendor price depends on the card's rarity and elite flag, as the server reports it.
		int price = ((GetVendorPricesReply)server.Send(new GetVendorPricesMessage(ConnectionManager.SessionId))).vendorPrices.GetPrice(card.Rarity, card.IsElite);
		Assert.Equal(influence + price, shop.InfluenceCounter.GetInfluence());
		Assert.Equal(influence + price, ((GetInfluenceReply)server.Send(new GetInfluenceMessage(ConnectionManager.SessionId))).influence);
		// The same drop of one copy is checked in the client's pool and in the server's pool in
		// the next line.
		Assert.Equal(count - 1, CardStorage.Instance.GetCardCountFromPool(card.CardClass));
		Assert.Equal(count - 1, ((GetDecksAndCardPoolReply)server.Send(new GetDecksAndCardPoolMessage(ConnectionManager.SessionId))).cardPool.Single(c => c.cardClass == card.CardClass).count);
	}

	[Fact]
	public void AFriendsReferralCodeGivesTheRewardCardToBothAndShowsIt()
	{
		DeckTests.LogIn();
		// The first account plays the friend: its session is kept to check its pool later, and its
		// referral code is taken from the server.
		int friend = ConnectionManager.SessionId;
		string code = ((GetUserInformationReply)server.Send(new GetUserInformation(friend))).referralCode;
		// A second login makes a new account; the shop then runs as this account.
		DeckTests.LogIn();
		Shop shop = LoadShop();

		Shop.ChangeSubState(Shop.SUB_STATE.VOUCHERS);
		ShopVoucherScreen codes = shop.voucherScreen;
		// Wiring the button to SetReferrer makes Press call it.
		codes.setReferrerButton.scriptWithMethodToInvoke = codes; // as the scene wired the button
		codes.setReferrerButton.methodToInvoke = "SetReferrer";
		codes.tfReferrer.Type(code);
		Assert.True(codes.setReferrerButton.Press());
		// Waits until the answer's popup appears.
		NetworkTests.Frames(() => UnityEngine.Object.FindObjectOfType(typeof(SimplePopup)));
		PressPopup("ButtonBG"); // "friend code accepted": the reward card comes into the pool and is shown
		// Waits until the zoom view shows the reward card, and takes it.
		Card reward = NetworkTests.Frames(() => shop.zoomView.DisplayedCard);

		Assert.True(MainSupport.referrerSet);
		Assert.Equal(1, CardStorage.Instance.GetCardCountFromPool(reward.CardClass));
		// Both the new account and the friend must own exactly one copy on the server.
		foreach (int session in new[] { ConnectionManager.SessionId, friend })
			Assert.Equal(1, ((GetDecksAndCardPoolReply)server.Send(new GetDecksAndCardPoolMessage(session))).cardPool.Single(c => c.cardClass == reward.CardClass).count);
	}

	static void PressPopup(string button)
	{
		// Takes the last popup FindObjectsOfType reports.
		SimplePopup popup = (SimplePopup)UnityEngine.Object.FindObjectsOfType(typeof(SimplePopup)).Last();
		Host.RunFor(1f); // the popup takes input once it is in
		Assert.True(popup.transform.FindChild(button).GetComponent<UIButton>().Press());
		// One frame for the pressed button's handler to run.
		Host.RunFrame();
	}

	// ---- the ShopScreen scene, as its scene file holds it ----

	static Shop LoadShop()
	{
		// The state machine is set to the shop before the load.
		StateMachine.currentState = STATES.ShopScreen;
		StateMachine.currentStateObject = new ShopScreen();
		// Every state name except Null is registered as a scene, indexed as in this array.
		string[] names = Enum.GetNames(typeof(STATES)).Where(n => n != "Null").ToArray();
		// Only the ShopScreen scene gets objects; other registered scenes load empty.
		Host.RegisterScenes(names, index => { if (names[index] == "ShopScreen") BuildShop(); });
		Application.LoadLevel("ShopScreen");
		Shop shop = Shop.Instance;
		// Waits until the login's influence and the first list items have arrived.
		NetworkTests.Frames(() => shop.InfluenceCounter.GetInfluence() > 0 && shop.GetScrollList().ItemsInUse.Count > 0 ? "" : null);
		return shop;
	}

	static void BuildShop()
	{
		Make("Main Camera#MainCamera: Camera, iPadCameraAdjust");
		Make("ShopBackButton: UIButton");
		GameObject item = ListItem("Templates/Item");
		GameObject boosterItem = ListItem("Templates/BoosterItem", "DescriptionTitle: SpriteText", "Description: SpriteText", "ButtonBuyBooster: UIButton");
		GameObject deckItem = ListItem("Templates/DeckItem", "ButtonShowDeck: UIButton", "ButtonBuyDeck: UIButton");
		ShopScrollList list = Make("ShopScrollList: UIScrollList, ShopScrollList").GetComponent<ShopScrollList>();
		// One prefab serves both the normal and the light variant of each kind of row.
		list.shopListItemPrefabNormal = list.shopListItemPrefabLight = item;
		list.shopBoosterListItemPrefabNormal = list.shopBoosterListItemPrefabLight = boosterItem;
		list.shopStarterDeckListItemPrefabNormal = list.shopStarterDeckListItemPrefabLight = deckItem;

		// The children are made before their parent's ShopBoosterView component, in the same order
		// as InfluenceCounter below.
		foreach (string child in new[] { "BoosterPile", "BottomBlocker", "BoosterPack", "BoosterViewListButton: UIButton" })
			Make("BoosterView/" + child);
		Make("BoosterView: ShopBoosterView");
		Make("ZoomedCardView/Card Picture");
		Make("ZoomedCardView/BuyCardButton");
		Make("ZoomedCardView/Background darkener: SimpleSprite");
		Make("InfluenceCounter/Number: SpriteText, NumberDisplay");
		Make("InfluenceCounter/NumberBg");
		ShopInfluenceCounter counter = Make("InfluenceCounter: ShopInfluenceCounter").GetComponent<ShopInfluenceCounter>();
		counter.NumberBg = GameObject.Find("InfluenceCounter").transform.FindChild("NumberBg");
		counter.pollWaitTime = 5f;

		Shop shop = Make("Shop: Shop").GetComponent<Shop>();
		// Shop and counter each hold the other.
		shop.influenceCounter = counter;
		counter.shop = shop;
		shop.zoomView = Make("ZoomedCardView: ZoomedCardView").GetComponent<ZoomedCardView>();
		shop.boosterViewGO = GameObject.Find("BoosterView");
		shop.voucherScreen = Make("VoucherScreen: ShopVoucherScreen").GetComponent<ShopVoucherScreen>();
		shop.menuTitleHeader = Make("Menu Header/LabelTitle: SpriteText, FontLoader").GetComponent<FontLoader>();
		shop.menuSubHeader = Make("Menu Header/LabelSubTitle: SpriteText, FontLoader").GetComponent<FontLoader>();
		// the zoom view's sell button, as the scene wired it to the shop
		UIButton sell = Make("ZoomedCardView/SellCardButton: UIButton, PackedSprite, ShopBuyButtonState").GetComponent<UIButton>();
		// Marked as a sell button for this shop; its press calls the shop's CardShopSellCard, the
		// path the sale test takes.
		sell.GetComponent<ShopBuyButtonState>().type = ShopBuyButtonState.Type.SELL;
		sell.GetComponent<ShopBuyButtonState>().shop = shop;
		sell.scriptWithMethodToInvoke = shop;
		sell.methodToInvoke = "CardShopSellCard";
	}

	// A shop list item as its prefab holds it: texts, image and buttons.
	static GameObject ListItem(string path, params string[] extra)
	{
		// Every row gets the five base children plus the kind's extras, such as the buy buttons
		// the tests press.
		foreach (string child in new[] { "Title: SpriteText", "Subtitle: SpriteText", "RightSide: SpriteText", "Image: PackedSprite", "Button: UIButton" }.Concat(extra))
			Make(path + "/" + child);
		return Make(path + ": ShopListItem");
	}

	static GameObject Make(string line)
	{
		// Shares DeckTests' line syntax, so both classes build scenes the same way.
		return DeckTests.Make(line);
	}
}
