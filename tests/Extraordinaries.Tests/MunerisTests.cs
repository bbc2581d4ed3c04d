using System;
using System.Collections.Generic;
using System.IO;
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

// The Muneris stand-in and its billing bridge, through the shop's own influence purchase.
[Collection("Unity host")]
public class MunerisTests : IClassFixture<GameServerProcess>
{
	public MunerisTests(GameServerProcess server)
	{
		// The host is not quit here; BuildShop quits it before building.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ExtraordinariesMunerisTests");
		NetworkTests.PointAt(server.Port);
	}

	// An influence pack tapped in the shop: the store answers unpaid on a later frame, the shop shows the cancel,
	// releases its purchase flag (a second tap meanwhile was ignored) and the balance on the server stays as it was.
	[Fact]
	public void InfluencePurchaseInTheShopEndsUnpaid()
	{
		DeckTests.LogIn();
		int before = Influence();
		List<string> ended = new List<string>();
		// Kept in a variable, so the same delegate instance is removed in finally.
		Action<string> purchaseEnded = ended.Add;
		MunerisProductPurchaseStatusCallback.PurchaseEnded += purchaseEnded;
		GameObject shop = BuildShop();
		try
		{
			Shop.ChangeSubState(Shop.SUB_STATE.INFLUENCE);
			ShopListItem pack = NetworkTests.Frames(() => Array.Find(shop.GetComponentsInChildren<ShopListItem>(), i => i.Data is InfluenceProduct));
			UIButton button = pack.GetComponentInChildren<UIButton>();

			Assert.True(button.Press());
			Assert.Equal(Translations.GetString(1378), LoaderText());
			// tapped again while the store has not answered: ignored
			Assert.True(button.Press());
			Assert.Empty(ended);

			// every purchase callback still added (a shop left while on its influence list keeps its own) tells of the cancel
			Host.RunFrame();
			int answers = ended.Count;
			Assert.NotEqual(0, answers);
			Assert.All(ended, text => Assert.Equal(Translations.GetString(1161), text));
			Assert.Equal(Translations.GetString(1161), LoaderText());
			Assert.Equal(before, Influence());

			// the flag released: the pack can be bought again, and the answers show one purchase each time
			Assert.True(button.Press());
			Host.RunFrame();
			Assert.Equal(2 * answers, ended.Count);
		}
		finally
		{
			MunerisProductPurchaseStatusCallback.PurchaseEnded -= purchaseEnded;
			UnityEngine.Object.Destroy(shop);
			// Destroy only takes effect at the end of a frame, so the host runs on before the next
			// test.
			Host.RunFor(4f);
		}
	}

	static int Influence()
	{
		int[] influence = null;
		// -1 on error. The array lets Frames tell no answer yet (null) apart from an amount of 0.
		MessageCreator._GetInfluence((error, amount) => influence = new[] { error == null ? amount : -1 });
		return NetworkTests.Frames(() => influence)[0];
	}

	static string LoaderText()
	{
		return LoaderIcon.Get().transform.FindChild("FeedbackText").GetComponent<SpriteText>().Text;
	}

	// The shop's scene: the shop with its list, list item, booster view, voucher screen, headers and influence counter.
	static GameObject BuildShop()
	{
		// Quit clears the scene left by the log-in, so the shop is built alone.
		Host.Quit();
		GameObject root = new GameObject("ShopRoot");
		// Built while inactive, so no Awake runs before the fields below are set. SetActive(true)
		// then wakes everything at once.
		root.SetActive(false);
		GameObject camera = Child(root, "Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<iPadCameraAdjust>();
		Child(root, "ShopBackButton");

		GameObject item = Child(root, "ShopListItem");
		foreach (string text in new[] { "Title", "Subtitle", "RightSide" })
			Child(item, text).AddComponent<SpriteText>();
		Child(item, "Image").AddComponent<PackedSprite>();
		Child(item, "Button").AddComponent<UIButton>();
		item.AddComponent<ShopListItem>();
		GameObject list = Child(root, "ShopScrollList");
		list.AddComponent<UIScrollList>();
		ShopScrollList shopList = list.AddComponent<ShopScrollList>();
		// The same item serves as both prefabs.
		shopList.shopListItemPrefabNormal = item;
		shopList.shopListItemPrefabLight = item;

		GameObject boosters = Child(root, "BoosterViewPanel");
		GameObject boosterView = Child(boosters, "BoosterView");
		foreach (string part in new[] { "BoosterPile", "BottomBlocker", "BoosterPack" })
			Child(boosterView, part);
		Child(boosterView, "BoosterViewListButton").AddComponent<UIButton>();
		boosterView.AddComponent<ShopBoosterView>();

		GameObject counter = Child(root, "InfluenceCounter");
		Child(counter, "Number").AddComponent<SpriteText>().gameObject.AddComponent<NumberDisplay>();
		ShopInfluenceCounter influenceCounter = counter.AddComponent<ShopInfluenceCounter>();
		influenceCounter.NumberBg = Child(counter, "NumberBg").transform;

		GameObject vouchers = Child(root, "Vouchers");
		ShopVoucherScreen voucherScreen = vouchers.AddComponent<ShopVoucherScreen>();

		Shop shop = Child(root, "Shop").AddComponent<Shop>();
		shop.boosterViewGO = boosters;
		shop.influenceCounter = influenceCounter;
		shop.voucherScreen = voucherScreen;
		influenceCounter.shop = shop;
		shop.menuTitleHeader = Header(root, "Title");
		shop.menuSubHeader = Header(root, "SubTitle");
		// Fills in the voucher screen's own fields before it wakes.
		Host.FillInspectorFields(vouchers);
		root.SetActive(true);
		Host.RunFrame();
		return root;
	}

	static FontLoader Header(GameObject root, string name)
	{
		GameObject header = Child(root, name);
		header.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "Default-Diffuse" };
		header.AddComponent<SpriteText>();
		return header.AddComponent<FontLoader>();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
