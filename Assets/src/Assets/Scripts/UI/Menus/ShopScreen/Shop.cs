/*
 * Runs the shop screen as a Unity component reached through a static Instance that Awake sets. A
 * sub-state change clears the scroll list and either fills it at once or shows the loader and asks
 * the server through MessageCreator; the matching MoveTo... reply then fills the list only if
 * waitingToMoveToState still names that sub-state. Clicks on list rows come back through callbacks
 * that open the zoomed card view, confirmation popups and purchase, sell or elite-conversion
 * requests, and each server reply updates CardStorage, the influence counter and the visible
 * counts. Fields such as waitingToMoveToState, activeBoosterProduct, activeDeckProduct,
 * cardProducts and vendorPrices carry state from a request to its reply. Tutorial branches hide
 * the back button, set deck prices to zero, grey out some rows and advance TutorialUIController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using Messages;
using Muneris.AppEvent;
using Muneris.VirtualStore;

/// <summary>
/// Contains all the logic for the shop. 
/// </summary>
public class Shop : MonoBehaviour {
    // packed sprites that are attached in the editor
    public PackedSprite influenceIcon;
    /// <summary>
    /// GetSpriteFor hands back whichever sprite is assigned to these fields, so a field left
    /// unassigned in the editor yields null for its ICON value.
    /// </summary>
    public PackedSprite boosterIcon;
    public PackedSprite boosterIconPrimal;
    public PackedSprite boosterIconDominion;
    public PackedSprite boosterIconNether;
    public PackedSprite decksIcon;
    public PackedSprite decksIconBearclaw;
    public PackedSprite decksIconDanann;
    public PackedSprite decksIconZahir;
    public PackedSprite decksIconVril;
    public PackedSprite decksIconOsiris;
    public PackedSprite decksIconDragon;
    public PackedSprite cardsIcon;
    public PackedSprite extrasIcon;
    public PackedSprite bearclawIcon;
    public PackedSprite danannIcon;
    public PackedSprite zahirIcon;
    public PackedSprite vrilIcon;
    public PackedSprite osirisIcon;
    public PackedSprite dragonIcon;
    public PackedSprite heroesIcon;
    public PackedSprite playsetIcon;
    public PackedSprite cardMarketIcon;
    public PackedSprite voucherIcon;
    public PackedSprite subscriptionIcon;

    // influence counter attached in the editor
    public ShopInfluenceCounter influenceCounter;

    // Add the ZoomCardView object in order to work with the shop
    public ZoomedCardView zoomView;

    // BuyDeckButton - ref needed for activating in tutorial
    public UIButton buyDeckButton;

    // attach the View Booster's views GO
    public GameObject boosterViewGO;
    // private pointer to boosterViewPanel
    private ShopBoosterView boosterView;

    // used when a card count is changed
    public MonoBehaviour cardCountChangedHandler;

    // used for displaying vouchers and gift codes
    public ShopVoucherScreen voucherScreen;
  
    private UIButton boosterListViewButton;
    public UIButton boosterListViewButtonGO;

    private const float LIST_Y_OFFSET_DECKVIEW = -4.416667f;

    // shop simple list
    private ShopScrollList shopList;
    /// <summary>
    /// Recorded in Awake and restored by every changeSubState, so each new list starts from the
    /// same local position.
    /// </summary>
    private Vector3 listOrigPos;
    /// <summary>
    /// Recorded in Start and written back to the list by MoveToDecksSubstate before the deck rows
    /// are added.
    /// </summary>
    private Vector2 listOrigViewableArea;

    // loading icon; use "loader" to reference it. It does some inits.
    private LoaderIcon _loader;
    /// <summary>
    /// Fetched through LoaderIcon.Get on first use and cached, so Awake can call DisableLoader
    /// before anything else has touched the loader.
    /// </summary>
    private LoaderIcon loader { get { if (_loader == null) _loader = LoaderIcon.Get(); return _loader; } }
    /// <summary>
    /// EnableLoader calls loader.Start only from the second enable onward; the first enable relies
    /// on the loader's own start-up.
    /// </summary>
    private bool loaderEnabledOnce = false;

    /// <summary>
    /// Filled by DisplayReceivedCards with copies of the cards from the last booster purchase; the
    /// booster open view and MoveToBoosterListViewSubstate both read it.
    /// </summary>
    private List<Card> receivedBoosterCards;

    // buyable products
    private List<PlaysetProduct> playsetProducts;
    /// <summary>
    /// Set when a booster row is clicked; ActiveProductPrice falls back to its price when no card
    /// is shown in the zoom view.
    /// </summary>
    private BoosterProduct activeBoosterProduct;
    /// <summary>
    /// Set by DeckCallback when the buy button of a deck row is pressed, then read by PurchaseDeck
    /// and PurchaseDeckConfirmationDelegate.
    /// </summary>
    private DeckProduct activeDeckProduct;
    /// <summary>
    /// Maps card class to price; filled by the hero shop reply and read by ActiveProductPrice for
    /// the zoomed card, which gives -1 for a class that is not listed here.
    /// </summary>
    public Dictionary<int, int> cardProducts = new Dictionary<int, int>();
    /// <summary>
    /// Replaced by the MY_COLLECTION reply; used for faction totals, per-card sell values and the
    /// sell confirmation text.
    /// </summary>
    private VendorPrices vendorPrices = new VendorPrices();
    /// <summary>
    /// Cached deck list: once it holds entries, STARTER_DECKS builds its rows from it without
    /// asking the server again.
    /// </summary>
    private List<DeckProduct> deckProducts = new List<DeckProduct>();

    /// <summary>
    /// Backing field for CanBuy; it is changed only through that property, whose setter also raises
    /// BuyButtonStateChangedEvent.
    /// </summary>
    private bool canBuy = false;

    /// <summary>
    /// Names the sub-state whose server reply is awaited. Each MoveTo... callback returns at once
    /// if it does not match, so a reply that arrives after LoaderBackButton cleared it, or after
    /// another sub-state was requested, is dropped. FinishedSubstateTransition sets it back to
    /// null.
    /// </summary>
    private SUB_STATE? waitingToMoveToState = null;
    /// <summary>
    /// Raised by OpenWebStore and cleared by CancelledOpeningWebStore, so a URL that arrives after
    /// the player cancelled is ignored.
    /// </summary>
    private bool waitingForURL = false;
    /// <summary>
    /// Set when a store purchase starts and cleared by LoadingStatusChanged, so extra clicks on
    /// influence rows during a purchase do nothing.
    /// </summary>
    private bool influenceCallbackActive = false;
    /// <summary>
    /// Holds the playset faction between the row click and the confirmation popup's answer.
    /// </summary>
    private GameConstants.Faction factionToBuy;

    // Shop related messages
    public delegate void MyCollectionDelayHelper();

    /// <summary>
    /// Screens the shop list can show. Main-list rows carry one of these as their data, and
    /// GetShopListItem(SUB_STATE) compares rows by the enum's integer value.
    /// </summary>
    public enum SUB_STATE {
        MAIN,
        INFLUENCE,
        BOOSTER,
        BOOSTER_OPEN,
        BOOSTER_LIST,
        STARTER_DECKS,
        DECK_VIEW,
        CARD_SHOP,
        HERO_SHOP,
        FACTION_SHOP,
        PLAYSETS,
        VOUCHERS,
        SUBSCRIPTION_SHOP,
        CARD_MARKET,
        EXTRAS,
        MY_COLLECTION
    }

    /// <summary>
    /// changeSubState sets the title header from a translation key per sub-state and clears the sub
    /// header; tutorial code writes the sub header in SetTutorialPrices.
    /// </summary>
    public FontLoader menuSubHeader;
    public FontLoader menuTitleHeader;

    /// <summary>
    /// After a tutorial booster purchase this object is moved out to (200, 200, 200) rather than
    /// deactivated, which lets clicks through again.
    /// </summary>
    public GameObject tutClickDisabler;
    public GameObject tutBgDarkener;

    // private pointer to tutBirdGO
    private GameObject tutBirdGO;
    /// <summary>
    /// Created in Awake only while the shop tutorial runs, with its "bg" child destroyed; Start
    /// places it and the BlinkingText property reads from it.
    /// </summary>
    private GameObject enemyCardCover;
    private GameObject shopBackBtn;
    private TutorialBird tutBird;
    /// <summary>
    /// Makes TutorialBoosterEnd advance the tutorial UI at most once.
    /// </summary>
    private bool tutorialCallBackDone = false;

    // public static event/action 
    public static event Action<SUB_STATE> SubStateChangeEvent = (SUB_STATE a) => { };
    
    // buybutton actions used for buy card or buy des
    public event Action<bool> BuyButtonStateChangedEvent = (bool a) => { };
    /// <summary>
    /// Like BuyButtonStateChangedEvent, these start with empty handlers. The zoom callbacks raise
    /// them to switch the sell and convert buttons.
    /// </summary>
    public event Action<bool> SellButtonStateChangedEvent = (bool a) => { };
    public event Action<bool> ConvertButtonStateChangedEvent = (bool a) => { };

    // Munery related
    private InfluenceProduct currentInfProd;
    private InfluenceProduct[] appleProducts;
    /// <summary>
    /// Created and registered with Muneris when the influence list loads, and removed and nulled
    /// when changeSubState leaves INFLUENCE.
    /// </summary>
    private MunerisProductPurchaseStatusCallback munerisProductPurchaseStatusCallback;
    private MunerisVirtualStoreCallback munerisVirtualStoreCallback;

    //Booster products
    private BoosterProduct[] previousBoosterProducts;

    /// <summary>
    /// Sets Instance first, so any later static call reaches this object. It then finds the booster
    /// view and the list, hides the loader and subscribes to the two PurchaseEnded events, which
    /// OnDisable removes. The last step starts a fresh card download.
    /// </summary>
    private void Awake() {
        // establish singleton instance
        Instance = this;

        // get the View Booster panel
        if (boosterViewGO != null) {
            // The booster view is searched under boosterViewGO; changeSubState calls
            // boosterView.Hide on every change, so this field must be found.
            boosterView = boosterViewGO.transform.GetComponentInChildren<ShopBoosterView>();
        }

        // get the list component. 
        shopList = (ShopScrollList)FindObjectOfType(typeof(ShopScrollList));
        // The list is found anywhere in the scene by type; changeSubState and most builders use
        // shopList without a null check.
        if (shopList != null) {
            listOrigPos = shopList.transform.localPosition;
        }

        // disable the back button in the loader if this is a shop tutorial
        if (TutorialManager.shopTutorialStarted) { 
            // During the shop tutorial the loader offers no cancel button, so the player cannot
            // back out of a loading step.
            loader.DisableCancelButton();
        }

        // This first use of the loader property also looks up and caches the LoaderIcon.
        DisableLoader();

        // needed for managing the enemy card in the tutorial
        if (TutorialManager.shopTutorialStarted) {
            // The cover prefab is loaded from Resources and its "bg" child destroyed at once;
            // Start then moves the cover over the zoomed card frame.
            enemyCardCover = (GameObject)Instantiate(Resources.Load("Tutorial/enemycardcover"));
            Destroy(enemyCardCover.transform.FindChild("bg").gameObject);
        }

        // listen for purchase ended events from muneris
        MunerisProductMessageCallback.PurchaseEnded += LoadingStatusChanged;
        // Both static events feed LoadingStatusChanged, which treats null as success and any other
        // string as text to show in the loader.
        MunerisProductPurchaseStatusCallback.PurchaseEnded += LoadingStatusChanged;

        //Redownload decks/cardpool to let the counters update properly
        CardStorage.Instance.DownloadCardsFromServer();
    }

    // Use this for initialization
    void Start() {
        // Looked up by name once; ShowBackButton and HideBackButton depend on it.
        if(shopBackBtn == null)
            shopBackBtn = GameObject.Find("ShopBackButton");

        if (shopList != null) {
            // The viewable area is stored here and written back when the starter deck list is
            // built.
            listOrigViewableArea = shopList.ViewableArea;
        }
        
        // Start picks the first sub-state. On the shop screen it goes to INFLUENCE when coming
        // back from deck management with buyInfluence set, otherwise to a tutorial-chosen state,
        // otherwise to the state object's InitWithSubstate. In deck management it only polls
        // influence once.
        if (StateMachine.currentState == STATES.ShopScreen) {
            influenceCounter.StartPolling();

            // check if last state was deckmanagement
            if (StateMachine.PreviousState == STATES.DeckManagement && StateMachine.PreviousStateObject<DeckManagement>().buyInfluence) {
                // The previous state object is read as DeckManagement to check whether the player
                // asked to buy influence there.
                ChangeSubState(SUB_STATE.INFLUENCE);
            }
            else if (TutorialManager.shopTutorialStarted) {
                // Disable rest of input
                KeyboardInput.allowInput = false;

                // Add the tutorial layout
                // Add the bird
                tutBirdGO = (GameObject)Instantiate(Resources.Load("Tutorial/bird"));
                // The bird's TutorialBird component is kept for hiding the bird later during the
                // booster tutorial.
                tutBird = tutBirdGO.GetComponentInChildren<TutorialBird>();
               
                TutorialUIController.Instance.SetTutorialUI();

                // put the enemy card over the zoomcardframe
                enemyCardCover.transform.position = new Vector3(0.0f, -19.6f, -15.0f);
                
                // SHOP_STARTER and MY_COLLECTION begin on the main list and SHOP_BOOSTER goes
                // straight to the booster list; any other tutorial step makes no ChangeSubState
                // call here.
                if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.SHOP_STARTER) {
                    ChangeSubState(SUB_STATE.MAIN);
                }
                else if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.SHOP_BOOSTER) {
                    ChangeSubState(SUB_STATE.BOOSTER);
                }
                else if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.MY_COLLECTION) {
                    ChangeSubState(SUB_STATE.MAIN);
                }
            }
            else {
                // determine substate to start in from the shop statemachine.
                ShopScreen state = StateMachine.currentStateObject as ShopScreen;
                // The current state object is cast with as, so the branch expects the shop screen
                // state to be a ShopScreen.
                ChangeSubState(state.InitWithSubstate);

                // reset the state so that when rotating to portrait later, the screen won't think we're
                // still in the middle of a deck purchase process
                state.InitWithSubstate = SUB_STATE.MAIN;
            }
        }
        else if (StateMachine.currentState == STATES.DeckManagement) {
            // Outside the shop screen, such as in deck management, influence is fetched once
            // rather than polled.
            influenceCounter.PollServerForInfluenceOnce();
        }
    }

    /// <summary>
    /// Removes the two handlers added in Awake, so purchase-end events raised while the shop is
    /// disabled do not reach LoadingStatusChanged.
    /// </summary>
    void OnDisable() {
        MunerisProductMessageCallback.PurchaseEnded -= LoadingStatusChanged;
        MunerisProductPurchaseStatusCallback.PurchaseEnded -= LoadingStatusChanged;
    }

    // If this is turned off, the singleton will no longer be accessible so null it out
    public static Shop Instance { get; private set; }

    #region Substate changing

    // call when destroying this object so its references are retracted
    public static void Release() {
        // After this, ChangeSubState and any other use of Instance fail until a new Shop runs
        // Awake.
        Instance = null;
    }

    /// <summary>
    /// Static entry point that forwards to the current Instance; it needs Awake to have run and
    /// Release not to have been called.
    /// </summary>
    public static void ChangeSubState(SUB_STATE newSubState) {
        Instance.changeSubState(newSubState);
    }

    /// <summary>
    /// Written only at the end of changeSubState, so during the switch it still holds the previous
    /// sub-state; before the first change it reads as MAIN, the enum's first value.
    /// </summary>
    public SUB_STATE SubState {
        get;
        private set;
    }

    private void changeSubState(SUB_STATE newSubState) {
        changeSubState(newSubState, null);
    }

    /// <summary>
    /// The steps run in this order: Muneris cleanup when leaving INFLUENCE, hide the booster view,
    /// raise SubStateChangeEvent, clear and reposition the list, disable the voucher screen, then
    /// run the case for the new state. States that need server data start a request and set
    /// waitingToMoveToState, and their reply fills the list later. States built locally fill the
    /// list before SubState is assigned.
    /// </summary>
    private void changeSubState(SUB_STATE newSubState, object param) {

        // Do muneris cleanup
        if (SubState == SUB_STATE.INFLUENCE) {
            // Have to destroy the muneris callbacks that we generated
            Muneris.Muneris.RemoveCallback(munerisProductPurchaseStatusCallback);
            Muneris.Muneris.RemoveCallback(munerisVirtualStoreCallback);
            munerisProductPurchaseStatusCallback = null;
            munerisVirtualStoreCallback = null;
        }

        // hide the booster screen if currently active
        boosterView.Hide(true, true);

        // broadcast message about state change
        SubStateChangeEvent(newSubState);

        // initialize the new substate
        shopList.ClearList();
        // Undoes any movement of the list from the previous sub-state before new rows are added.
        shopList.transform.localPosition = listOrigPos;

        // always disable voucher screen when moving to a state. if this turns out to be the state we want,
        // it's moved to again based on check of waiting_to_move_to_state.
        voucherScreen.Disable();

        // A MoveTo... reply that reports an error calls back into changeSubState(MAIN), so this
        // switch can run again while an earlier request's reply is being handled.
        switch (newSubState) {
            case SUB_STATE.MAIN:
                menuTitleHeader.SetString(1370);
                menuSubHeader.SetString(string.Empty);
                MoveToMainSubstate(param);
                break;

            case SUB_STATE.INFLUENCE:
                menuTitleHeader.SetString(1089);
                menuSubHeader.SetString(string.Empty);
                EnableLoader(Translations.GetString(1110));
                loader.EnableCancelButton(LoaderBackButton);
                MessageCreator._GetInfluenceProducts(MoveToInfluenceSubstate);
                // Set after the request is sent; the reply is accepted only while this value still
                // reads INFLUENCE.
                waitingToMoveToState = SUB_STATE.INFLUENCE;
                break;

            case SUB_STATE.BOOSTER:
                menuTitleHeader.SetString(1092);
                menuSubHeader.SetString(string.Empty);
                EnableLoader(Translations.GetString(1110));
                if (!TutorialManager.shopTutorialStarted) {
                    loader.EnableCancelButton(LoaderBackButton);
                }
                MessageCreator._GetBoosterProducts(MoveToBoosterSubstate);
                waitingToMoveToState = SUB_STATE.BOOSTER;
                break;

            case SUB_STATE.BOOSTER_OPEN:
                menuTitleHeader.SetString(1598);
                menuSubHeader.SetString(string.Empty);
                // Not really a substate, just open booster view.
                // Temporarily disallow return to list
                boosterView.showBackButton = false;
                // No rows are built and no server call is made; ShowBoosterListView switches
                // showBackButton back on when it returns here from the list.
                break;

            case SUB_STATE.BOOSTER_LIST:
                menuTitleHeader.SetString(1598);
                menuSubHeader.SetString(string.Empty);
                // MoveToBoosterListViewSubstate ignores param and reads receivedBoosterCards
                // instead.
                MoveToBoosterListViewSubstate(param);
                break;

            case SUB_STATE.STARTER_DECKS:
                menuTitleHeader.SetString(1094);
                menuSubHeader.SetString(string.Empty);
                // Assigned before either branch because the cached branch calls
                // MoveToDecksSubstate at once, and that callback returns early unless this value
                // is already STARTER_DECKS.
                waitingToMoveToState = SUB_STATE.STARTER_DECKS;
                // The deck products are requested only while the cache is empty; later visits
                // reuse deckProducts.
                if (deckProducts.Count == 0) {
                    EnableLoader(Translations.GetString(1122));
                    if (!TutorialManager.shopTutorialStarted) {
                        loader.EnableCancelButton(LoaderBackButton);
                    }
                    MessageCreator._GetDeckProducts(MoveToDecksSubstate);
                    waitingToMoveToState = SUB_STATE.STARTER_DECKS;
                }
                else {
                    // With a filled cache the null products argument is never read, because
                    // MoveToDecksSubstate keeps deckProducts when it is not empty.
                    MoveToDecksSubstate(null,null);
                }                
               
                break;

            case SUB_STATE.DECK_VIEW:
                menuSubHeader.SetString(string.Empty);
                // A param that is not a DeckProduct becomes null here, and MoveToDeckViewSubstate
                // then returns without adding rows or calling FinishedSubstateTransition.
                MoveToDeckViewSubstate(param as DeckProduct);
                break;

            case SUB_STATE.HERO_SHOP:
                menuTitleHeader.SetString(1221);
                menuSubHeader.SetString(string.Empty);
                EnableLoader(Translations.GetString(1122));
                loader.EnableCancelButton(LoaderBackButton);
                MessageCreator._GetCardProducts(MoveToCardShopHeroesSubstate);
                waitingToMoveToState = SUB_STATE.HERO_SHOP;
                break;

            case SUB_STATE.FACTION_SHOP:
                menuSubHeader.SetString(string.Empty);
                // param must be a boxed GameConstants.Faction, since MoveToCardShopFactionSubstate
                // casts it directly.
                MoveToCardShopFactionSubstate(param);
                break;

            case SUB_STATE.MY_COLLECTION:
                menuSubHeader.SetString(string.Empty);
                EnableLoader(Translations.GetString(1122));
                // In the MY_COLLECTION tutorial step the loader offers no cancel button.
                if (TutorialManager.Instance.CurrentTutorial != TutorialManager.TutorialProgress.MY_COLLECTION) {
                    loader.EnableCancelButton(LoaderBackButton);
                }
                MessageCreator._GetVendorPrices(MoveToCardShopMyCollectionSubstate);
                waitingToMoveToState = SUB_STATE.MY_COLLECTION;
                break;

            case SUB_STATE.EXTRAS:
                menuSubHeader.SetString(string.Empty);
                MoveToExtrasSubstate(param);
                break;

            // currently not supported through the server slave server
            case SUB_STATE.CARD_MARKET:
                // Only logs; the list stays cleared and SubState still becomes CARD_MARKET.
                Debug.LogError("Card trading not implemented");
                break;

            case SUB_STATE.VOUCHERS:
                menuTitleHeader.SetString(1702);
                menuSubHeader.SetString(string.Empty);
                waitingToMoveToState = SUB_STATE.VOUCHERS;
                // Runs at once with no error, so the voucher screen is enabled within this same
                // call.
                MoveToVoucherSubstate(null);
                break;

            // not supported right now
            case SUB_STATE.SUBSCRIPTION_SHOP:
                Debug.LogError("Subscription not implemented");
                break;

            default:
                // Reached by CARD_SHOP and PLAYSETS, which have no case of their own.
                Debug.LogError("Unknown substate");
                break;
        }

        // assign current substate (is modified in substate switch funcs sometimes)
        SubState = newSubState;
    }

    /// <summary>
    /// Adds six fixed rows in display order. Each row carries a SUB_STATE as data, and MainCallback
    /// turns a click into ChangeSubState with that value. The alternation flags are written out by
    /// hand here rather than toggled in a loop.
    /// </summary>
    private void MoveToMainSubstate(object param) {        
        // main shop items - the order how these items are added inits the list in that order.        
        shopList.AddItem(
            Translations.GetString(1089),
            Translations.GetString(1091),
            string.Empty,
            GetSpriteFor(ICON.INFLUENCE),
            0, 0,
            MainCallback,
            SUB_STATE.INFLUENCE, null, false);

        shopList.AddItem(
            Translations.GetString(1092),
            Translations.GetString(1093),
            string.Empty,
            GetSpriteFor(ICON.BOOSTER),
            0, 0,
            MainCallback,
            SUB_STATE.BOOSTER,null, true);

        shopList.AddItem(
            Translations.GetString(1094),
            Translations.GetString(1095),
            string.Empty,
            GetSpriteFor(ICON.DECKS),
            0, 0,
            MainCallback,
            SUB_STATE.STARTER_DECKS,null, false);        

        shopList.AddItem(Translations.GetString(1221),
                         Translations.GetString(1641),
                         string.Empty,
                         GetSpriteFor(ICON.HEROES),
                         0, 0,
                         MainCallback,
                         SUB_STATE.HERO_SHOP,null,true);

        shopList.AddItem(Translations.GetString(1702),
                         Translations.GetString(1711),
                         string.Empty,
                         GetSpriteFor(ICON.VOUCHER),
                         0, 0,
                         MainCallback,
                         SUB_STATE.VOUCHERS, null, false);

        // This row uses the card market icon and texts but its data is MY_COLLECTION, so clicking
        // it opens the collection faction list.
        shopList.AddItem(Translations.GetString(1734),
                         Translations.GetString(1736),
                         string.Empty,
                         GetSpriteFor(ICON.CARD_MARKET),
                         0, 0,
                         MainCallback,
                         SUB_STATE.MY_COLLECTION, null, false);

        // if the tuto is began, hide the back button and update the tuto
        if (TutorialManager.shopTutorialStarted) {
            
            // my collection msgs
            if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.SHOP_STARTER) { 
                // In the SHOP_STARTER step the back button is hidden, so the player has to go
                // through the deck purchase.
                HideBackButton();
            }
            
            if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.MY_COLLECTION) {
                TutorialUIController.Instance.SetTutorialUI(); 
                
                // hide back button, not needed
                HideBackButton();   
            }
        }

        // The analytics event is sent before FinishedSubstateTransition hides the loader and
        // refreshes influence.
        EventReporter.ReportEvent("SHOP_MOVE_TO_SHOP_MAIN");

        FinishedSubstateTransition();
    }

    #region Webstore

    /// <summary>
    /// Returns an empty list with capacity 1; it is passed as the parameter list of the web store
    /// URL request.
    /// </summary>
    private List<string> GetWebStoreParameters() {
        List<string> webStoreParameters = new List<string>(1);
        return webStoreParameters;
    }

    /// <summary>
    /// The void with data and tag is only here for SimplePopup delegate's sake. Do not use.
    /// </summary>
    public void OpenWebStore(object data, int tag) {
        // Both arguments are ignored; the signature only matches the SimplePopup click delegate.
        OpenWebStore();
    }

    /// <summary>
    /// Shows the loader with a cancel hook, requests the URL and raises waitingForURL, which
    /// ReceiveWebStoreURL checks before acting.
    /// </summary>
    public void OpenWebStore() {
        EnableLoader(Translations.GetString(1108));
        loader.EnableCancelButton(CancelledOpeningWebStore);
        MessageCreator._GetWebStoreURL(ReceiveWebStoreURL, GetWebStoreParameters());
        waitingForURL = true;
    }

    /// <summary>
    /// Clearing the flag makes a late URL reply return early in ReceiveWebStoreURL; the list is
    /// then rebuilt as MAIN.
    /// </summary>
    private void CancelledOpeningWebStore() {
        waitingForURL = false;
        changeSubState(SUB_STATE.MAIN);
    }

    /// <summary>
    /// A reply after cancellation is ignored. A null URL or any error shows "Failed" in the loader
    /// for three seconds through LoadingStatusChanged. Otherwise the loader shows success, the URL
    /// is opened, and the list goes back to MAIN only if the shop screen is still the current
    /// state.
    /// </summary>
    private void ReceiveWebStoreURL(string error, string url) {
        if (!waitingForURL) {
            return;
        }
        // A null error with a null URL is also treated as a failure.
        if (url == null || error != null) {
            LoadingStatusChanged("Failed");
            return;
        }
        Debug.Log("Received URL: " + url);
        LoadingStatusChanged(null);
        MainSupport.OpenURL(url);

        // The state check keeps the shop from rebuilding its list when the state machine has
        // already moved to another screen.
        if (StateMachine.currentState == STATES.ShopScreen) {
            changeSubState(SUB_STATE.MAIN);
        }
    }

    #endregion // Webstore

    #region Influence

    /// <summary>
    /// Accepts the influence product list only while INFLUENCE is awaited, and goes back to MAIN on
    /// error. It then registers the Muneris callbacks and queries the store's product packages,
    /// adds the fixed Joywall row and adds one row per server product in the order received.
    /// </summary>
    private void MoveToInfluenceSubstate(string error, InfluenceProduct[] products) {
        Debug.Log("Got influenceproducts from the server");
        if (waitingToMoveToState != SUB_STATE.INFLUENCE) {
            Debug.Log("waitingToMoveToState != SUB_STATE.INFLUENCE");
            return;
        }
        if (error != null) {
            Debug.Log("Error = " + error);
            changeSubState(SUB_STATE.MAIN);
            return;
        }

        // register the muneris callbacks and query the product packages
        munerisVirtualStoreCallback = new MunerisVirtualStoreCallback();
        munerisProductPurchaseStatusCallback = new MunerisProductPurchaseStatusCallback();
        Muneris.Muneris.AddCallback(munerisVirtualStoreCallback);
        Muneris.Muneris.AddCallback(munerisProductPurchaseStatusCallback);
        Debug.Log("Querying product packages from Muneris");
        VirtualStore.QueryProductPackages();

        // The first row carries no data and calls JoywallInfluenceCallback, which only reports an
        // app event.
        shopList.AddItem(Translations.GetString(1321),
                         Translations.GetString(1322),
                         string.Empty,
                         GetSpriteFor(ICON.INFLUENCE),
                         0, 0,
                         JoywallInfluenceCallback,
                         null, null, false);

        // add influence offers
        bool alt = false;
        foreach (InfluenceProduct prod in products) {
            // Amounts above 9999 use the "### ### ###" custom format and are trimmed, so 25000
            // becomes "25 000" and 1234567 becomes "1 234 567"; 9999 and below are printed
            // plainly.
            string amount = prod.amount > 9999 ? prod.amount.ToString("### ### ###").Trim() : prod.amount.ToString();
            string desc = string.Empty;

            if (prod.bonus > 0) {
                // With a bonus, the description shows the base part first: amount 1200 with bonus
                // 200 gives "1000 ~" followed by the product's color value, then "+ 200" and a
                // translated word.
                desc = (prod.amount - prod.bonus) + " ~" + prod.color + " + " + prod.bonus + " " + Translations.GetString(1647);
            }

            // The price is shown with a "$" prefix, and the product object is the row's data for
            // InfluenceCallback.
            shopList.AddItem(amount + " " + Translations.GetString(1089), desc, "$" + prod.price, GetSpriteFor(ICON.INFLUENCE),
                             0, 0, InfluenceCallback, prod, null, alt);
            alt = !alt;
        }
        
        EventReporter.ReportEvent("SHOP_MOVE_TO_INFLUENCE_SHOP");

        FinishedSubstateTransition();
    }

    #endregion // Influence

    #region Booster

    /// <summary>
    /// Accepts booster products only while BOOSTER is awaited, and goes back to MAIN on error. It
    /// keeps the array in previousBoosterProducts and adds one row per product, with name,
    /// description and icon chosen by its alliance string. In the booster tutorial it hides the
    /// back button and disables the nether row.
    /// </summary>
    private void MoveToBoosterSubstate(string error, BoosterProduct[] products) {
        if (waitingToMoveToState != SUB_STATE.BOOSTER) {
            return;
        }
        if (error != null) {
            changeSubState(SUB_STATE.MAIN);
            return;
        }

        // remove influence and back button if this is the tut booster
        if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.SHOP_BOOSTER && TutorialManager.shopTutorialStarted){
            HideBackButton();
        }

        // Kept so that booster purchase errors can pass the same array back to
        // MoveToBoosterSubstate.
        previousBoosterProducts = products;

        bool alt = false;
        foreach (BoosterProduct prod in products) {
            string name = prod.name;
            string description = string.Empty;
            // An alliance other than the three known strings keeps the server's name, an empty
            // description and the primal icon.
            ICON icon = ICON.BOOSTER_PRIMAL;

            if (prod.alliance == "primal") {
                icon = ICON.BOOSTER_PRIMAL;
                name = Translations.GetString(1112);
                description = Translations.GetString(1223) + " & " + Translations.GetString(1224);
            }
            else if (prod.alliance == "dominion") {
                icon = ICON.BOOSTER_DOMINION;
                name = Translations.GetString(1113);
                description = Translations.GetString(1225) + " & " + Translations.GetString(1226);
            }
            else if (prod.alliance == "nether") {
                icon = ICON.BOOSTER_NETHER;
                name = Translations.GetString(1642);
                description = Translations.GetString(1228) + " & " + Translations.GetString(1227);
            }

            // card pool message
            int cardAmount = prod.common + prod.uncommon + prod.rare;
            string detailText = Translations.GetString(1645, cardAmount);
            string extendedDetailText = Translations.GetString(1646, prod.common, prod.uncommon, prod.rare);
            
            shopList.AddItem(name, // name
                             description, // description
                             prod.price + " ~", // value
                             detailText, //Card pool
                             extendedDetailText, //Card Pool 2
                             GetSpriteFor(icon),
                             0, 0, // count
                             BoosterCallback,
                             prod, null, alt, 1);
            alt = !alt;
        }

        // TUTORIAL -> Disable NETHER items
        if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.SHOP_BOOSTER && TutorialManager.shopTutorialStarted) {
            // During the booster tutorial the nether booster row is greyed and loses its click
            // handlers.
            DisableNetherItems();
        }
        
        EventReporter.ReportEvent("SHOP_MOVE_TO_BOOSTER_SHOP");

        FinishedSubstateTransition();
    }

    #endregion // Booster

    #region Booster List View

    /// <summary>
    /// Called when switching to the Open Booster View. Fed the new cards into the List View, which in reality is the
    /// whole main menu screen.
    /// </summary>
    private void MoveToBoosterListViewSubstate(object param) {
        boosterView.Hide(false, true);

        // this is necessary to guarantee that the next view will display a back button.
        ShowBackButton();

        // The list is built from receivedBoosterCards rather than param; each row shows the card's
        // pool count and opens the view-only zoom, which hides the buy button.
        List<Card> cardsToList = receivedBoosterCards;
        bool alt = false;

        for (int c = 0; c < cardsToList.Count; c++) {

            Card card = cardsToList[c];
            int count = 0;
            try {
                // A card class unknown to the pool makes GetCardCountFromPool throw; the empty
                // catch leaves the count at 0.
                count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
            } catch { } // No such card class
            GameObject prefab = CardToPrefab.GetMiniCardInstanceForMenus(card, false, true);
            shopList.AddItem(
                    Translations.GetString(card.NameKey),
                    string.Empty, string.Empty,
                    prefab,
                    0, count,
                    CardShopViewCardCallback,
                    card, card, alt);
            alt = !alt;
        }

        FinishedSubstateTransition();
    }

    #endregion // Booster List View

    #region Vouchers

    /// <summary>
    /// Runs only while VOUCHERS is awaited; changeSubState calls it directly with a null error, so
    /// normally it just enables the voucher screen and finishes the transition.
    /// </summary>
    private void MoveToVoucherSubstate(string error) {
        if (waitingToMoveToState != SUB_STATE.VOUCHERS) {
            return;
        }
        if (error != null) {
            changeSubState(SUB_STATE.MAIN);
            return;
        }

        voucherScreen.Enable();

        EventReporter.ReportEvent("SHOP_MOVE_TO_GIFT_CODES");

        FinishedSubstateTransition();
    }

    #endregion // Vouchers

    #region Deck Shop

    /// <summary>
    /// Accepts deck products only while STARTER_DECKS is awaited, and goes back to MAIN on error.
    /// It always builds rows from the deckProducts cache rather than from the argument, with the
    /// icon chosen by product ID. In the SHOP_STARTER tutorial it hides the back button, sets four
    /// deck prices to zero and disables the Osiris and Dragon rows.
    /// </summary>
    private void MoveToDecksSubstate(string error, List<DeckProduct> products) {
        if (waitingToMoveToState != SUB_STATE.STARTER_DECKS) {
            return;
        }
        if (error != null) {
            changeSubState(SUB_STATE.MAIN);
            return;
        }

        // The argument is adopted only when the cache is empty, so a later reply does not replace
        // the first deck list.
        if(deckProducts.Count == 0)
            deckProducts = products;
        
        // remove back button if its tutorial required deck shop
        if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.SHOP_STARTER && TutorialManager.shopTutorialStarted) {
            HideBackButton();
        }

        // Restores the viewable area recorded in Start before the deck rows are added.
        shopList.ViewableArea = listOrigViewableArea;

        bool alt = false;
        foreach (DeckProduct prod in deckProducts) {
            // A product ID that matches none of the six names keeps the bearclaw deck icon.
            ICON icon = ICON.DECK_BEARCLAW;

            if (prod.productID == "Servants of the Bear") {
                icon = ICON.DECK_BEARCLAW;
            }
            else if (prod.productID == "Danann Faeriefolk") {
                icon = ICON.DECK_DANANN;
            }
            else if (prod.productID == "Zahir Apprentices") {
                icon = ICON.DECK_ZAHIR;
            }
            else if (prod.productID == "Vril Mob") {
                icon = ICON.DECK_VRIL;
            }
            else if (prod.productID == "Sons of Osiris") {
                icon = ICON.DECK_OSIRIS;
            }
            else if (prod.productID == "Dragon Enclave") {
                icon = ICON.DECK_DRAGON;
            }
            // Name and description come from the product's translation keys, while the icon is
            // picked by the raw productID string.
            string name = Translations.GetString(prod.productIDKey);
            string descr = Translations.GetString(prod.descriptionKey);

            shopList.AddItem(name, 
                             descr,
                             prod.price + " ~",
                             GetSpriteFor(icon),
                             0, 0,
                             DeckCallback,
                             prod, null, alt, 2);
            alt = !alt;
        }

        // TUTORIAL
        if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.SHOP_STARTER && TutorialManager.shopTutorialStarted) {
            // SetTutorialPrices looks up four decks by product ID and sets their shown price to 0;
            // those rows must exist in the list just built.
            SetTutorialPrices(SUB_STATE.STARTER_DECKS);
            DisableNetherItems();
        }

        EventReporter.ReportEvent("SHOP_MOVE_TO_DECK_SHOP");

        FinishedSubstateTransition();
    }

    #endregion // Deck Shop

    #region Deck View

    private void MoveToDeckViewSubstate(DeckProduct deckProduct) {
        // do this to create a new instance of the card
        if (deckProduct == null) {
            return;
        }

        if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.SHOP_STARTER && TutorialManager.shopTutorialStarted) {
            ShowBackButton();
        }

        // Works on a copy of the hero card obtained from the deck's hero value cast to a card
        // class.
        Card hero = CardManager.GetCopyOfCard((int)deckProduct.hero);

        // HERO
        GameObject prefab = CardToPrefab.GetMiniCardInstanceForMenus(hero, false, true);
        int heroCardCount = 0; 

        try {
            heroCardCount = CardStorage.Instance.GetCardCountFromPool(hero.CardClass);
        } catch { } // No such card class

        shopList.AddItem(Translations.GetString(hero.NameKey).ToUpper(),
                         string.Empty,
                         string.Empty,
                         prefab,
                         0, heroCardCount,
                         CardShopViewCardCallback,
                         hero, hero);

        // CREATURES, INCLUDING MULTIPLE ONES LIKE 2x SHESHEP
        List<Card> creatures = new List<Card>();

        foreach (int cardClass in deckProduct.cards) {
            Card card = CardManager.GetCopyOfCard((int)cardClass);
            creatures.Add(card);
        }

        // Orders cards of the hero's faction first, then creatures before other cards, then by
        // name. For a hero of faction A, an A creature named "Bat" comes before an A spell named
        // "Ant", and both come before a creature of another faction.
        Comparison<Card> comp = delegate(Card first, Card second) {
            // Sort same faction before anything else
            if (first.Faction == hero.Faction && second.Faction != hero.Faction) {
                return -1;
            }
            else if (second.Faction == hero.Faction && first.Faction != hero.Faction) {
                return 1;
            }            
            else if (first is Creature && !(second is Creature)) {
                return -1;
            }
            else if (second is Creature && !(first is Creature)) {
                return 1;
            }
            return first.Name.CompareTo(second.Name);
        };

        creatures.Sort(comp);

        int counter = 1;
        bool alt = false;
        // Duplicates are collapsed into one row per run of equal card classes, so the count relies
        // on the sort having placed copies next to each other. For the sorted list [X, X, Y]: at
        // c=0 the next card is X, so counter becomes 2; at c=1 the next is Y, so X is added as
        // "x2" and counter resets to 1; at c=2 there is no next card, so Y is added as "x1".
        for (int c = 0; c < creatures.Count; c++) {
        
            Card card = creatures[c];
            Card next = null;
            if (c + 1 < creatures.Count) {
                next = creatures[c + 1];
            }

            // check if the next card is the same card class
            if (next != null && card.CardClass == next.CardClass) {
                // The row is written only at the last copy of a run, so the counter holds the run
                // length at that point.
                counter++;
            }
            else {
                int count = 0;
                try {
                    count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
                } catch { } // No such card class
                prefab = CardToPrefab.GetMiniCardInstanceForMenus(card, false, true);
                shopList.AddItem(Translations.GetString(card.NameKey).ToUpper(),
                                 string.Empty, "x" + counter,
                                 prefab,
                                 0, count,
                                 CardShopViewCardCallback,
                                 card, card, alt);
                alt = !alt;

                // reset this counter after adding the card
                counter = 1;
            }
        }

        // TUTORIAL
        if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.SHOP_STARTER && TutorialManager.shopTutorialStarted) {
            SetTutorialPrices(SUB_STATE.DECK_VIEW);
        }

        // The deck's productID is sent with the analytics event as the deck name.
        EventReporter.ReportEvent("SHOP_VIEW_DECK", true, false, "Deck Name", deckProduct.productID);

        FinishedSubstateTransition();
    }

    #endregion // Deck View

    #region Card Shop: Hero Shop

    /// <summary>
    /// Stores the prices of the cards for sale.
    /// </summary>
    public void UpdateCardProducts(string error, CardProduct[] products) {
        // Stores prices for a HERO_SHOP reply without building rows; it accepts the reply only
        // while HERO_SHOP is awaited, clears the map and finishes by hiding the loader and
        // clearing waitingToMoveToState.
        if (waitingToMoveToState != SUB_STATE.HERO_SHOP) {
            return;
        }
        if (error != null) {
            changeSubState(SUB_STATE.MAIN);
            return;
        }

        // cardclass -> price
        cardProducts.Clear();
        // Dictionary.Add throws if the reply lists the same card class twice, because the map was
        // cleared just before.
        foreach (CardProduct product in products) {
            cardProducts.Add(product.cardClass, product.price);
        }

        DisableLoader();

        waitingToMoveToState = null;
    }

    /// <summary>
    /// Builds the hero list from the card products reply, writes each price into cardProducts and
    /// adds a row only for products whose class matches a known hero. Rows follow the product
    /// order, and each hero row opens the buying zoom view.
    /// </summary>
    private void MoveToCardShopHeroesSubstate(string error, CardProduct[] products) {
        if (waitingToMoveToState != SUB_STATE.HERO_SHOP) {
            return;
        }
        if (error != null) {
            changeSubState(SUB_STATE.MAIN);
            return;
        }

        // The heroes are then sorted by faction name, and by hero name within the same faction,
        // with string.Compare; the rows still follow the order of the products.
        List<Hero> heroes = CardManager.GetAllHeroes();

        // alphabetically sort the individual heroes
        heroes.Sort(delegate(Hero a, Hero b) {
            // The faction names are compared in their form from GetNameForFaction with a false
            // second argument.
            string faction1 = GameConstants.GetNameForFaction(a.Faction, false);
            string faction2 = GameConstants.GetNameForFaction(b.Faction, false);
            if (a.Faction == b.Faction) {
                faction1 = a.Name;
                faction2 = b.Name;
            }
            return string.Compare(faction1, faction2);
        });

        bool alt = false;

        // The indexer overwrites any earlier price, so repeated or stale entries don't throw here,
        // and the buy button's price check reads the new value.
        foreach (CardProduct product in products) {
            cardProducts[product.cardClass] = product.price; // the price the buy button checks
            foreach (Hero hero in heroes) {
                if (hero.CardClass == product.cardClass) {
                    //Default values for subTitle and SubValue(string)
                    string subTitle = string.Empty;
                    int cardCount;
                    try {
                      cardCount = CardStorage.Instance.GetCardCountFromPool(hero.CardClass);
                    } catch { // No such card class
                      cardCount = 0;
                    }
                    // Hero ownership is shown as 0 or 1; for example, a pool count of 3 shows as
                    // 1.
                    cardCount = Mathf.Clamp(cardCount, 0, 1);

                    //get the prefab
                    var prefab = CardToPrefab.GetMiniCardInstanceForMenus(hero, false, true);       

                    shopList.AddItem(Translations.GetString(hero.NameKey).ToUpper(),
                        subTitle,
                        product.price + " ~",
                        prefab,
                        0, cardCount,
                        CardShopShowCardCallback,
                        hero, hero, alt);
                    alt = !alt;
                }
            }
        }

        EventReporter.ReportEvent("SHOP_MOVE_TO_HEROES_SHOP");

        FinishedSubstateTransition();
    }

    #endregion // Card Shop: Hero Shop

    #region Card Shop: Faction List

    /// <summary>
    /// Accepts vendor prices only while MY_COLLECTION is awaited, and goes back to MAIN on error.
    /// It stores the prices, then totals the sell value and card count per faction over the whole
    /// pool, skipping heroes. It adds one row per faction in a fixed order of six factions, only
    /// for factions that own cards, and each row opens that faction's card list.
    /// </summary>
    private void MoveToCardShopMyCollectionSubstate(string error, VendorPrices prices) {
        if (waitingToMoveToState != SUB_STATE.MY_COLLECTION) {
            return;
        }
        if (error != null) {
            changeSubState(SUB_STATE.MAIN);
            return;
        }

        vendorPrices = prices;

        // For example, a faction holding 3 cards priced 5 and 2 cards priced 20 gets an influence
        // sum of 3*5 + 2*20 = 55 and a count of 5, shown as "+55~".
        Dictionary<GameConstants.Faction, int> influenceSums = new Dictionary<GameConstants.Faction, int>();
        Dictionary<GameConstants.Faction, int> factionCounts = new Dictionary<GameConstants.Faction, int>();

        // Keys are card classes and values are how many of each the player owns.
        Dictionary<int, int> cardPool = CardStorage.Instance.GetCardPool();
        foreach (KeyValuePair<int, int> line in cardPool) {
            int cardClass = line.Key;
            int count = line.Value;
            Card card = CardManager.GetReferenceCard(cardClass);
            if (card is Hero) {
                continue;
            }
            // The vendor price depends on the card's rarity and whether it is elite.
            int price = vendorPrices.GetPrice(card.Rarity, card.IsElite);
            influenceSums.AddOrIncrement(card.Faction, price * count);
            factionCounts.AddOrIncrement(card.Faction, count);
        }

        // This starting value is overwritten before each faction block and is never read as it
        // stands.
        GameConstants.Faction faction = GameConstants.Faction.ALCHEMISTS;
        string descriptionFormat = Translations.GetString(1118);
        string description = string.Empty;
        // Produces values such as "+55~" for a sum of 55.
        string valueFormat = "+{0}~";
        string value = string.Empty;
        // The row's data is its faction, and this callback passes it on as the FACTION_SHOP
        // parameter.
        ShopClickCallback callback = (object data, int tag) => {
            changeSubState(SUB_STATE.FACTION_SHOP, data);
        };

        faction = GameConstants.Faction.MYSTICS;
        // The two dictionaries are filled together in the loop above, so a faction appears in both
        // or in neither.
        if (influenceSums.ContainsKey(faction) && factionCounts.ContainsKey(faction)) {
            value = string.Format(valueFormat, influenceSums[faction]);
            description = string.Format(descriptionFormat, factionCounts[faction]);
            shopList.AddItem(Translations.GetString(1223),
                             description,
                             value,
                             GetSpriteFor(ICON.BEARCLAW),
                             0, 0,
                             callback,
                             faction, null, true);
        }

        faction = GameConstants.Faction.COVENANT;
        if (influenceSums.ContainsKey(faction) && factionCounts.ContainsKey(faction)) {
            value = string.Format(valueFormat, influenceSums[faction]);
            description = string.Format(descriptionFormat, factionCounts[faction]);
            shopList.AddItem(Translations.GetString(1224),
                             description,
                             value,
                             GetSpriteFor(ICON.DANANN),
                             0, 0,
                             callback,
                             faction, null, false);
        }

        faction = GameConstants.Faction.ALCHEMISTS;
        if (influenceSums.ContainsKey(faction) && factionCounts.ContainsKey(faction)) {
            value = string.Format(valueFormat, influenceSums[faction]);
            description = string.Format(descriptionFormat, factionCounts[faction]);
            shopList.AddItem(Translations.GetString(1225),
                             description,
                             value,
                             GetSpriteFor(ICON.ZAHIR),
                             0, 0,
                             callback,
                             faction, null, true);
        }

        faction = GameConstants.Faction.UBERMEN;
        if (influenceSums.ContainsKey(faction) && factionCounts.ContainsKey(faction)) {
            value = string.Format(valueFormat, influenceSums[faction]);
            description = string.Format(descriptionFormat, factionCounts[faction]);
            shopList.AddItem(Translations.GetString(1226),
                             description,
                             value,
                             GetSpriteFor(ICON.VRIL),
                             0, 0,
                             callback,
                             faction, null, false);
        }

        faction = GameConstants.Faction.OSIRIS;
        if (influenceSums.ContainsKey(faction) && factionCounts.ContainsKey(faction)) {
            value = string.Format(valueFormat, influenceSums[faction]);
            description = string.Format(descriptionFormat, factionCounts[faction]);
            shopList.AddItem(Translations.GetString(1227),
                             description,
                             value,
                             GetSpriteFor(ICON.OSIRIS),
                             0, 0,
                             callback,
                             faction, null, true);
        }

        faction = GameConstants.Faction.DRAGON;
        if (influenceSums.ContainsKey(faction) && factionCounts.ContainsKey(faction)) {
            value = string.Format(valueFormat, influenceSums[faction]);
            description = string.Format(descriptionFormat, factionCounts[faction]);
            shopList.AddItem(Translations.GetString(1228),
                             description,
                             value,
                             GetSpriteFor(ICON.DRAGON),
                             0, 0,
                             callback,
                             faction, null, false);
        }

        EventReporter.ReportEvent("SHOP_MOVE_TO_MY_COLLECTION");

        FinishedSubstateTransition();
        // Tutorial hooks run after the transition has finished; the tutorial UI advances only on
        // turn part 2.
        if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.MY_COLLECTION) {
            HideBackButton();
            if (TutorialUIController.Instance.TurnPart == 2) {
                TutorialUIController.Instance.SetTutorialUI();
            }
        }
    }

    private void MoveToCardShopFactionSubstate(object param) {
        GameConstants.Faction faction = (GameConstants.Faction)param;

        // print only cards that user has at least one of
        Predicate<Card> filter = (Card card) => {
            // Only non-hero cards of the chosen faction that the player owns at least one of pass
            // the filter.
            if (card.Faction == faction && !(card is Hero)) {
                if (CardStorage.Instance.GetCardCountFromPoolNoEx(card.CardClass) > 0) {
                    return true;
                }
            }
            return false;
        };

        List<Card> cardsInFaction = CardManager.GetCardsMatching(filter);

        // Sorts by name, and for equal names puts the non-elite card first: false minus true gives
        // 0 - 1 = -1.
        Comparison<Card> comp = delegate(Card first, Card second) {
            int retval = first.Name.CompareTo(second.Name);
            if (retval == 0) {
                retval = Convert.ToInt32(first.IsElite) - Convert.ToInt32(second.IsElite);
            }
            return retval;
        };
        cardsInFaction.Sort(comp);

        bool alt = false;
        foreach (Card card in cardsInFaction) {
            int count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
            // The row value is the sell value of all copies: 4 copies at a vendor price of 5 show
            // "+20 ~".
            int influenceForCardOfThisKind = vendorPrices.GetPrice(card.Rarity, card.IsElite);
            string value = (count * influenceForCardOfThisKind).ToString();
            GameObject prefab = CardToPrefab.GetMiniCardInstanceForMenus(card, false, true);
            shopList.AddItem(
                    Translations.GetString(card.NameKey),
                    string.Empty, "+" + value + " ~",
                    prefab,
                    0, count,
                    CardShopShowCardCallback,
                    card, card, alt);
            alt = !alt;
        }

        FinishedSubstateTransition();
        // In the MY_COLLECTION tutorial, turn part 3 advances the tutorial; any other part shows
        // the back button.
        if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.MY_COLLECTION) {
            if (TutorialUIController.Instance.TurnPart == 3) {
                TutorialUIController.Instance.SetTutorialUI();
            } else {
                ShowBackButton();
            }
        }
    }

    #endregion // Card Shop: Faction List

    #region Extras

    private void MoveToExtrasSubstate(object param) {
    }

    #endregion // Extras

    /// <summary>
    /// Mark that a substate transition occured.
    /// </summary>
    private void FinishedSubstateTransition() {
        // Every MoveTo... that completes ends here: the loader and its cancel button are turned
        // off, the awaited state is cleared and influence is requested again.
        DisableLoader();
        loader.DisableCancelButton();
        waitingToMoveToState = null;
        influenceCounter.RefreshInfluence(); // ie request influence from server
    }

    #endregion // Substate changing

    #region Common callbacks
    /// <summary>
    /// Main-list rows carry their target SUB_STATE as data; a row with null data throws instead of
    /// changing state.
    /// </summary>
    private void MainCallback(object data, int tag) {
        Debug.Log("MainCallback");

        // Null data means the row was added without a target state.
        if (data == null) {
            throw new Exception("No transition set");
        }

        ChangeSubState((SUB_STATE)data);
    }

    /// <summary>
    /// Starts a store purchase for the clicked influence product unless one is already running.
    /// When the device cannot make payments it only shows an information popup.
    /// LoadingStatusChanged clears the busy flag when a PurchaseEnded event arrives.
    /// </summary>
    private void InfluenceCallback(object data, int tag) {   
        Debug.Log("InfluenceCallback");

        // ignore repeated clicks while active
        if (data != null && !influenceCallbackActive) {
            InfluenceProduct prod = data as InfluenceProduct; 
            Debug.Log("Purchase request: " + prod.productID);

            // disallow purchases; device not charged
            if (!MainSupport.canMakePayments) {
                //show cannot make payment popup
                SimplePopup simplePopup = SimplePopup._PopupSmall();                
                // The popup's answer is ignored because the popup only informs the player.
                simplePopup.Initialize(delegate(bool buyInfluence) {
                },
                string.Empty,
                Translations.GetString(1214),
                true, -45.0f, false, false, true, true);
            }
            else {
                // lock UI during purchase
                EnableLoader(Translations.GetString(1378));

                // ask the abstract Muneris store to purchase product
                Debug.Log("Purchasing.. " + prod.productID);
                // The flag is raised after the purchase call, and the loader stays up until
                // LoadingStatusChanged handles the purchase end.
                VirtualStore.Purchase(prod.productID);
                influenceCallbackActive = true;

                // ANALYTICS
                EventReporter.ReportEvent("SHOP_PRESS_INFLUENCE_PACK", true, false, "Influence Pack Type", prod.productID);
            }
        }
    }

    /// <summary>
    /// Only reports the "takeover" app event; no shop state changes.
    /// </summary>
    private void JoywallInfluenceCallback(object data, int tag) {
        AppEvents.Report("takeover");
    }
    #endregion // Common callbacks
    #region Card Shop callbacks

    /// <summary>
    /// Pair of target state and faction that CardShopMainCallback expects as row data.
    /// </summary>
    private struct StateAndFaction {
        public SUB_STATE state;
        public GameConstants.Faction faction;
    }

    /**
     * Data for this button is StateAndFaction struct.
     */
    private void CardShopMainCallback(object data, int tag) {
        // The data is unboxed as StateAndFaction, and the faction goes on as the changeSubState
        // parameter.
        Debug.Log("CardShopMainCallback");
        if (data != null) {
            StateAndFaction d = (StateAndFaction)data;
            changeSubState(d.state, d.faction);
        }
    }

    /**
     * Show Card View with "Buy Card" button.
     */
    public void CardShopViewCardCallback(object data, int tag) {
        // Opens the zoom view for viewing only: CanBuy goes false, which also raises the
        // buy-button event with false, sell and convert are switched off, and the buy button child
        // is deactivated. ReEnableBuying runs when the zoom view invokes the completion callback
        // passed here.
        Debug.Log("CardShopViewCardCallback");
        if (data != null) {
            Card card = data as Card;
            CanBuy = false; // disable global input
            SellButtonStateChangedEvent(false);
            ConvertButtonStateChangedEvent(false);
            // The lambda ignores its argument and only restores buying.
            zoomView.BringIn(card, false, X => {
                ReEnableBuying();
            });
            influenceCounter.ShowBackground();

            // hide the buy card button per the users request
            zoomView.transform.FindChild("BuyCardButton").gameObject.SetActiveRecursively(false);
        }
    }

    /*
     * Show Card View with "Buy Card" button.
     */
    private void CardShopShowCardCallback(object data, int tag) {
        // Opens the zoom view with buying allowed and then sets the three buttons per case. Heroes
        // can be bought only when not yet owned; the MY_COLLECTION tutorial either advances on
        // turn part 4 or shows only the convert button; every other card can be sold, can be
        // converted unless already elite, and cannot be bought.
        Debug.Log("CardShopShowCardCallback");
        if (data != null) {
            Card card = data as Card;
            // Setting CanBuy to true raises the buy-button event first; the branches below may
            // then raise it again with false.
            CanBuy = true;
            zoomView.BringIn(card, false);
            influenceCounter.ShowBackground();

            // Disable the buy card button on heroes that are already owned
            if (card is Hero) {
                int cardPoolCount = 0;
                try {
                    cardPoolCount = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
                } catch { } // No such card class
                // Any owned copy, such as a pool count of 1, marks the hero as already bought and
                // disables its buy button.
                bool heroDisabled = (cardPoolCount > 0) ? true : false;
                // Disalbe the buttons and let them to be enable later on the ZoomedCardView
                SellButtonStateChangedEvent(false);
                ConvertButtonStateChangedEvent(false);
                BuyButtonStateChangedEvent(!heroDisabled);
                EventReporter.ReportEvent("SHOP_VIEW_HEROES", true, false, "Hero Name", CardManager.GetCopyOfCard(card.CardClass).Name);
            }
            else if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.MY_COLLECTION) {
                // only real card to display 
                if (TutorialUIController.Instance.TurnPart == 4) {
                    TutorialUIController.Instance.SetTutorialUI();
                }
                else {
                    TutorialUIController.Instance.TriggerShowUpgradeHighlight();
                    // Disalbe the buttons and let them to be enable later on the ZoomedCardView
                    ConvertButtonStateChangedEvent(true);
                    SellButtonStateChangedEvent(false);
                    BuyButtonStateChangedEvent(false);
                }
            }
            else {
                // Enable Convert button
                SellButtonStateChangedEvent(true);
                // Elite cards cannot be converted again, so the convert button is enabled only for
                // non-elite cards.
                ConvertButtonStateChangedEvent(!card.IsElite);
                // Disable buy button
                BuyButtonStateChangedEvent(false);
            }
        }
    }
    
    /**
     * Buy dialog for the card that's displayed in cardPieceView.
     */
    public void CardShopPurchaseCard() {

        // per ticket, disallow buying while zoomed card is dismissing	
        if (zoomView.IsDismissInProgress()) {
            // A purchase started while the zoom view is being dismissed is ignored.
            return;
        }

        //direct influence check
        if (!CheckEnoughInfluence(ActiveProductPrice)) {
            // CheckEnoughInfluence shows its own popup when the price is not covered.
            return;
        }      

        // The card to buy is whatever the zoom view currently displays.
        Card card = zoomView.DisplayedCard;

        // check if user already has 3 of this card
        int count = 0;
        try {
            count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
        } catch { } // No such card class

        // With 3 or more copies owned, the player must confirm through a popup that shows the
        // count; with fewer, the purchase request goes out at once.
        if (count >= 3) {
            SimplePopup popup = SimplePopup._PopupSmall();
            popup.Initialize(ConfirmPurchaseCard,
                string.Empty,
                Translations.GetString(1134, count),
                true, -49.0f, true, Translations.GetString(1215),  
                true, Translations.GetString(1397), true, true);

        }
        // user doesn't own 3, give them the popup for buying it
        else {
            ReadyToPurchaseCard(card);
        }

        
    }

    /// <summary>
    /// PopupsmallCallback sets ConfirmPurchaseCard to be callback for Dialogbox_small. Mehtod will be called if user selects OK.
    /// </summary>
    /// <param name="confirmed"></param>
    private void ConfirmPurchaseCard(bool confirmed) {

        // continue on if user says OK
        if (confirmed) {
            // The card is read again from the zoom view when the popup is answered.
            Card card = zoomView.DisplayedCard;
            ReadyToPurchaseCard(card);
        }
    }

    /// <summary>
    /// Sends the purchase request, shows the loader and blocks dismissal of the zoom view, so
    /// PurchaseCardFinished can still read DisplayedCard when the reply arrives.
    /// </summary>
    private void ReadyToPurchaseCard(Card card) {
        Debug.Log("Buy card: " + card.Name);
        MessageCreator._PurchaseCard(PurchaseCardFinished, card.CardClass);
        EnableLoader(Translations.GetString(1216));
        zoomView.SetDismissAllowed(false);
    }

    /// <summary>
    /// Dismissal is allowed again before the error check, so a failed purchase doesn't leave the
    /// zoom view locked.
    /// </summary>
    private void PurchaseCardFinished(string error, int newInfluence) {
        zoomView.SetDismissAllowed(true);
        if (error != null) {
            LoadingStatusChanged(error);
            Debug.LogError(error);
            return;
        }

        // The local pool is updated directly rather than downloaded again.
        CardStorage.Instance.IncrementCountInPoolFor(zoomView.DisplayedCard.CardClass);

        LoadingStatusChanged(null);

        // InfluenceSpent is computed before the counter takes the new value: an old value of 500
        // and a new one of 450 adds 50.
        MainSupport.InfluenceSpent += influenceCounter.GetInfluence() - newInfluence;
        influenceCounter.ReceivedInfluence(null, newInfluence);

        CardCountsChanged(false);

        Debug.Log("Card bought");
    }

    /// <summary>
    /// Shows a sell confirmation whose text includes the vendor price of the displayed card;
    /// ConfirmSellCard sends the request when the player agrees.
    /// </summary>
    public void CardShopSellCard() {

        // per ticket, disallow purchase while zoomed card is dismissing	
        if (zoomView.IsDismissInProgress()) {
            return;
        }

        Card card = zoomView.DisplayedCard;

        int count = 0;
        try {
            count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
        } catch { } // No such card class

        SimplePopup simplePopup = SimplePopup._PopupSmall();
        // The count is 0 when the pool does not know the card class.
        if (count >= 0) {
            string msg = Translations.GetString(1733);
            // The translated message is a format string that receives the vendor price.
            string text = string.Format(msg, vendorPrices.GetPrice(card.Rarity, card.IsElite));
            simplePopup.Initialize(ConfirmSellCard,
            string.Empty,
            text,
            true, -49.0f, true, Translations.GetString(1215),
            true, Translations.GetString(1397), true, true);
        }
        else {
            simplePopup.Initialize(string.Empty, Translations.GetString(1725), true, -49.0f);
        }
    }

    /// <summary>
    /// PopupsmallCallback sets ConfirmSellCard to be callback for Dialogbox_small. Mehtod will be called if user selects OK.
    /// </summary>
    /// <param name="confirmed"></param>
    private void ConfirmSellCard(bool confirmed) {

        // continue on if user says OK
        if (confirmed) {
            // The sell request uses the card the zoom view shows when the popup is answered, and
            // dismissal is blocked until SellCardFinished runs.
            Card card = zoomView.DisplayedCard;
            Debug.Log("Sell card: " + card.Name);
            MessageCreator._SellCardToVendor(SellCardFinished, card.CardClass);
            EnableLoader(Translations.GetString(1378));
            zoomView.SetDismissAllowed(false);
        }
    }

    /// <summary>
    /// Dismissal is allowed again first; on success the card leaves the pool and the influence
    /// counter goes up by the vendor price without a server value. For example, 300 influence and a
    /// price of 20 shows 320.
    /// </summary>
    private void SellCardFinished(string error) {
        zoomView.SetDismissAllowed(true);
        if (error != null) {
            LoadingStatusChanged(error);
            Debug.LogError(error);
            return;
        }

        EventReporter.ReportEvent("SHOP_SOLD_CARD", true, false, "Card Name", CardManager.GetCopyOfCard(zoomView.DisplayedCard.CardClass).Name);

        // The analytics name above is read before the count is lowered.
        CardStorage.Instance.DecrementCountInPoolFor(zoomView.DisplayedCard.CardClass);

        LoadingStatusChanged(null);

        // Computed locally from vendorPrices because the sell reply carries no new influence
        // value.
        int soldInfluence = vendorPrices.GetPrice(zoomView.DisplayedCard.Rarity, zoomView.DisplayedCard.IsElite);
        
        // UpdateInfluenceDontNotify is used for this local update, rather than ReceivedInfluence
        // as after a purchase.
        influenceCounter.UpdateInfluenceDontNotify(influenceCounter.GetInfluence() + soldInfluence);

        CardCountsChanged(true);

        // CardCountsChanged(true) has already removed rows with no copies left; the zoom view is
        // closed as well when the last copy is sold.
        if (CardStorage.Instance.GetCardCountFromPoolNoEx(zoomView.DisplayedCard.CardClass) == 0) {
            zoomView.Dismiss();
        }

        Debug.Log("Card sold");
    }

    /// <summary>
    /// Picks the popup for upgrading the displayed card. In the MY_COLLECTION tutorial the upgrade
    /// is free; an elite card gets an information message; 10 or more copies get a confirmation;
    /// fewer copies get a message with how many are missing.
    /// </summary>
    public void CardShopConvertCardToElite() {
        // per ticket, disable purchasing of more cards while zoomed card is dismissing	
        if (zoomView.IsDismissInProgress()) {
            return;
        }

        Card card = zoomView.DisplayedCard;

        int count = 0;
        try {
            count = CardStorage.Instance.GetCardCountFromPool(card.CardClass);
        } catch { } // No such card class

        SimplePopup simplePopup = SimplePopup._PopupSmall();
        // The tutorial branch comes first, so it applies whatever the card's elite state or count.
        if(TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.MY_COLLECTION) {
            simplePopup.Initialize(ConfirmFreeTutorialElite,
                string.Empty,
                Translations.GetString(1780),
                true, -49.0f, true, true, true, true);
        }
        else if (card.IsElite) {
            // The information popup has no callback, so nothing follows it.
            simplePopup.Initialize(string.Empty, Translations.GetString(1735), true, -49.0f);
        }
        else if (count >= 10) {
            // The required count of 10 is passed into the translated text as well as checked
            // above.
            string str = Translations.GetString(1738, 10);
            simplePopup.Initialize(ConfirmConvertCardToElite,
                Translations.GetString(1737),
                str,
                true, -49.0f, true, Translations.GetString(1215),
                true, Translations.GetString(1397), true, true);
        }
        else {
            // For example, owning 7 copies gives 10 - 7 = 3 needed.
            int needed = 10 - count;
            simplePopup.Initialize(string.Empty, Translations.GetString(1739, needed), true, -49.0f);
        }
    }

    /// <summary>
    /// Callback for the elite card upgrade confirmation popup.
    /// </summary>
    private void ConfirmConvertCardToElite(bool confirmed) {
        // Sends the elite conversion for the displayed card and blocks dismissal until
        // ConvertCardFinished runs.
        if (confirmed) {
            Card card = zoomView.DisplayedCard;
            EnableLoader(Translations.GetString(1050));
            MessageCreator._ConvertToElite(ConvertCardFinished, card.CardClass);
            zoomView.SetDismissAllowed(false);
        }
	}

    /// <summary>
    /// Requests the free tutorial elite for the displayed card and records that card with
    /// TutorialUIController for later tutorial steps.
    /// </summary>
    private void ConfirmFreeTutorialElite(bool confirmed) {
        if (confirmed) {
            EnableLoader(Translations.GetString(1378));
            Card card = zoomView.DisplayedCard;
            MessageCreator._ChooseTutorialElite(FreeTutorialEliteFinished, card.CardClass);
            zoomView.SetDismissAllowed(false);

            // save what card we made elite for later use in getting the xp and setting back the card
            TutorialUIController.Instance.SetFreeEliteCard(card);
        }
    }

    /// <summary>
    /// Dismissal is allowed again first. On success the storage records the conversion, the counts
    /// are broadcast without touching the list, and the faction list is rebuilt at the same scroll
    /// position. Then the zoom view closes if no copies are left, and the convert button turns off
    /// if fewer than 10 remain.
    /// </summary>
    private void ConvertCardFinished(string error) {
        zoomView.SetDismissAllowed(true);
        if (error != null) {
            LoadingStatusChanged(error);
            Debug.LogError(error);
            return;
        }

        EventReporter.ReportEvent("SHOP_UPGRADE_CARD", true, false, "Card Name", CardManager.GetCopyOfCard(zoomView.DisplayedCard.CardClass).Name);

        // ConvertedToElite updates the local pool for this card class.
        CardStorage.Instance.ConvertedToElite(zoomView.DisplayedCard.CardClass);
        LoadingStatusChanged(null);

        // dontUpdateList is true because the list is rebuilt right after this call.
        CardCountsChanged(false, true);
        // this is needed so that the cached product list changes
        float position = shopList.ScrollList.ScrollPosition;
        // The scroll position is saved before the rebuild, because changeSubState clears the list,
        // and is written back after it.
        changeSubState(SUB_STATE.FACTION_SHOP, zoomView.DisplayedCard.Faction);
        shopList.ScrollList.ScrollPosition = position;

        // if player has none of this card left, dismiss card view.
        // if fewer than 10 are left, disable the convert button.
        int count = CardStorage.Instance.GetCardCountFromPoolNoEx(zoomView.DisplayedCard.CardClass);
        // The count is read after the rebuild and decides between closing the zoom view and
        // disabling the convert button.
        if (count == 0) {
            zoomView.Dismiss();
        }
        else if (count < 10) {
            ConvertButtonStateChangedEvent(false);
        }

        Debug.Log("Card converted to elite");
    }

    /// <summary>
    /// On success the elite version of the displayed card is added to the pool, the faction list is
    /// rebuilt at the same scroll position, the zoom view is closed and the tutorial advances.
    /// </summary>
    private void FreeTutorialEliteFinished(string error) {
        zoomView.SetDismissAllowed(true);

        if (error != null) {
            LoadingStatusChanged(error);
            Debug.LogError(error);
            return;
        }

        LoadingStatusChanged(null);

        CardCountsChanged(false, true);

        // EliteVersionOf gives the elite card class, and one copy of it is added to the local
        // pool.
        CardStorage.Instance.AddCardToPool(CardManager.EliteVersionOf(zoomView.DisplayedCard.CardClass));

        // this is needed so that the cached product list changes
        float position = shopList.ScrollList.ScrollPosition;
        // The displayed card's faction is used to rebuild the same faction list.
        changeSubState(SUB_STATE.FACTION_SHOP, zoomView.DisplayedCard.Faction);
        shopList.ScrollList.ScrollPosition = position;

        // dismiss card zoom view
        zoomView.Dismiss();

        // update the tutorial so user can continue testing
        TutorialUIController.Instance.SetTutorialUI();
    }

    #endregion // Card Shop callbacks

    #region Booster callbacks

    /// <summary>
    /// Read-only view of the last booster row the player clicked.
    /// </summary>
    public BoosterProduct ActiveBoosterProduct {
        get { return activeBoosterProduct; }
    }

    /// <summary>
    /// Remembers the clicked booster and checks influence. In the shop tutorial it buys without a
    /// confirmation; otherwise it opens a popup whose answer goes to
    /// PurchaseBoosterConfirmationDelegate.
    /// </summary>
    private void BoosterCallback(object data, int tag) {
        Debug.Log("BoosterCallback");
        if (data != null) {
            BoosterProduct prod = data as BoosterProduct;
            // Stored before the influence check, so ActiveProductPrice can fall back to this price
            // when no card is zoomed.
            activeBoosterProduct = prod;

            if (!CheckEnoughInfluence(ActiveProductPrice)) {
                return;
            }

            // The tutorial path calls the confirmation delegate directly with true.
            if (TutorialManager.shopTutorialStarted) {
                PurchaseBoosterConfirmationDelegate(true);
                return;
            }

            //launch the popup confirmation
            SimplePopup simplePopup = SimplePopup._PopupSmall();
            simplePopup.Initialize(PurchaseBoosterConfirmationDelegate,
                string.Empty,
                Translations.GetString(1133),
                true, -45.0f, true, Translations.GetString(1120),
                true, Translations.GetString(1138), false, true);
        }
    }

    /// <summary>
    /// Only a true answer goes on to PurchaseBooster; a false one does nothing.
    /// </summary>
    private void PurchaseBoosterConfirmationDelegate(bool purchase) {
        if(purchase) {
            PurchaseBooster();
        }
    }

    // let them choose if you dont have enogh influence
    private void PurchaseBooster() {
        // Influence is checked again when the purchase is confirmed, using ActiveProductPrice.
        if (!CheckEnoughInfluence(ActiveProductPrice)) {
            return;
        }

        // Start the tutorial version
        if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.SHOP_BOOSTER && TutorialManager.shopTutorialStarted) {
            // In the booster tutorial the booster is first chosen through _ChooseBooster, and
            // TutorialPurchaseBooster then sends the actual purchase.
            MessageCreator._ChooseBooster(TutorialPurchaseBooster);
            EnableLoader(Translations.GetString(1217));
            return;
        }

        string type = ActiveBoosterProduct.productID;
        MessageCreator._PurchaseBooster(PurchaseBoosterFinished, type);
        EnableLoader(Translations.GetString(1217));
    }

    /// <summary>
    /// Second step of the tutorial booster purchase. On error it shows the message and passes
    /// previousBoosterProducts back to MoveToBoosterSubstate; on success it moves the bird away and
    /// buys the active booster product.
    /// </summary>
    private void TutorialPurchaseBooster(string error) {
        if (error != null) {
            LoadingStatusChanged(error);
            Debug.LogError(error);
            // MoveToBoosterSubstate checks waitingToMoveToState before using these products.
            MoveToBoosterSubstate(null, previousBoosterProducts);
            return;
        }

        // HIDE THE BIRD
        tutBird.transform.position = new Vector3(200f, 200f, 200f);

        // The purchase uses the product ID of the booster chosen in BoosterCallback.
        string type = ActiveBoosterProduct.productID;
        MessageCreator._PurchaseBooster(PurchaseBoosterFinished, type);
        EnableLoader(Translations.GetString(1217));
    }

    /// <summary>
    /// On success the received cards are added to the pool, influence spent and the new balance are
    /// recorded, and the analytics event is sent. In the tutorial 1000 XP is granted and the click
    /// blocker is moved away. The cards are then handed to DisplayReceivedCards.
    /// </summary>
    private void PurchaseBoosterFinished(string error, CardData[] cards, int newInfluence) {
        if (error != null) {
            LoadingStatusChanged(error);
            Debug.LogError(error);
            // On error the stored booster products are passed back to MoveToBoosterSubstate, as in
            // the tutorial path.
            MoveToBoosterSubstate(null, previousBoosterProducts);
            return;
        }

        // Each received card adds one copy to the local pool; cards that appear twice add two.
        foreach (CardData card in cards) {
            CardStorage.Instance.AddCardToPool(card.cardClass);
        }

        LoadingStatusChanged(null);

        // As with card purchases, the difference is taken before the counter receives the new
        // balance.
        MainSupport.InfluenceSpent += influenceCounter.GetInfluence() - newInfluence;
        influenceCounter.ReceivedInfluence(null, newInfluence);

        // ANALYTCS
        EventReporter.ReportEvent("SHOP_BUY_BOOSTER", true, false, "Booster Name", ActiveBoosterProduct.name);

		// check if the tutorial is active and if it is end it
        if (TutorialManager.shopTutorialStarted) {
            // add 1k xp
            XPManager._GainedXP(1000);

            // enable the input
            tutClickDisabler.transform.position = new Vector3(200f, 200f, 200f);
        }       
        
        // Opens the booster view with the cards just bought.
        DisplayReceivedCards(cards);

        Debug.Log("Booster bought");
    }

    #endregion // Booster callbacks

    #region Deck callbacks

    private void DeckCallback(object data, int tag) {
        // tag 2 is the buy button
        if (tag == 2) {
            // Data of the pressed deck row; any tag other than 2 shows the deck's card list
            // instead of buying.
            if (data != null) {
                DeckProduct prod = data as DeckProduct;
                activeDeckProduct = prod;

                PurchaseDeck();
            }
        }
        // tag 0 is the display deck button
        else {
            // The row's DeckProduct goes on as the DECK_VIEW parameter.
            Debug.Log("DeckCallback");
            changeSubState(SUB_STATE.DECK_VIEW, data);
        }
    }

    public void PurchaseDeck() {

        // If this is a Tutorial, change the message. Everything else is triggered upon pressing 'yes'.
        if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.SHOP_STARTER || TutorialManager.shopTutorialStarted) {
            // In the tutorial case the popup is shown without an influence check; the check
            // happens in PurchaseDeckConfirmationDelegate.
            SimplePopup tutorialSimplePopup = SimplePopup._PopupSmall();
            tutorialSimplePopup.Initialize(PurchaseDeckConfirmationDelegate,
                string.Empty,
                Translations.GetString(1577),
                true, -45.0f, true, Translations.GetString(1330).ToUpper(),
                true, Translations.GetString(1138).ToUpper(), false, true);
        } else { 
            // This is NOT a tutorial or a free deck. Just show the regular purchase dialog. 
            if (!CheckEnoughInfluence(activeDeckProduct.price)) {
                // Outside the tutorial the deck's own price must be covered before the
                // confirmation popup appears.
                return;
            }

            SimplePopup simplePopup = SimplePopup._PopupSmall();
            simplePopup.Initialize(PurchaseDeckConfirmationDelegate,
                string.Empty,
                Translations.GetString(1133),
                true, -45.0f, true, Translations.GetString(1120),
                true, Translations.GetString(1138), false, true);
        }
    }

    private void PurchaseDeckConfirmationDelegate(bool purchase) {
        if (purchase) {
            // Not a tutorial - buy the deck as normal
            if (TutorialManager.Instance.CurrentTutorial != TutorialManager.TutorialProgress.SHOP_STARTER && !TutorialManager.shopTutorialStarted) {
                // Outside the tutorial the active deck is bought by its product ID, and
                // PurchaseDeckFinished handles the reply.
                MessageCreator._PurchaseDeck(PurchaseDeckFinished, activeDeckProduct.productID);
                EnableLoader(Translations.GetString(1218));

                // ANALYTICS
                EventReporter.ReportEvent("SHOP_BUY_DECK", true, false, "Deck Name", activeDeckProduct.productID);
            } else {
                //direct influence check
                if (!CheckEnoughInfluence(ActiveProductPrice)) {
                    // ActiveProductPrice comes from the zoomed card or activeBoosterProduct, and
                    // is -1 when neither applies.
                    return;
                }
                // This is a tutorial - grant the faction's deck.
                int factionHero = (int)activeDeckProduct.hero;
                // The tutorial grants the faction's default deck, identified by the deck product's
                // hero as an int.
                MessageCreator._ChooseDefaultDeck(DefaultDeckDelegate, factionHero);
                EnableLoader(Translations.GetString(1050));

            }
            
        }
    }

    /// <summary>
    /// On success the new balance and the amount spent are recorded, the cards are downloaded again
    /// and the state machine goes Back.
    /// </summary>
    private void PurchaseDeckFinished(string error, int newInfluence) {
        if (error != null) {
            LoadingStatusChanged(error);
            Debug.LogError(error);
            return;
        }

        LoadingStatusChanged(null);

        MainSupport.InfluenceSpent += influenceCounter.GetInfluence() - newInfluence;
        influenceCounter.ReceivedInfluence(null, newInfluence);

        Debug.Log("Deck bought");

        // Downloads cards and broadcasts the count change before leaving the shop screen.
        UpdateCardsFromServer();

        // this is needed so that cardpool is read and decks are downloaded again
        StateMachine.Trigger(SM_EVENTS.Back);
    }

    /// <summary>
    /// Starts a fresh card download and broadcasts the count change without removing list rows.
    /// </summary>
    public void UpdateCardsFromServer() {
        CardStorage.Instance.DownloadCardsFromServer();
        CardCountsChanged(false);
    }

    /// <summary>
    /// Handles the tutorial default deck reply. An error shows a fixed translated message instead
    /// of the server text. On success the deck is saved, the card storage is reset to the given
    /// pool with this one deck, and the tutorial advances.
    /// </summary>
    public void DefaultDeckDelegate(string error, DeckData deck, List<CardCountData> cardPool) {
        if (error != null) {
            LoadingStatusChanged(Translations.GetString(1305));
            Debug.LogError(error);
            return;
        }

        LoadingStatusChanged(null);

        SaveManager.SaveDeck(deck);
        List<DeckData>  decks = new List<DeckData>();
        decks.Add(deck);
        // InitializeCards receives a list holding only the new deck.
        CardStorage.Instance.InitializeCards(cardPool, decks);
        TutorialUIController.Instance.SetTutorialUI();

    }

    #endregion // Deck callbacks

    #region Playset callbacks

    private void PurchasePlayset(object data, int tag) {
        factionToBuy = (GameConstants.Faction)data;
        // Finds the playset whose cabal equals the faction's integer value.
        PlaysetProduct product = playsetProducts.Find(ps => { return ps.cabal == (int)factionToBuy; });

        if (!CheckEnoughInfluence(product.price)) {
            return;
        }

        Debug.Log("Purchasing playset for faction: " + factionToBuy.ToString());

        SimplePopup simplePopup = SimplePopup._PopupSmall();
        simplePopup.Initialize(PurchasePlaysetConfirmationDelegate,
            string.Empty,
            Translations.GetString(1133),
            true, -45.0f, true, Translations.GetString(1120),
            true, Translations.GetString(1138), false, true);
    }

    private void PurchasePlaysetConfirmationDelegate(bool purchase) {
        if (purchase) {           
            // The faction stored at click time is sent with the purchase request.
            MessageCreator._PurchasePlayset(PurchasePlaysetFinished, factionToBuy);
            EnableLoader(Translations.GetString(1219));
        }
    }

    /// <summary>
    /// Only sets the influence counter to the new balance and downloads the cards again;
    /// InfluenceSpent is not changed here.
    /// </summary>
    private void PurchasePlaysetFinished(string error, int newInfluence) {
        if (error != null) {
            LoadingStatusChanged(error);
            Debug.LogError(error);
            return;
        }

        LoadingStatusChanged(null);

        influenceCounter.ReceivedInfluence(null, newInfluence);

        Debug.Log("Playset bought");

        // update server for cards new cards got from this purchase
        UpdateCardsFromServer();
    }

    #endregion // Playset Callbacks
    #region Misc

    /// <summary>
    /// Null cards show an error in the loader. Otherwise the cards are copied into
    /// receivedBoosterCards, buying is turned off, the zoom view is dismissed, BOOSTER_OPEN is
    /// entered, and after one second the booster view is filled.
    /// </summary>
    private void DisplayReceivedCards(CardData[] cards) {
        if (cards == null) {
            Debug.LogError("Did not receive booster cards.");
            LoadingStatusChanged(Translations.GetString(1220));
            return;
        }

        // Copies are made through CardManager, so the list holds Card objects rather than the
        // server's CardData.
        receivedBoosterCards = new List<Card>(cards.Length);
        foreach (CardData c in cards) {
            receivedBoosterCards.Add(CardManager.GetCopyOfCard(c.cardClass));
        }

        // CanBuy stays false until the booster view calls ReEnableBuying, or
        // TutorialBoosterCallback in the tutorial.
        CanBuy = false; // disable global input
        zoomView.Dismiss();
        ChangeSubState(SUB_STATE.BOOSTER_OPEN);

        StartCoroutine(DelayedViewSwap(1.0f));
    }

    private IEnumerator DelayedViewSwap(float delay) {
        // UI input is locked for the whole delay.
        UIManager.instance.LockInput();

        // A delay of 0, as used by ShowBoosterListView, still waits for the next frame.
        yield return new WaitForSeconds(delay);

        try {
            influenceCounter.Hide();
            
            // the following two are needed if it is the tut booster
            if (TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.SHOP_BOOSTER && TutorialManager.shopTutorialStarted) {
                boosterView.InitializeCards(receivedBoosterCards, TutorialBoosterCallback);
                TutorialBGDarkener.transform.position = new Vector3(200f, 200f, 200f);
            }
            else {
                boosterView.InitializeCards(receivedBoosterCards, ReEnableBuying);
            }

        } finally {
            // The finally block unlocks input even if filling the booster view throws.
            UIManager.instance.UnlockInput();
        }
    }

    //Hacky because we MUST call TutorialBoosterEnd 0.5 after the last click of booster screen. But if we use Invoke with an
    //argument (Invoke("TutorialBoosterEnd", 0.5f, false) and try to call Invoke("TutorialBoosterEnd", 0.5f) again for whatever reason,
    // it would overlapse the call vs the one with the parameter we declared earlier :(
    //We just create the function as ReenableInput would have, but with another name to avoid amphigory ressemblance when the function
    // is called later on
    private void TutorialBoosterCallback() {
        // Invoke finds the method by its name string, so renaming TutorialBoosterEnd breaks this
        // call without a compile error.
        Invoke("TutorialBoosterEnd", 0.5f);
    }
    //SETS THE TUTORAIL STATE
    private void TutorialBoosterEnd() {
        // The tutorial advances only after the player has left the booster open and list views,
        // and only once; input is unlocked if still blocked.
        if (SubState != SUB_STATE.BOOSTER_LIST && SubState != SUB_STATE.BOOSTER_OPEN && !tutorialCallBackDone) {
            TutorialUIController.Instance.SetTutorialUI();
            tutorialCallBackDone = true;
            if (UIManager.instance.blockInput) {
                UIManager.instance.UnlockInput();
            }
        }
    }

    /// <summary>
    /// Completion callback of the booster view and the view-only zoom: it unlocks input if blocked,
    /// shows the influence counter again and turns buying back on.
    /// </summary>
    private void ReEnableBuying() {
        if (UIManager.instance.blockInput) {
            UIManager.instance.UnlockInput();
        }
        influenceCounter.Show();
        CanBuy = true;
    }

    // info from server is ready to be displayed
    private void LoadingStatusChanged(string error) {
        // Any purchase end, success or error, allows the next influence pack purchase.
        influenceCallbackActive = false; // allow repeated influence pack purchases

        // The balance is polled once after every purchase end.
        influenceCounter.PollServerForInfluenceOnce();
        // if no error, turn off loader
        if (error == null) {
            // if not using msg, slave is used. msg for slave loader remove after msg is shortened
            if(MessageCreator.GetPlatform() != GarbeRio.Extraordinaries.Server.PLATFORM.SLAVE)
                EnableLoader(Translations.GetString(1109));
            // On success the loader shows a translated message, except on the SLAVE platform, and
            // hides after 1 second through Invoke by name.
            Invoke("DisableLoader", 1.0f);
            Debug.Log("Invoked disable loader");
        }
        // if error, enable loader to display it, then turn off after a delay
        else {
            // if not using msg, slave is used. msg for slave loader remove after msg is shortened
            if (MessageCreator.GetPlatform() != GarbeRio.Extraordinaries.Server.PLATFORM.SLAVE)
                EnableLoader(error);
            // On error the loader shows the error text, except on the SLAVE platform, and hides
            // after 3 seconds, long enough to be read.
            Invoke("DisableLoader", 3.0f);
        }
    }

    /**
     * Message from either Booster or Deck purchasing methods
     * 
     * Zoom view is dismissed if any of the card counts in pool reach 0
     * (In the case of Deck purchasing, zoom view is not displaying anything and does nothing)
     */
    private void CardCountsChanged(bool destroyIfZero, bool dontUpdateList = false) {
         
        // Simply broadcast message to views that cards have been added to the pool.
        zoomView.BroadcastMessage("CardCountChangedHandler", SendMessageOptions.DontRequireReceiver);
        // The extra handler gets the same broadcast when one is assigned in the editor.
        if (cardCountChangedHandler != null) {
            cardCountChangedHandler.BroadcastMessage("CardCountChangedHandler", SendMessageOptions.DontRequireReceiver);
        }

        // If we're not showing a list of cards, return.
        if (shopList == null || dontUpdateList) {
            return;
        }

        // List rows are taken as the children of the list's first child; rows without a card are
        // skipped.
        foreach (Transform t in shopList.transform.GetChild(0).transform) {
            ShopListItem it = t.GetComponent<ShopListItem>();
            
            if (it != null && CardStorage.Instance != null) {
                if (it.Card == null) continue;
                int count = CardStorage.Instance.GetCardCountFromPoolNoEx(it.Card.CardClass);
                // With destroyIfZero, as after a sale, rows whose count has reached 0 are removed;
                // other rows only get their count updated.
                if (count == 0 && destroyIfZero) {
                    shopList.RemoveItem(it);
                }
                it.UpdateCounts(0, count);
            }

        }
    }

    private void AddCardToList() {
        if (shopList == null) {
            return;
        }
    }

    public void EnableLoader(string message) {
        // position it so its anchored to bottom of screen
        double amount = Camera.main.GetComponent<iPadCameraAdjust>().PositionAdjustment();
        // The feedback text is set before the loader is shown.
        loader.SetFeedbackText(message,false);
        // Placed at the main camera's position, moved vertically by the iPadCameraAdjust offset
        // and 10 units forward; Camera.main must carry that component.
        loader.transform.position = Camera.main.transform.position + new Vector3(0, (float)amount, 10);
        loader.Enable();

        // The first enable skips loader.Start, and every later one calls it.
        if (loaderEnabledOnce) {
            loader.Start();
        }
        loaderEnabledOnce = true;
    }

    private bool CheckEnoughInfluence(int required) {
        // not enough influence?
        if (influenceCounter.GetInfluence() < required) {
            // When influence is short, a popup offers to buy more and false is returned; equal
            // influence is enough, so 100 against a price of 100 passes.
            SimplePopup needMore = SimplePopup._PopupSmall();
            needMore.Initialize(CheckEnoughInfluenceCallback,
                string.Empty, Translations.GetString(1100),
                true, -49.0f, true, Translations.GetString(1102),
                true, Translations.GetString(1101),
                true, true);
            return false;
        }
        // Returning true does not charge anything; the purchase request does that.
        return true;
    }

    private void CheckEnoughInfluenceCallback(bool buyInfluence) {
        // if yes pressed
        if (buyInfluence) {
            // From the shop screen the zoom view is dismissed, Back is triggered and the influence
            // list is opened; from deck management the state machine goes to the shop screen's
            // influence entry.
            if (StateMachine.currentState == STATES.ShopScreen) {
                zoomView.Dismiss();
                StateMachine.Trigger(SM_EVENTS.Back);
                ChangeSubState(SUB_STATE.INFLUENCE);
            }
            else if (StateMachine.currentState == STATES.DeckManagement) {
                // The target screen then opens on the influence list through its own start-up.
                StateMachine.Trigger(SM_EVENTS.ShopScreenInfluence);
            }
        }
    }

    /// <summary>
    /// Public because LoadingStatusChanged calls it through Invoke by name and other code calls it
    /// directly.
    /// </summary>
    public void DisableLoader() {
        Debug.Log("Disabling loader");
        loader.Disable();
        Debug.Log("loader disabled");
    }

    /// <summary>
    /// Triggers Back in the state machine and clears waitingToMoveToState, so the reply to the
    /// cancelled request is dropped by its MoveTo... callback.
    /// </summary>
    private void LoaderBackButton() {
        // this simulates android back button
        // we pushed an android back action into the input system, instead of 
        // directly playing the associated animation and performing the substate change.
        // otherwise we would encounter synchronization problems.
        // now we cancel and simulate a backbutton press at same time
        StateMachine.Trigger(SM_EVENTS.Back);
        // Cleared after the Back trigger; any MoveTo... reply that arrives later sees null and
        // returns.
        waitingToMoveToState = null;
    }

    #endregion // Misc

    #region Icons

    /// <summary>
    /// Icons GetSpriteFor can return; each value maps to one editor-assigned sprite field.
    /// </summary>
    private enum ICON {
        INFLUENCE,

        BOOSTER,
        BOOSTER_PRIMAL,
        BOOSTER_DOMINION,
        BOOSTER_NETHER,

        DECKS,

        CARDS,

        EXTRAS,
        DECK_BEARCLAW,
        DECK_DANANN,
        DECK_ZAHIR,
        DECK_VRIL,
        DECK_OSIRIS,
        DECK_DRAGON,

        BEARCLAW,
        DANANN,
        ZAHIR,
        VRIL,
        OSIRIS,
        DRAGON,

        HEROES,
        PLAYSET,
        CARD_MARKET,
        VOUCHER,
        SUBSCRIPTION
    }

    /// <summary>
    /// Return sprite displayer referencing correct SpriteRoot.
    /// If not found, returns null.
    /// </summary>
    private PackedSprite GetSpriteFor(ICON icon) {
        // Every enum value has a case, so the default branch only logs and returns null for a
        // value outside the declared ones.
        switch (icon) {
            case ICON.INFLUENCE:
                return influenceIcon;
            case ICON.BOOSTER:
                return boosterIcon;
            case ICON.BOOSTER_PRIMAL:
                return boosterIconPrimal;
            case ICON.BOOSTER_DOMINION:
                return boosterIconDominion;
            case ICON.BOOSTER_NETHER:
                return boosterIconNether;
            case ICON.DECKS:
                return decksIcon;
            case ICON.DECK_BEARCLAW:
                return decksIconBearclaw;
            case ICON.DECK_DANANN:
                return decksIconDanann;
            case ICON.DECK_ZAHIR:
                return decksIconZahir;
            case ICON.DECK_VRIL:
                return decksIconVril;
            case ICON.DECK_OSIRIS:
                return decksIconOsiris;
            case ICON.DECK_DRAGON:
                return decksIconDragon;
            case ICON.CARDS:
                return cardsIcon;
            case ICON.EXTRAS:
                return extrasIcon;
            case ICON.BEARCLAW:
                return bearclawIcon;
            case ICON.DANANN:
                return danannIcon;
            case ICON.ZAHIR:
                return zahirIcon;
            case ICON.VRIL:
                return vrilIcon;
            case ICON.OSIRIS:
                return osirisIcon;
            case ICON.DRAGON:
                return dragonIcon;
            case ICON.HEROES:
                return heroesIcon;
            case ICON.PLAYSET:
                return playsetIcon;
            case ICON.CARD_MARKET:
                return cardMarketIcon;
            case ICON.VOUCHER:
                return voucherIcon;
            case ICON.SUBSCRIPTION:
                return subscriptionIcon;
            default:
                Debug.LogError("No icon for " + icon);
                return null;
        }
    }

    /// <summary>
    /// True only when the zoom view shows a hero that the pool holds at least one copy of; unknown
    /// classes count as 0.
    /// </summary>
    public bool IsActiveProductPurchasedHero() {
        if (zoomView.DisplayedCard != null && zoomView.DisplayedCard is Hero) {

            int count = 0;
            try {
                count = CardStorage.Instance.GetCardCountFromPool(zoomView.DisplayedCard.CardClass);
            } catch { } // No such card class
            
            return count > 0;
        }

        return false;
    }

    public int ActiveProductPrice {
        get {
            // The zoomed card takes precedence: its price comes from cardProducts, and -1 if the
            // class is not listed there.
            if (zoomView.DisplayedCard != null) {
                try {
                    return cardProducts[zoomView.DisplayedCard.CardClass];
                } catch {
                    return -1;
                }
            }
            // With no zoomed card the last clicked booster's price is used; with neither, -1 is
            // returned.
            if (activeBoosterProduct != null) {
                return activeBoosterProduct.price;
            }
            
            return -1;
        }
    }

    /// <summary>
    /// Pool count of the zoomed card, with -1 both when no card is shown and when the class is
    /// unknown to the pool.
    /// </summary>
    public int ActiveProductCount {
        get {
            if (zoomView.DisplayedCard != null) {
                try {
                    return CardStorage.Instance.GetCardCountFromPool(zoomView.DisplayedCard.CardClass);
                } catch { // No such card class
                    return -1;
                }
            }
            return -1;
        }
    }

    public bool CanBuy {
        get {
            return canBuy;
        }
        // Every assignment logs the value and raises BuyButtonStateChangedEvent with it, even when
        // the value is unchanged.
        private set {
            Debug.Log("CanBuy = " + value);
            canBuy = value;
            BuyButtonStateChangedEvent(value);
        }
    }

    public ShopInfluenceCounter InfluenceCounter
    { 
        get { return influenceCounter; } 
    }

    public GameObject TutorialClickDisabler {
        get { return tutClickDisabler; }
    }

    // Return the bgdarkener
    public GameObject TutorialBGDarkener {
        get { return tutBgDarkener; }
    }

    /// <summary>
    /// Looks up the TutorialBird component again under the stored bird on each access.
    /// </summary>
    public TutorialBird TutorialBird {
        get { return tutBird.GetComponentInChildren<TutorialBird>(); }
    }

    #endregion // Icons

    #region Shop Tutorial

    /// <summary>
    /// Advances the tutorial only while the tutorial controller is waiting for user input.
    /// </summary>
    public void NextTutorialTurnPart() {
        if(TutorialUIController.WaitForUserInput)
            TutorialUIController.Instance.SetTutorialUI(); 
    }

    // Depending on the current SUB_STATE, press the item that will take the player to the correct
    // state to do the next thing in the tutorial
    public void ClickSomewhereToDoSomething() {
        // A row with SUB_STATE data jumps straight to that sub-state, and a booster row is pressed
        // as if clicked; rows with other data are left alone.
        ShopListItem itemToDo = TutorialUIController.Instance.GetSomethingToDo();
        
        // see what needs to be pressed and press it
        if(itemToDo.Data is SUB_STATE) {
            ChangeSubState((SUB_STATE)itemToDo.Data);
        }
        else if(itemToDo.Data is BoosterProduct) {
            // Pressed runs the row's own click handling, which for a booster row goes to
            // BoosterCallback.
            itemToDo.Pressed();
        }
    }

    /// <summary>
    /// Waits the given seconds in a coroutine and then calls the tutorial controller's
    /// DelayedAllowInput.
    /// </summary>
    public void DelayedAllowInput(float delay) {
        StartCoroutine(DelayAllowInput(delay));
    }

    private IEnumerator DelayAllowInput(float delay) {
        yield return new WaitForSeconds(delay);

        TutorialUIController.Instance.DelayedAllowInput();
    }

    // Find the corresponding ShopListItem for the given SUB_STATE
    public ShopListItem GetShopListItem(SUB_STATE state) {

        // Each row's data is unboxed as int, so this search fits lists whose rows all carry
        // SUB_STATE or int data, such as the main list.
        foreach (ShopListItem item in shopList.ItemsInUse) {
            if ((int)item.Data == (int)state) {
                return item;
            }
        }
        return null;
    }

    // user has something left i.e. more than 0 of a product he/she owns
	public ShopListItem GetFirstShopListItemOwnedByUser() {
		// could be 0 or more
		foreach (ShopListItem item in shopList.ItemsInUse) {
			// Returns the first row in list order whose GoldCount is above zero, or null if there
			// is none.
			if (item.GoldCount > 0) {
				return item;
			}
		}
		return null;
	}

    // Find the corresponding ShopListItem for the given product id
    public ShopListItem GetShopListItem(string productID) {
        // Matches deck and booster rows by productID and faction rows by the faction's ToString
        // name; returns the first match in list order, or null.
        foreach (ShopListItem item in shopList.ItemsInUse) {
            if (item.Data is DeckProduct) {
                DeckProduct product = (DeckProduct)item.Data;
                if (product.productID == productID) { 
                    return item;
                }
            }
            else if (item.Data is BoosterProduct) {
                BoosterProduct product = (BoosterProduct)item.Data;
                if (product.productID == productID) {
                    return item;
                }
            }
            else if (item.Data is GameConstants.Faction) {
                GameConstants.Faction itemFaction = (GameConstants.Faction)item.Data;
                // Faction rows are matched by comparing the enum's name with the product ID.
                if (itemFaction.ToString() == productID) {
                    return item;
                }
            }
        }
        return null;
    }

	// TUTORIAL
    // use tut prices
    private void SetTutorialPrices(SUB_STATE _subState) {

        // Only STARTER_DECKS and DECK_VIEW change anything; other sub-states fall through the
        // switch.
        switch (_subState) {
            case SUB_STATE.STARTER_DECKS:
                // grab the prices of the decks and set their price to 0
                ShopListItem pInfo = GetShopListItem("Servants of the Bear");
                // Each lookup must find its row, because the result is used without a null check.
                pInfo.SetTutorialPrice(0);
                ShopListItem dInfo = GetShopListItem("Danann Faeriefolk");
                dInfo.SetTutorialPrice(0);
                ShopListItem vInfo = GetShopListItem("Vril Mob");
                vInfo.SetTutorialPrice(0);
                ShopListItem fInfo = GetShopListItem("Zahir Apprentices");
                fInfo.SetTutorialPrice(0);

                // if its starter decks, we change the sub header to "choose your faction"
                menuSubHeader.SetString(Translations.GetString(1578).ToUpper());
                break;
            case SUB_STATE.DECK_VIEW:
                menuSubHeader.SetString(Translations.GetString(1578).ToUpper());
                break;
        }
    }

    // for the first tutorial, disable the items we dont want them to buy yet
    public void DisableNetherItems() {
        // Missing rows come back as null and are skipped below, so the same call works on the
        // booster list, where the deck rows are absent, and on the deck list, where the booster
        // row is absent.
        ShopListItem bo = GetShopListItem("10cardboosternether");
        ShopListItem so = GetShopListItem("Sons of Osiris");
        ShopListItem de = GetShopListItem("Dragon Enclave");

        // booster
        if (bo != null) {
            // The booster row is greyed and loses ListItemPressed on both its main button and its
            // buy button.
            bo.gameObject.BroadcastMessage("SetColor", Color.gray, SendMessageOptions.DontRequireReceiver);
            // remove the main button
            bo.transform.FindChild("Button").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressed);
            // remove the callback from the secondary button for buying
            bo.transform.FindChild("ButtonBuyBooster").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressed);
        }

        // osiris
        if (so != null) {
            // Deck rows lose ListItemPressedSecondary on the main and buy buttons and
            // ListItemPressed on the show-deck button.
            so.transform.BroadcastMessage("SetColor", Color.gray, SendMessageOptions.DontRequireReceiver);
            // remove the main button
            so.transform.FindChild("Button").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressedSecondary);
            // remove the callback from the secondary buttons for showing or buying
            so.transform.FindChild("ButtonShowDeck").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressed);
            so.transform.FindChild("ButtonBuyDeck").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressedSecondary);
        }

        // dragon
        if (de != null) {
            de.transform.BroadcastMessage("SetColor", Color.gray, SendMessageOptions.DontRequireReceiver);
            // remove the main button
            de.transform.FindChild("Button").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressedSecondary);
            // remove the callback from the secondary buttons for showing or buying
            de.transform.FindChild("ButtonShowDeck").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressed);
            de.transform.FindChild("ButtonBuyDeck").GetComponent<UIButton>().RemoveValueChangedDelegate(shopList.ListItemPressedSecondary);
        }
    }

    #endregion // Shop Tutorial

    #region Properties

    /// <summary>
    /// Return pointer to shopscrolllist.
    /// </summary>
    /// <returns></returns>
    public ShopScrollList GetScrollList() {
        // Gives other components the list found in Awake.
        return shopList;
    }

    // this is needed to reposition the card so it goes back to where it came from
    public void RepositionWithDelay(MyCollectionDelayHelper del, float delay) {
        // Runs the given delegate after the delay through a coroutine on this object.
        StartCoroutine(StartRepositionWithDelay(del, delay));
    }

    /// <summary>
    /// The delegate is called once after the wait; stopping this object's coroutines first cancels
    /// it.
    /// </summary>
    private IEnumerator StartRepositionWithDelay(MyCollectionDelayHelper del, float delay) {
        yield return new WaitForSeconds(delay);

        del();
    }

    // Darken zoomed card
    public void DarkenZoomViewCard(bool val) {
        // Darkens or restores the zoomed card after 0.3 seconds.
        StartCoroutine(DarkZoomView(val, 0.3f));
    }

    /// <summary>
    /// When dismissZoomView is set, the zoom view is dismissed 0.5 seconds after the card is
    /// darkened or restored.
    /// </summary>
    private IEnumerator DarkZoomView(bool val, float delay, bool dismissZoomView = false) {
        yield return new WaitForSeconds(delay);
        zoomView.DarkenShownCard(val);
        if (dismissZoomView) {
            yield return new WaitForSeconds(0.5f);
            zoomView.Dismiss();
        }
    }

    // Delay dismission
    public void DismissZoomView() {
        // Restores the card after 0.3 seconds and dismisses the zoom view 0.5 seconds later, 0.8
        // seconds in total.
        StartCoroutine(DarkZoomView(false, 0.3f, true));
    }

    /// <summary>
    /// Starts the zoom view dismissal and, separately, the wait before the collection list is
    /// opened.
    /// </summary>
    public void ChangeSubStateToMyCollection() {
        DismissZoomView();
        StartCoroutine(StartChangeSubStateToMyCollection());
    }

    /// <summary>
    /// Waits 1.5 seconds, then checks every 0.1 seconds until the dismissal has finished, opens
    /// MY_COLLECTION and advances the tutorial.
    /// </summary>
    private IEnumerator StartChangeSubStateToMyCollection() {
        yield return new WaitForSeconds(1.5f);
        // Polling keeps the list from being rebuilt while the zoomed card is still leaving.
        while(zoomView.IsDismissInProgress()) {
            yield return new WaitForSeconds(0.1f);
        }
        changeSubState(SUB_STATE.MY_COLLECTION);
        TutorialUIController.Instance.SetTutorialUI();
    }

    private void DisableButton(UIButton button) {
        // The button stays visible but ignores input.
        button.controlIsEnabled = false;
    }

    /// <summary>
    /// The button and all its children are activated, and the object's own active flag is also set.
    /// </summary>
    public void ShowBackButton() {
        shopBackBtn.SetActiveRecursively(true);
        shopBackBtn.active = true;
    }

    /// <summary>
    /// The same two calls as ShowBackButton with false.
    /// </summary>
    public void HideBackButton() {
        shopBackBtn.SetActiveRecursively(false);
        shopBackBtn.active = false;
    }

    /// <summary>
    /// Reads the blinking text under the enemy card cover, which exists only when Awake ran during
    /// the shop tutorial.
    /// </summary>
    public BlinkingText BlinkingText {
        get { return enemyCardCover.transform.FindChild("blinkingtext").GetComponentInChildren<BlinkingText>(); }
    }

    /// <summary>
    /// Switches between the booster list and the booster open view; leaving the list fills the
    /// booster view again with no delay and allows its back button.
    /// </summary>
    public void ShowBoosterListView() {
        if (SubState != SUB_STATE.BOOSTER_LIST) {
            changeSubState(SUB_STATE.BOOSTER_LIST, receivedBoosterCards);
           
        }
        else {
            // The parameter is not read by the BOOSTER_OPEN case; DelayedViewSwap fills the view
            // from receivedBoosterCards.
            changeSubState(SUB_STATE.BOOSTER_OPEN, receivedBoosterCards);
            StartCoroutine(DelayedViewSwap(0.0f));

            // allow the back button to appear on the main screen
            boosterView.showBackButton = true;
        }
    }

    #endregion // Properties
}
