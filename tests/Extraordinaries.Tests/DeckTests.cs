using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine;

// The card pool and decks: CardStorage, and the deck editor's own code on its scene.
[Collection("Unity host")]
public class DeckTests : IClassFixture<GameServerProcess>, IDisposable
{
	readonly GameServerProcess server;
	/// <summary>
	/// Counts accounts made in this process, so two tests logging in the same tick still get
	/// different e-mails.
	/// </summary>
	static int accounts;

	static DeckTests()
	{
		// Built once per test class, before any test reads the card pool.
		new StaticInitializer(); // the cards, as the game loads them at start
	}

	public DeckTests(GameServerProcess server)
	{
		this.server = server;
		// Saved decks and the last used account go to one temp folder shared by every test; each
		// test keeps apart by using a new account name.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ExtraordinariesDeckTests");
		NetworkTests.PointAt(server.Port);
	}

	// the scene and its coroutines (polls, loaders) end with the test
	public void Dispose()
	{
		Host.Quit();
	}

	// Registers and logs in a new account, as LoginHandler does; its decks and pool are kept under its name.
	public static void LogIn()
	{
		string email = "decks" + Interlocked.Increment(ref accounts) + DateTime.Now.Ticks % 1000000 + "@example.com";
		// nothing left queued or switched off by earlier tests
		ConnectionManager._StopPoll();
		ConnectionManager.ResetSession();
		ConnectionManager.Instance.disableConnections = false;
		string[] done = null;
		// Logs in only after registering answers; a register error wins over the login result, and
		// done stays null until the login replies.
		MessageCreator._Register((error, name) => MessageCreator._LogIn(e => done = new[] { error ?? e }, email, "secret"), email, "secret");
		Assert.Null(NetworkTests.Frames(() => done)[0]);
		SaveManager.SaveLastUsedAccount(email);
	}

	[Fact]
	public void DeckBuiltInTheEditorIsSavedAndComesBackAfterARestart()
	{
		LogIn();
		CardStorage.Instance.InitializeCards(null, null);
		// the first deck chosen on DefaultDeckSelection: its first faction (hero 13), the server's default deck and pool
		GameObject selection = new GameObject("DefaultDeckSelection");
		// Inactive while it is assembled, so DefaultDeckSelection wakes only once its children and
		// Inspector fields are in place.
		selection.SetActive(false);
		new GameObject("ChooseDeckButton").AddComponent<UIButton>().transform.parent = selection.transform;
		for (int i = 1; i <= 4; i++)
			new GameObject("FactionButtonPos" + i).transform.parent = selection.transform;
		selection.AddComponent<DefaultDeckSelection>().loaderPrefab = ((GameObject)Resources.Load("Support/Loader")).GetComponent<LoaderIcon>();
		Host.FillInspectorFields(selection);
		selection.SetActive(true);
		Host.RunFrame();
		// Pressed after one frame, once the selection screen has run its start-up.
		Assert.True(selection.transform.FindChild("ChooseDeckButton").GetComponent<UIButton>().Press());
		DeckData first = NetworkTests.Frames(() => CardStorage.Instance.GetDeckList().FirstOrDefault());
		Assert.Equal(13, first.heroId);
		// Hero 13 must be in the pool, or the editor has no hero to double-tap.
		Assert.True(CardStorage.Instance.GetCardCountFromPool(13) > 0);

		DeckEditor editor = LoadDeckEditor();
		int slot = 5;
		// A new account has no deck in slot 5.
		Assert.True(CardStorage.Instance.IsSaveSlotAvailable(slot));
		StateMachine.Trigger(SM_EVENTS.CreateNewDeck);
		PressSymbol(slot);
		Assert.Equal(DeckEditor.SUB_STATE.EDITING, editor.SubState);

		// the hero first, then two cards of the default deck
		DoubleTap(editor.cardPoolEdit, 13);
		// Only cards with more than one copy, so cards[0] can go in twice; fewer than two matches
		// makes cards[1] throw.
		int[] cards = first.cards.Where(c => c.count > 1 && CardManager.GetReferenceCard(c.cardClass).Faction == GameConstants.Faction.MYSTICS)
			.Select(c => c.cardClass).Take(2).ToArray();
		DoubleTap(editor.cardPoolEdit, cards[0]);
		DoubleTap(editor.cardPoolEdit, cards[0]);
		DoubleTap(editor.cardPoolEdit, cards[1]);
		Assert.Equal(13, editor.deckEdit.Deck.heroId);
		// Two copies of cards[0] and one of cards[1]; the hero is not counted.
		Assert.Equal(3, editor.deckEdit.NumberOfCards());

		// Back asks to save; saving uploads it
		editor.ExitMenu();
		// ExitMenu only opens the save prompt.
		Assert.True(editor.ExitMenuActive);
		editor.ExitAndSave();
		// The deck counts as uploaded once it has a non-negative deckId.
		NetworkTests.Frames(() => CardStorage.Instance.GetDeck(slot).deckId >= 0 ? "" : null);
		// Lets the editor finish going back before SubState is checked.
		Host.RunFor(2.5f);
		Assert.Equal(DeckEditor.SUB_STATE.MAIN, editor.SubState);

		// on the server, and read back from this device's saved data
		GetDecksAndCardPoolReply onServer = (GetDecksAndCardPoolReply)server.Send(new GetDecksAndCardPoolMessage(ConnectionManager.SessionId));
		Assert.Contains(onServer.decks, d => d.saveSlot == slot && d.heroId == 13 && d.cards.Sum(c => c.count) == 3);
		// Reloaded from saved data, so the checks below read what was written to the device, not
		// the copy in memory.
		CardStorage.Instance.LoadCardsForOfflineMode();
		DeckData back = CardStorage.Instance.GetDeck(slot);
		Assert.Equal(13, back.heroId);
		Assert.Equal(2, back.cards.Single(c => c.cardClass == cards[0]).count);
		Assert.False(CardStorage.Instance.IsDeckModified(slot));

		// reopened from the deck list, then deleted
		editor.SelectedSymbol = slot;
		StateMachine.Trigger(SM_EVENTS.EditDeck);
		Assert.Equal(3, editor.deckEdit.NumberOfCards());
		editor.DeleteDeck();
		// Back to one deck: the default deck chosen at the start.
		NetworkTests.Frames(() => ((GetDecksAndCardPoolReply)server.Send(new GetDecksAndCardPoolMessage(ConnectionManager.SessionId))).decks.Count == 1 ? "" : null);
		Assert.True(CardStorage.Instance.IsSaveSlotAvailable(slot));
	}

	[Fact]
	public void TheEditorRefusesASecondHeroAFourthCopyAndASmallDeckForPlay()
	{
		ConnectionManager.ResetSession();
		// No login: the deck stays on this device.
		SaveManager.SaveLastUsedAccount("rules" + DateTime.Now.Ticks + "@example.com"); // no decks saved yet
		List<CardCountData> pool = new List<CardCountData> { new CardCountData(13, 1), new CardCountData(62, 1) };
		int card = CardManager.GetCardsMatching(c => c is Creature && c.Faction == GameConstants.Faction.MYSTICS && !c.IsElite)[0].CardClass;
		// Five copies, so the limit of three comes from the deck rule and not from the pool.
		pool.Add(new CardCountData(card, 5));
		CardStorage.Instance.InitializeCards(pool, new List<DeckData>());

		DeckEditor editor = LoadDeckEditor();
		StateMachine.Trigger(SM_EVENTS.CreateNewDeck);
		PressSymbol(2);
		DoubleTap(editor.cardPoolEdit, 13);
		// the pool now lists no hero to add
		Assert.Null(Item(editor.cardPoolEdit, 62));
		for (int i = 0; i < 4; i++)
			DoubleTap(editor.cardPoolEdit, card);
		// Four taps, three copies.
		Assert.Equal(3, editor.deckEdit.GetCardCount(card));
		// Two copies remain in the pool, yet the card is no longer offered.
		Assert.False(editor.cardPoolEdit.IsCardAvailable(card));

		editor.ExitMenu();
		editor.ExitAndSave();
		Assert.Equal(3, CardStorage.Instance.GetDeck(2).cards.Sum(c => c.count));
		Assert.False(CardStorage.Instance.IsDeckValidForPlaying(2));
		string refused = null;
		// SelectDeck reports a refusal through the last callback.
		new SPMatchHandler(() => { }, s => { }, () => { }, e => refused = e).SelectDeck(2);
		Assert.NotNull(refused);
	}

	// A card sold from the collection (Shop's SellCardFinished) leaves the decks that held more copies than remain;
	// else the editor throws on opening such a deck.
	[Fact]
	public void ACardSoldLeavesTheDecksThatHeldMoreCopiesThanRemain()
	{
		ConnectionManager.ResetSession();
		SaveManager.SaveLastUsedAccount("sold" + DateTime.Now.Ticks + "@example.com");
		int card = CardManager.GetCardsMatching(c => c is Creature && c.Faction == GameConstants.Faction.MYSTICS && !c.IsElite)[0].CardClass;
		// The deck holds all three pooled copies.
		CardStorage.Instance.InitializeCards(new List<CardCountData> { new CardCountData(13, 1), new CardCountData(card, 3) }, new List<DeckData>());
		DeckData deck = CardStorage.Instance.GetOrCreateDeck(1);
		deck.heroId = 13;
		deck.cards.Add(new CardCountData(card, 3));
		CardStorage.Instance.SaveDeckLocally(deck);

		// The pool drops from 3 to 2, so the deck is cut to 2 and marked as differing from the
		// server.
		CardStorage.Instance.DecrementCountInPoolFor(card);
		Assert.Equal(2, CardStorage.Instance.GetDeck(1).cards.Single().count);
		Assert.True(CardStorage.Instance.IsDeckModified(1));

		DeckEditor editor = LoadDeckEditor();
		editor.SelectedSymbol = 1;
		StateMachine.Trigger(SM_EVENTS.EditDeck);
		Assert.Equal(2, editor.deckEdit.NumberOfCards());
	}

	// ---- the DeckManagement scene, as its scene file holds it ----

	static DeckEditor LoadDeckEditor()
	{
		Game.Release(); // no match on while decks are edited
		StateMachine.currentStateObject = new DeckManagement();
		// Every state name except Null maps to the same builder, so whichever scene is loaded
		// comes up as DeckManagement.
		string[] names = Enum.GetNames(typeof(STATES)).Where(n => n != "Null").ToArray();
		Host.RegisterScenes(names, index => BuildDeckManagement());
		Application.LoadLevel("DeckManagement");
		// One frame, so the scene's scripts have woken and DeckEditor.Instance is set.
		Host.RunFrame();
		return DeckEditor.Instance;
	}

	static void BuildDeckManagement()
	{
		Make("Main Camera#MainCamera: Camera, iPadCameraAdjust");
		Make("Menu Header#MenuHeader");
		Make("Menu Header/LabelTitle#LabelTitle: SpriteText");
		Make("Menu Header/LabelSubTitle#LabelSubtitle: SpriteText");
		Make("MenuBackground#MenuBackground: MenuBackground");
		Make("MenuBackgroundAnimation#MenuBackgroundAnimation");
		Make("MenuBackgroundAnimation/Rectangles: MenuBackgroundAnimation");
		Make("IpadBorders#IpadBorders");
		// templates the Inspector links as prefabs
		GameObject symbol = Make("Templates/Symbol: PackedSprite");
		GameObject ring = Make("Templates/DeckEditorCardRing");
		Make("Templates/DeckEditorCardRing/Count: DeckEditorCardCount, MeshRenderer").GetComponent<DeckEditorCardCount>().cardCount =
			Make("Templates/DeckEditorCardRing/Count/Number: SpriteText, MeshRenderer").GetComponent<SpriteText>();
		GameObject deckButton = Make("Templates/DeckButton: UIButton");
		GameObject listItem = Make("Templates/DeckListItem");
		Make("Templates/DeckListItem/Button: UIButton");
		foreach (string p in new[] { "PositionHelper1", "PositionHelper2", "PositionHelper3" })
			Make(p);
		Make("ZoomedCardView/Card Picture");
		Make("ZoomedCardView/Background darkener: SimpleSprite");
		// Its children are made before its script is added, so they already exist when the script
		// wakes; the same holds for DeckEditor below.
		ZoomedCardView zoom = Make("ZoomedCardView: ZoomedCardView").GetComponent<ZoomedCardView>();
		EditorDeckEdit deckEdit = Make("DeckEdit: EditorDeckEdit, BoxCollider").GetComponent<EditorDeckEdit>();
		deckEdit.mover = Make("DeckEdit/Mover").transform;
		EditorCardPoolEdit poolEdit = Make("CardPoolEdit: EditorCardPoolEdit, BoxCollider").GetComponent<EditorCardPoolEdit>();
		poolEdit.mover = Make("CardPoolEdit/Mover").transform;
		poolEdit.cardRingPrefab = ring;
		Make("DeckScrollList#DeckScrollList: UIScrollList, DeckScrollList");
		// NewDeckCreator wakes before DeckEditor, whose Awake lays out its symbols
		NewDeckCreator creator = Make("NewDeckCreator#NewDeckCreator: NewDeckCreator").GetComponent<NewDeckCreator>();
		creator.DeckButtonPrefab = deckButton;
		Make("DeckEditor/DarkBackgroundButton: UIButton, BgButton");
		foreach (string p in new[] { "MenuExit", "MenuTrash", "PopupBg", "DeckEditorBackButton", "DeckEditorTrashButton" })
			Make("DeckEditor/" + p);
		DeckEditor editor = Make("DeckEditor: DeckEditor").GetComponent<DeckEditor>();
		editor.deckEdit = deckEdit;
		editor.cardPoolEdit = poolEdit;
		editor.zoomedCardView = zoom;
		editor.loyaltyIconLeft = Make("LoyaltyIconLeft: PackedSprite");
		editor.loyaltyIconRight = Make("LoyaltyIconRight: PackedSprite");

		Host.FillInspectorFields(GameObject.Find("Templates"));
		deckButton.AddComponent<DeckButton>().symbolPrefab = symbol;
		DeckListItem item = listItem.AddComponent<DeckListItem>();
		item.SymbolPrefab = symbol;
		DeckScrollList list = GameObject.Find("DeckScrollList").GetComponent<DeckScrollList>();
		// Both row styles use the one template.
		list.listItemPrefabNormal = list.listItemPrefabLight = listItem;
		list.scrollList = list.GetComponent<UIScrollList>();
	}

	// An object at a path with its tag and scripts: "Root/Child#Tag: Script, Script".
	public static GameObject Make(string line)
	{
		// A ':' inside a name would break this split.
		string[] parts = line.Split(':');
		string[] name = parts[0].Trim().Split('#');
		string[] path = name[0].Split('/');
		Transform t = null;
		foreach (string step in path)
		{
			// The first step is looked up by name across the scene, the rest under their parent;
			// any missing step is created.
			Transform child = t == null ? (GameObject.Find(step) == null ? null : GameObject.Find(step).transform) : t.FindChild(step);
			if (child == null)
			{
				child = new GameObject(step).transform;
				child.parent = t;
			}
			t = child;
		}
		if (name.Length > 1)
			t.gameObject.tag = name[1];
		if (parts.Length > 1)
			foreach (string script in parts[1].Split(','))
			{
				// UnityEngine types first, then the game's; an unknown name throws (throwOnError),
				// so a typo fails the scene build.
				Type type = Type.GetType("UnityEngine." + script.Trim() + ", UnityEngine") ?? Type.GetType(script.Trim() + ", Extraordinaries", true);
				// A path named twice keeps one component of each type.
				if (t.gameObject.GetComponent(type) == null)
					t.gameObject.AddComponent(type);
			}
		return t.gameObject;
	}

	// A tap on a hero symbol of the new-deck screen.
	static void PressSymbol(int slot)
	{
		DeckButton button = UnityEngine.Object.FindObjectsOfType(typeof(DeckButton)).Cast<DeckButton>()
			.First(b => b.transform.parent != null && b.transform.parent.name == "NewDeckCreator" && (int)b.GetComponent<UIButton>().data == slot);
		Assert.True(button.GetComponent<UIButton>().Press());
		Host.RunFrame();
	}

	// The card's item in an editor list, or null.
	static GameObject Item(EditorScrollList list, int cardClass)
	{
		foreach (Transform t in list.mover)
			if (t.GetComponent<IfCard>() != null && CardManager.NormalVersionOf(t.GetComponent<IfCard>().Card.CardClass) == cardClass)
				return t.gameObject;
		return null;
	}

	// Two taps on a card of the list: the editor moves it to the other list.
	static void DoubleTap(EditorScrollList list, int cardClass)
	{
		// Throws if the card is not in the list.
		UIButton button = Item(list, cardClass).GetComponent<UIButton>();
		// Two presses with no frame between them count as a double tap; the short run lets the
		// card move.
		button.Press();
		button.Press();
		Host.RunFor(0.1f);
	}
}
