/*
 * Runs the deck editor scene as a singleton MonoBehaviour that moves one camera between three
 * screens (deck selection, new-deck creation and deck editing) and keeps the background, header
 * and titles lined up with it. Awake caches scene objects by tag and child name, and Start opens
 * the selection screen. changeSubState then drives the screens: entering edit mode loads or
 * creates the deck kept in the DeckManagement state object, and returning to MAIN clears it.
 * Saving or deleting can upload through CardStorage, showing a loader until DelegateDeckUploaded
 * reports back. Exit and trash confirmations dim the background and enable a dark button while
 * open, and CardSorter gives both card lists their order.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GarbeRio.Extraordinaries;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using GarbeRio.GameEngine.Server;
using static GarbeRio.GameEngine.GameConstants; // Faction is nested in the GameConstants class
using GarbeRio.Platform;
using Messages;
using UnityEngine;

/// <summary>
/// Deck Editor.
/// </summary>
public class DeckEditor : MonoBehaviour
{
	/// <summary>
	/// Screens the editor can be in; only MAIN, CREATE_NEW and EDITING have enter logic in
	/// changeSubState.
	/// </summary>
	public  enum    SUB_STATE
	{
		MAIN,
		CREATE_NEW,
		EDITING,
		DELETE,
		SORT,
		STATS
	}
	
	private CardStorage     cardStorage;
	private LoaderIcon      loader;
	
	// Sprite Text Elements
	private SpriteText      titleText;
	private SpriteText      smallTitleText;
	/// <summary>
	/// True while the exit confirmation is shown; ShowExitMenu and HideExitMenu set it, and
	/// ExitMenu reads it to decide what the back action does.
	/// </summary>
	private bool            exitMenuActive = false;
	private bool            trashMenuActive = false;

	/// <summary>
	/// The two confirmation menus return to these Awake-time positions when hidden; showing one
	/// only moves its x to 0.
	/// </summary>
	private GameObject      exitMenu;
	private Vector3         exitMenuDefaultPosition;
	private GameObject      trashMenu;
	private Vector3         trashMenuDefaultPosition;
	
	// Filter Buttons
	public UIStateToggleBtn toggleFaction;
	public UIStateToggleBtn toggleCardType;
	public GameObject       loyaltyIconRight;
	public GameObject       loyaltyIconLeft;
	
	// Background elements and their default positions
	private GameObject      menuBackground;
	/// <summary>
	/// Only its z is reused: the hide methods put the background back at this depth under the
	/// camera.
	/// </summary>
	private Vector3         backgroundDefaultPosition;

	private GameObject      menuBackgroundAnimationGO;
	private GameObject      ipadBorders;
	private GameObject      menuHeader;
	/// <summary>
	/// Header position from Awake; setBgElements adds the camera's y to it so the header follows
	/// each screen.
	/// </summary>
	private Vector3         headerPos;

	private BgButton        darkBgButton;
	private GameObject      popupBg;

	private MenuBackgroundAnimation menuBackgroundAnimation;

	// Button components
	private Transform       buttonBackTransform;
	private Transform       buttonTrashTransform;
	/// <summary>
	/// Depths restored by the hide methods after a confirmation menu has pulled a button forward to
	/// z -41.
	/// </summary>
	private float           buttonBackDefaultZ;
	private float           buttonTrashDefaultZ;

	// Subclasses
	public EditorDeckEdit       deckEdit;
	public EditorCardPoolEdit   cardPoolEdit;
	public ZoomedCardView       zoomedCardView;
	private NewDeckCreator      deckCreator;

    	
	/// <summary>
	/// Stays -1 until a symbol is chosen; enterEditMode uses it to get or create the deck, and
	/// DeleteDeck uses it as the upload slot.
	/// </summary>
	private int selectedSymbol = -1;
	/// <summary>
	/// Set when the creation screen opens; ExitAndSave reads it to report a completed new deck.
	/// </summary>
	private bool newDeck;

	private IfZoomedCard zoomedCard;
	
	public DeckEditor ()
	{
	}

	/// <summary>
	/// Set in Awake; ChangeSubState and CardSorter dereference it, so they need a live editor.
	/// </summary>
	public static DeckEditor Instance
	{
		get;
		private set;
	}

	/// <summary>
	/// Clears the static reference; calling ChangeSubState or CardSorter after this would
	/// dereference null.
	/// </summary>
	public static void Release()
	{
		Instance = null;
	}

	public int SelectedSymbol
	{
		get { return selectedSymbol; }
		set { selectedSymbol = value; }
	}

	public bool ExitMenuActive
	{
		get { return exitMenuActive; }
	}

	public bool TrashMenuActive
	{
		get { return trashMenuActive; }
	}
	
	/// <summary>
	/// Initializes object references.
	/// </summary>
	private void    Awake()
	{
		// Default positions are captured before the closing HideExitMenu and HideTrashMenu calls,
		// which move these objects back to them.
		Instance = this;
		cardStorage     = CardStorage.Instance;

		titleText       = GameObject.FindGameObjectWithTag("LabelTitle").GetComponent<SpriteText>();
		smallTitleText  = GameObject.FindGameObjectWithTag("LabelSubtitle").GetComponent<SpriteText>();
		menuBackground  = GameObject.FindGameObjectWithTag("MenuBackground");
		backgroundDefaultPosition = menuBackground.transform.position;
		menuBackgroundAnimationGO  = GameObject.FindGameObjectWithTag("MenuBackgroundAnimation");
		ipadBorders     = GameObject.FindGameObjectWithTag("IpadBorders").gameObject;
		menuHeader      = GameObject.FindGameObjectWithTag("MenuHeader");
		headerPos = menuHeader.transform.position;

		menuBackgroundAnimation = menuBackgroundAnimationGO.transform.GetComponentInChildren<MenuBackgroundAnimation>();

		exitMenu = transform.FindChild("MenuExit").gameObject;
		exitMenuDefaultPosition = exitMenu.transform.position;

		trashMenu = transform.FindChild("MenuTrash").gameObject;
		trashMenuDefaultPosition = trashMenu.transform.position;
		
		GameObject  darkBgButtonObj = transform.FindChild("DarkBackgroundButton").gameObject;
		this.darkBgButton = darkBgButtonObj.GetComponent<BgButton>();
		this.darkBgButton.Disable();
		popupBg = transform.FindChild("PopupBg").gameObject;
		popupBg.SetActiveRecursively(false);
		
		deckCreator     = FindObjectOfType(typeof(NewDeckCreator)) as NewDeckCreator;
		deckCreator.Initialize();
		
		// Must be read before the hide calls below, because they restore buttonBackDefaultZ and
		// buttonTrashDefaultZ.
		this.buttonBackTransform  = this.transform.FindChild("DeckEditorBackButton");
		this.buttonBackDefaultZ   = this.buttonBackTransform.position.z;
		this.buttonTrashTransform = this.transform.FindChild("DeckEditorTrashButton");
		this.buttonTrashDefaultZ  = this.buttonTrashTransform.position.z;
		
		// Both confirmation menus start hidden, so both active flags are false and the dark button
		// is disabled.
		HideExitMenu();
		HideTrashMenu();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void    Start()
	{
		// Sets the state directly rather than via changeSubState, so ExitEditMode does not run
		// before anything has been loaded.
		this.SubState = SUB_STATE.MAIN;
		enterDeckSelect();
	}
	
	/// <summary>
	/// Moves the camera to the editing screen at y 50, then fills both card lists from the deck in
	/// progress.
	/// </summary>
	private void    enterEditMode()
	{
		/*
		 *  Get or create the deck
		 */
		Camera.mainCamera.transform.position = new Vector3( 0f, 50f, -50f );
		setBgElements( Translations.GetString(1057), Translations.GetString(1) );
		zoomedCardView.InitPositions();
       
		CardStorage cardStorage     = CardStorage.Instance;
		// The deck lives on the DeckManagement state object, so an edit already in progress is
		// picked up again; a new one is only fetched or created when none is stored.
		var deck = StateMachine.CurrentStateObject<DeckManagement>().deckBeingEdited;
		if ( deck == null )
		{
			deck    = cardStorage.GetOrCreateDeck( this.selectedSymbol );
			StateMachine.CurrentStateObject<DeckManagement>().deckBeingEdited = deck;
		}
		
		/*
		 *  Get some initial values from the deck - (is it a no-hero deck, what is the main fraction)
		 */
		bool noHero     = false;
		var deckFaction = Faction.ALCHEMISTS;
        CardStorage.CardType cardType = CardStorage.CardType.Creature;
		// A negative heroId marks a deck without a hero yet: the pool then shows Hero cards and
		// the faction stays at the ALCHEMISTS default.
		if (deck.heroId < 0)
        {
            noHero = true;
            cardType = CardStorage.CardType.Hero;
			HideFilterButtons();
		}
        else
		{
			Card card = cardStorage.GetCard(deck.heroId);
			deckFaction = card.Faction;
            ShowFilterButtons();
			EventReporter.ReportEvent("DECK_EDITOR_EDIT_DECK", true, false, "Hero Card", card.Name);
		}
		
		/*
		 *  Initialize both lists
		 */
		deckEdit.Initialize( deck );
		cardPoolEdit.Initialize(noHero, deckFaction, cardType, cardStorage.GetCardPool(), deck.cards);
		SetFactionIcons(deckFaction);
	}

	/// <summary>
	/// Converts the FactionID to the order in which they animations are in the packAnimation
	/// </summary>
	/// <param name='faction'>
	/// Faction.
	/// </param>
	private int GetFactionAnimationFrame(Faction faction)
	{
		// Shifts the enum value down by one and closes a two-step gap above 5; for example value 3
		// gives frame 2 and value 7 gives 6 then 4.
		int factionAnimation = (int)faction - 1;
		if ( factionAnimation > 5 )
		{
			factionAnimation -= 2;
		}
		return factionAnimation;
	}
	
	private void    enterDeckSelect()
	{
		// Deck selection sits at camera y 0, editing at 50 and creation at -50; setBgElements then
		// recentres the background on the camera.
		Camera.mainCamera.transform.position = new Vector3( 0f, 0f, -50f );
		setBgElements( Translations.GetString(1057), Translations.GetString(1077) );
	}
	
	private void    enterNewDeckCreation()
	{
		Camera.mainCamera.transform.position = new Vector3( 0f, -50f, -50f );
		setBgElements( Translations.GetString(1079), Translations.GetString(1080) );
		EventReporter.ReportEvent("DECK_EDITOR_CREATE_NEW_DECK", true, false);
		this.newDeck = true;
	}
	
	/// <summary>
	/// Recentres the background, its animation and the borders on the camera's x and y while each
	/// keeps its own z, offsets the header by the camera's y, and sets both titles. The camera
	/// readjust and rotation point update come after the moves, so they see the new positions.
	/// </summary>
	private void    setBgElements( string titleString, string smallTitleString )
	{
		Vector3 pos     = menuBackground.transform.position;
		Vector3 posA    = menuBackgroundAnimationGO.transform.position;
		Vector3 camPos  = Camera.mainCamera.transform.position;
		Vector3 posB    = ipadBorders.transform.position;
		menuBackground.transform.position = new Vector3( camPos.x, camPos.y, pos.z );
		menuBackgroundAnimationGO.transform.position = new Vector3( camPos.x, camPos.y, posA.z );
		ipadBorders.transform.position = new Vector3( camPos.x, camPos.y, posB.z );
		menuHeader.transform.position = new Vector3( headerPos.x, headerPos.y + camPos.y, headerPos.z );
		
		titleText.Text = titleString;
		smallTitleText.Text = smallTitleString;
		
		Camera.mainCamera.GetComponent<iPadCameraAdjust>().Readjust();
		menuBackgroundAnimation.UpdateRotationPoint();
	}


    

    public SUB_STATE   SubState
    {
        get;
        private set;
    }

    /// <summary>
    /// Static entry point for other scripts; it forwards to the singleton instance.
    /// </summary>
    public static void ChangeSubState(SUB_STATE newSubState)
    {
        Instance.changeSubState(newSubState);
    }

    /// <summary>
    /// Changes the state.
    /// </summary>
    /// <param name='newSubState'>
    /// New state.
    /// </param>
    private void changeSubState(SUB_STATE newSubState)
	{
		// SubState is only assigned after the enter method runs, so the enter code still sees the
		// previous state.
		switch(newSubState)
		{
		// Leaving for MAIN always tears down the edit lists first, even when coming from the
		// creation screen.
		case SUB_STATE.MAIN :
			ExitEditMode();
            enterDeckSelect();
			break;
		case SUB_STATE.CREATE_NEW :
			enterNewDeckCreation();
			break;
		case SUB_STATE.EDITING :
			enterEditMode();
			break;
		// DELETE, SORT and STATS run no code here; they only update SubState.
		case SUB_STATE.DELETE :
			
			break;
		case SUB_STATE.SORT :

			break;
		case SUB_STATE.STATS :

			break;
		}
		
		this.SubState = newSubState;
	}
	
	/// <summary>
	/// Exits the edit mode.
	/// </summary>
	private void    ExitEditMode()
	{
		HideExitMenu();
		HideTrashMenu();
		cardPoolEdit.Clean();
		deckEdit.Clean();
		
		// Clearing the stored deck and resetting both view pages to -1 makes the next edit start
		// from a freshly fetched deck.
		StateMachine.CurrentStateObject<DeckManagement>().deckBeingEdited = null;
		StateMachine.CurrentStateObject<DeckManagement>().cardPoolViewPage = -1;
		StateMachine.CurrentStateObject<DeckManagement>().deckEditViewPage = -1;
	}
	
	
	public void     ReloadDeckList()
	{
		GameObject      deckList = GameObject.FindGameObjectWithTag("DeckScrollList");
		deckList.GetComponent<DeckScrollList>().ReloadDeckList();
		GameObject      deckCreator = GameObject.FindGameObjectWithTag("NewDeckCreator");
		deckCreator.GetComponent<NewDeckCreator>().SetAllSymbolsAvailability();
	}
	
	/// <summary>
	/// If SaveDeck reports the deck as invalid, nothing else happens: the exit menu closes and the
	/// editor stays in edit mode.
	/// </summary>
	public void     ExitAndSave()
	{
		HideExitMenu();
		bool deckValid = deckEdit.SaveDeck();
		
		if (deckValid)
		{
			if (this.newDeck)
			{
				string hero = CardManager.GetCopyOfCard(deckEdit.Deck.heroId).Name;
				EventReporter.ReportEvent("DECK_EDITOR_CREATE_NEW_DECK_COMPLETED", true, false, "Hero Card", hero);
			}

			// UploadDeck returns whether to wait for a server reply. If so, the loader shows and
			// DelegateDeckUploaded later returns to MAIN through DelayRemoveLoader. Otherwise the
			// editor returns to MAIN at once.
			bool waitForUpload = cardStorage.UploadDeck(new DelegateResult(DelegateDeckUploaded), deckEdit.Deck.saveSlot);
			if (waitForUpload)
			{
				SetLoader();
				loader.SetFeedbackText(Translations.GetString(1050), false);
            }
            else
            {
                this.changeSubState(SUB_STATE.MAIN);
            }
        }
	}
	
	public void DeleteDeck()
	{
		HideTrashMenu();

		bool waitForUpload = deckEdit.DeleteDeck();
		// Because of the short-circuit, UploadDeck is only called when deckEdit.DeleteDeck
		// returned true; the slot is the selected symbol, not the deck's saveSlot.
		if (waitForUpload && cardStorage.UploadDeck(new DelegateResult(DelegateDeckUploaded), selectedSymbol))
		{
			SetLoader();
			loader.SetFeedbackText(Translations.GetString(1050), false);
		}
		else
		{
			this.changeSubState(SUB_STATE.MAIN);
		}
	}
	
	private void    SetLoader()
	{
		// First use loads the loader prefab from Resources and places it 2 units in z from the
		// camera, shifted by the iPad position adjustment. Later uses move the existing loader to
		// camera position plus z 2 without that adjustment.
		if (loader == null)
		{
			double offset = Camera.main.GetComponent<iPadCameraAdjust>().PositionAdjustment();
			
			GameObject loaderObj = (GameObject) Instantiate( Resources.Load("Support/Loader") );
			loaderObj.transform.position = Camera.mainCamera.transform.position + new Vector3( 0, (float)offset, 2f );
			loader = loaderObj.GetComponent<LoaderIcon>();
			loader.Enable();
		}
		else
		{
			loader.transform.position = Camera.mainCamera.transform.position + new Vector3( 0f, 0f, 2f );
			loader.Enable();
		}
	}
	
	/// <summary>
	/// Upload callback: on error it logs and shows the failure text and refreshes symbol
	/// availability. On success it shows the success text. In both cases it starts the delayed
	/// loader removal and reloads the deck list.
	/// </summary>
	private void     DelegateDeckUploaded(string error)
	{
		if (error != null)
		{
			Debug.Log("Upload failed: " + error);
			loader.SetFeedbackText( Translations.GetString(1302), false );
			deckCreator.SetAllSymbolsAvailability();
		}
		else
		{
			loader.SetFeedbackText( Translations.GetString(1303), false );
		}
		
		StartCoroutine(DelayRemoveLoader());
		ReloadDeckList();
	}
	
	private void    DeleteDeckFromServer()
	{
		SetLoader();
		loader.SetFeedbackText( Translations.GetString(1050), false );
	}
	
	private void    DelegateDeleteDeck(string error)
	{
	}
	
	/// <summary>
	/// After 2 seconds it destroys the loader and nulls the field, so the next SetLoader builds a
	/// new one, then returns to MAIN.
	/// </summary>
	private IEnumerator     DelayRemoveLoader()
	{
		yield return new WaitForSeconds(2.0f);
		Destroy( loader.gameObject );
		loader = null;
		this.changeSubState(SUB_STATE.MAIN);
	}
	
	/// <summary>
	/// Shows a card on the screen in a zoomed view with general information about the card
	/// </summary>
	/// <param name="card"></param>
	public void ZoomInCard(Card card)
	{
		// While zoomedCard is set, further zoom requests are ignored.
		if (this.zoomedCard != null)
			return;
		
		this.zoomedCardView.BringIn(card, ZoomOutFinished);
	}

	public void ZoomOutFinished(bool fadeComplete)
	{
		// Unused assets are only unloaded when the callback reports that the fade finished.
		if (fadeComplete == true)
		{
			Resources.UnloadUnusedAssets();
		}
	}
	
	/// <summary>
	/// Exits the menu.
	/// </summary>
	public void  ExitMenu()
	{
		// Back action order: close an open exit menu, else close an open trash menu, else ask for
		// confirmation if the deck changed, else leave for MAIN without saving.
		if (exitMenuActive)
			HideExitMenu();
		else if (trashMenuActive)
			HideTrashMenu();
		else if (deckEdit.IsDeckChanged())
			ShowExitMenu();
		else
			this.changeSubState(SUB_STATE.MAIN);
	}
	
	public void  HideConfirmMenus()
	{
		HideExitMenu();
		HideTrashMenu();
	}
	
	
	public void  ShowExitMenu()
	{
		// Pulls the back button to z -41, nearer the camera at z -50 than the background at z -15,
		// so it stays reachable over the dimmed background.
		buttonBackTransform.position = new Vector3(buttonBackTransform.position.x, buttonBackTransform.position.y, -41);
		exitMenuActive = true;
		Vector3 trueCamPos = Camera.mainCamera.transform.position;
		double moveUp = Camera.main.GetComponent<iPadCameraAdjust>().PositionAdjustment();
		// The background moves to the camera's x and to its y plus the iPad adjustment, at z -15,
		// and drops to 0.95 opacity to dim the screen under the popup.
		menuBackground.transform.position = new Vector3(trueCamPos.x, trueCamPos.y + (float)moveUp, -15);
		menuBackground.gameObject.GetComponent<MenuBackground>().SetBackgroundOpacity(0.95f);

		darkBgButton.Enable();
		
		popupBg.SetActiveRecursively(true);
		exitMenu.SetActiveRecursively(true);
		// Keeps the menu's default y and z and centres it horizontally at x 0.
		Vector3 move = exitMenuDefaultPosition;
		move.x = 0;
		exitMenu.transform.position = move;
	}
	
	public void  HideExitMenu()
	{
		// Undoes ShowExitMenu: the button depth, background depth and full opacity come back, and
		// the dark button is disabled.
		buttonBackTransform.position = new Vector3(buttonBackTransform.position.x, buttonBackTransform.position.y, buttonBackDefaultZ);
		exitMenuActive = false;
		Vector3 cameraPosition = Camera.mainCamera.transform.position;
		menuBackground.transform.position = new Vector3(cameraPosition.x, cameraPosition.y, backgroundDefaultPosition.z);
		menuBackground.gameObject.GetComponent<MenuBackground>().SetBackgroundOpacity(1f);

		darkBgButton.Disable();

		popupBg.SetActiveRecursively(false);
		exitMenu.SetActiveRecursively(false);
		exitMenu.transform.position = exitMenuDefaultPosition;
	}
	
	public void  TrashMenu()
	{
		// Toggles the trash confirmation based on trashMenuActive.
		if (trashMenuActive)
			HideTrashMenu();
		else
			ShowTrashMenu();
	}
	
	public void  ShowTrashMenu()
	{
		buttonBackTransform.position = new Vector3(buttonBackTransform.position.x, buttonBackTransform.position.y, -41);
		trashMenuActive = true;
		Vector3 trueCamPos = Camera.mainCamera.transform.position;
		double moveUp = Camera.main.GetComponent<iPadCameraAdjust>().PositionAdjustment();
		menuBackground.transform.position = new Vector3(trueCamPos.x, trueCamPos.y + (float)moveUp, -15);
		// Uses 0.98 opacity, a little darker than the exit menu's 0.95.
		menuBackground.gameObject.GetComponent<MenuBackground>().SetBackgroundOpacity(0.98f);

		darkBgButton.Enable();

		popupBg.SetActiveRecursively(true);
		trashMenu.SetActiveRecursively(true);

		Vector3 move = trashMenuDefaultPosition;
		move.x = 0;
		trashMenu.transform.position = move;
	}
	
	public void  HideTrashMenu()
	{
		// Restores the trash button's Awake-time depth, puts the background back under the camera
		// at its default z and full opacity, and resets the menu position.
		buttonTrashTransform.position = new Vector3(buttonTrashTransform.position.x, buttonTrashTransform.position.y, buttonTrashDefaultZ);
		trashMenuActive = false;
		Vector3 cameraPosition = Camera.mainCamera.transform.position;
		menuBackground.transform.position = new Vector3(cameraPosition.x, cameraPosition.y, backgroundDefaultPosition.z);
		menuBackground.gameObject.GetComponent<MenuBackground>().SetBackgroundOpacity(1f);

		darkBgButton.Disable();

		popupBg.SetActiveRecursively(false);
		trashMenu.SetActiveRecursively(false);
		trashMenu.transform.position = trashMenuDefaultPosition;
	}
	
	public void ShowFilterButtons()
	{
	}
	
	public void HideFilterButtons()
	{
	}

	/// <summary>
	/// Creates a new DeckData using the tapped hero symbol. This has to be done in the DeckEditor script
	/// in order to call ChangeSubState.
	/// </summary>
	/// <param name='symbolIndex'>
	/// Symbol index.
	/// </param>
	public void SymbolForNewDeckSelected(int symbolIndex)
	{
		// Stores the symbol before the state change, since enterEditMode reads selectedSymbol when
		// no deck is being edited.
		selectedSymbol = symbolIndex;
		ChangeSubState(DeckEditor.SUB_STATE.EDITING);
	}
	
	public void SetFactionIcons(Faction faction)
	{
		// The right icon shows the pair of the given faction, and the left icon shows the pair of
		// that result. Each is paused on its frame from GetFactionAnimationFrame.
		Faction second = cardStorage.FactionPair(faction);
		PackedSprite uiElementLeft = loyaltyIconLeft.GetComponent<PackedSprite>() as PackedSprite;
		uiElementLeft.PlayAnim("enabled", GetFactionAnimationFrame(cardStorage.FactionPair(second)));
		uiElementLeft.PauseAnim();
		PackedSprite uiElementRight = loyaltyIconRight.GetComponent<PackedSprite>() as PackedSprite;
		uiElementRight.PlayAnim("enabled", GetFactionAnimationFrame(second));
		uiElementRight.PauseAnim();
	}
	
	/// <summary>
	/// Folds PRIMAL into ALCHEMISTS, DOMINION into MYSTICS and NETHER into OSIRIS, so CardSorter
	/// treats each pair as one faction group.
	/// </summary>
	private static Faction CheckFaction(Faction faction)
	{
		if (faction == Faction.PRIMAL)
		{
			faction = Faction.ALCHEMISTS;
		}
		if (faction == Faction.DOMINION)
		{
			faction = Faction.MYSTICS;
		}
		if (faction == Faction.NETHER)
		{
			faction = Faction.OSIRIS;
		}
		return faction;
	}
	
	///<summary>
	/// This function gets called by the card pool & the card deck edit screens.
	/// Order:
	/// 		Faction Switch
	/// 		Hero vs every other card
	/// 		Creature vs Enhancement
	///		Ressource Cost
	/// 		Loyalty Cost
	/// 		Alphabetically
	/// 		Elite vs Normal
	///</summary>
	public static int CardSorter(Card first, Card second)
	{
		//Order faction
		if ( CheckFaction(first.Faction) != CheckFaction(second.Faction))
		{
			// When folded factions differ: with no hero (heroId < 0) the raw enum values decide.
			// Otherwise a card in the hero's folded group sorts first and every other mismatch
			// returns 1.
			int heroId = Instance.deckEdit.Deck.heroId;
			if (heroId < 0) return (int) first.Faction - (int) second.Faction;
			Faction heroFaction = CardManager.GetReferenceCard(heroId).Faction;
			heroFaction = CheckFaction(heroFaction);
			if (CheckFaction(first.Faction) == heroFaction) return -1;
			return 1;
		}
		
		//Order hero first
		if (first is Hero && !(second is Hero))
		{
			return -1;
		}
		if (!(first is Hero) && second is Hero)
		{
			return 1;                
		}
		
		// The sum is 0 when both or neither are creatures, -2 when only first is one, and 2 when
		// only second is one.
		int tmpResult = 0;
		
		//Order creatures first
		tmpResult += (first is Creature) ? -1 : 1;
		tmpResult += (second is Creature) ? 1 : -1;
		if (tmpResult != 0)
			return tmpResult;
		
		//Order cheaper first
		tmpResult = first.ResourceCost - second.ResourceCost;
		if (tmpResult != 0)
			return tmpResult;
		
		//Order lower loyalty cost first
		int firstLoyaltyCost = (first.IsElite) ? first.LoyaltyCost + 1 : first.LoyaltyCost;
		int secondLoyaltyCost = (second.IsElite) ? second.LoyaltyCost + 1 : second.LoyaltyCost;
		tmpResult = firstLoyaltyCost - secondLoyaltyCost;
		if (tmpResult != 0)
			return tmpResult;

		//Order by name
		tmpResult = first.Name.CompareTo(second.Name);
		if (tmpResult != 0)
			return tmpResult;
		
		//Order elite first
		tmpResult = (first.IsElite) ? -1 : 0;
		tmpResult -= (second.IsElite) ? -1 : 0;
		return tmpResult;
	}

	/// <summary>
	/// Passes the deck's current card counts to the pool list so it can refresh its display.
	/// </summary>
	public void CardCountChangedHandler()
	{
		cardPoolEdit.Refresh(deckEdit.CardCounts);
	}
}
