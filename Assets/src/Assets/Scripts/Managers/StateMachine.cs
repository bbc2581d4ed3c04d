/*
 * Defines the menu and game screens as State subclasses. Most constructors set the state's STATES
 * value, and MainGame and SinglePlayerLobby also set asyncLoadingRequired. Each Trigger maps an
 * SM_EVENTS value to a transition: StateMachine.ChangeState, StateMachine.ChangeToPreviousState,
 * or a sub-state change in the shop or deck editor. Back usually returns to
 * StateMachine.PreviousState, falling back to a fixed screen when that is Null. Static flags carry
 * context from one state to the next: FriendMatch's fields, KeyboardInput.allowInput,
 * TutorialManager.startedFromMenu and GameStarted, and SaveManager.loggedOut. Events without a
 * case only log a message and leave the state unchanged.
 */
using UnityEngine;
using GarbeRio.Extraordinaries;

#region States
/// <summary>
/// Root screen after login: forwards each menu button event to its screen, and turns Back into
/// closing the news view or leaving for login or registration.
/// </summary>
public class MainMenu : State
{
    public bool showingPlayMenu = false;
    public MainMenu()
    {
        state = STATES.MainMenu;
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            case SM_EVENTS.PlayMenuScreen:
                StateMachine.ChangeState(STATES.PlayMenu);
                break;
            case SM_EVENTS.DeckManager:
                StateMachine.ChangeState(STATES.DeckManagement);
                break;
            case SM_EVENTS.AccountManager:
                StateMachine.ChangeState(STATES.AccountManagement);
                break;
            case SM_EVENTS.Options:
                StateMachine.ChangeState(STATES.OptionsScreen);
                break;
            case SM_EVENTS.ShopScreen:
                StateMachine.ChangeState(STATES.ShopScreen);
                break;
            case SM_EVENTS.LinksMenu:
                StateMachine.ChangeState(STATES.LinksMenu);
                break;
            // SinglePlayerGame state is reset on every Back, even when Back only closes the news
            // view and the menu stays current.
            case SM_EVENTS.Back:
                SinglePlayerGame.ResetState();
                // GameObject.Find looks the object up by name on each Back, so the scene must hold
                // an object named "MainMenuMenu" with a MainMenuManager component.
                MainMenuManager manager = GameObject.Find("MainMenuMenu").GetComponent<MainMenuManager>();
                // While the news view is visible, Back only hides it, and a second Back is needed
                // to leave the main menu.
                if (manager.newsView.visible)
                {
                    manager.newsView.Hide();
                }
                else
                {
                    // An offline session re-enables connections before the login screen is shown.
                    if (SinglePlayerGame.offlineGame)
                    {
                        ConnectionManager.Instance.disableConnections = false;
                        StateMachine.ChangeState(STATES.LoginScreen);
                    }
                    else
                    {
                        // Online sessions with a saved password are marked logged out and go to
                        // login; without one they go to registration.
                        if (SaveManager.GetPasswordSet())
                        {
                            SaveManager.loggedOut = true;
                            StateMachine.ChangeState(STATES.LoginScreen);
                        }
                        else
                        {
                            StateMachine.ChangeState(STATES.RegisterScreen);
                        }
                    }
                }
                break;
            case SM_EVENTS.LanguageMenu:
                StateMachine.ChangeState(STATES.LanguageMenu);
                break;
            // Events not listed above do nothing but log, and the current state stays.
            default:
                Debug.Log("no action defined");
                break;
        }
    }

}

/// <summary>
/// Play hub: QuickChallenge goes straight to DeckSelection, while OfflineGame goes through the
/// lobby, whose AIOpponentSelected event leads on to DeckSelection.
/// </summary>
public class PlayMenuState : State
{
    public PlayMenuState()
    {
        state = STATES.PlayMenu;
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            case SM_EVENTS.QuickChallenge:
                StateMachine.ChangeState(STATES.DeckSelection);
                break;
            case SM_EVENTS.OfflineGame:
                StateMachine.ChangeState(STATES.SinglePlayerLobby);
                break;
            case SM_EVENTS.Leaderboards:
                StateMachine.ChangeState(STATES.Leaderboard);
                break;
            case SM_EVENTS.HelpMenu:
                StateMachine.ChangeState(STATES.HelpMenu);
                break;
			case SM_EVENTS.Back:	
				StateMachine.ChangeState(STATES.MainMenu);
				break;
			case SM_EVENTS.FriendMatch:
				StateMachine.ChangeState(STATES.FriendMatch);
				break;
            // InitWithSubstate is written after ChangeState, so it goes to the ShopScreen object
            // that currentStateObject holds once the switch is made, not to this state.
            case SM_EVENTS.ShopScreenInfluence:
                StateMachine.ChangeState(STATES.ShopScreen);
                ShopScreen shopScreen = StateMachine.currentStateObject as ShopScreen;
                shopScreen.InitWithSubstate = Shop.SUB_STATE.INFLUENCE;
                break;
            case SM_EVENTS.TutorialScreen:
                // Tutorial UI is released before the Tutorial state is entered, the same order
                // used by ShopScreen and SinglePlayerLobby.
                TutorialUIController.Release();
                StateMachine.ChangeState(STATES.Tutorial);
                break;
            default:
                Debug.Log("no action defined");
                break;
        }
    }

}

public class Options : State
{
    public Options()
    {
        state = STATES.OptionsScreen;
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            // Back always returns to MainMenu, however Options was reached.
            case SM_EVENTS.Back:
                StateMachine.ChangeState(STATES.MainMenu);
                break;
            case SM_EVENTS.LanguageMenu:
                StateMachine.ChangeState(STATES.LanguageMenu);
                break;
            default:
                Debug.Log("no action defined");
                break;
        }
    }

}

public class HelpMenu : State
{
    public HelpMenu()
    {
        state = STATES.HelpMenu;
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            // Back returns to PlayMenu. HelpMenu is also where MainGame goes after a tutorial that
            // was started from the menu ends.
            case SM_EVENTS.Back:
                StateMachine.ChangeState(STATES.PlayMenu);
                break;
            case SM_EVENTS.TutorialScreen:
                StateMachine.ChangeState(STATES.Tutorial);
                break;

            default:
                Debug.Log("no action defined");
                break;
        }
    }

}

public class AccountManagement : State
{
    public AccountManagement()
    {
        state = STATES.AccountManagement;
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            case SM_EVENTS.Back:
                // With no recorded previous state, Back falls back to the login screen instead of
                // calling ChangeState with Null.
                if (StateMachine.PreviousState == STATES.Null)
                {
                    StateMachine.ChangeState(STATES.LoginScreen);
                }
                else
                {
                    StateMachine.ChangeState(StateMachine.PreviousState);
                }
                break;
            default:
                Debug.Log("no action defined");
                break;
        }
    }

}

public class ShopScreen : State
{
    /// <summary>
    /// Filled in by PlayMenuState and SinglePlayerLobby right after they switch to the shop, to
    /// request the INFLUENCE section.
    /// </summary>
    public Shop.SUB_STATE InitWithSubstate;
    public ShopScreen()
    {
        state = STATES.ShopScreen;
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            case SM_EVENTS.Back:
                // Back steps up one level. From MAIN it leaves the shop. From a top-level section
                // it returns to MAIN. Nested views return to their parent: DECK_VIEW to
                // STARTER_DECKS, BOOSTER_OPEN and BOOSTER_LIST to BOOSTER, FACTION_SHOP to
                // MY_COLLECTION.
                switch (Shop.Instance.SubState)
                {
                    case Shop.SUB_STATE.MAIN:
                        // The shop is released before the state change, so the next screen starts
                        // without a live Shop instance.
                        Shop.Release();
                        // A shop entered from the tutorial does not return into it: keyboard input
                        // is turned back on and MainMenu is shown.
                        if (StateMachine.PreviousState == STATES.Tutorial)
                        {
                            KeyboardInput.allowInput = true;
                            StateMachine.ChangeState(STATES.MainMenu);

                        }
                        else
                        {
                            // Otherwise return to whichever state opened the shop, or to MainMenu
                            // when none is recorded.
                            if (StateMachine.PreviousState != STATES.Null)
                                StateMachine.ChangeState(StateMachine.PreviousState);
                            else
                                StateMachine.ChangeState(STATES.MainMenu);
                        }
                        break;
                    case Shop.SUB_STATE.INFLUENCE:
                    case Shop.SUB_STATE.BOOSTER:
                    case Shop.SUB_STATE.STARTER_DECKS:
                    case Shop.SUB_STATE.CARD_SHOP:
                    case Shop.SUB_STATE.HERO_SHOP:
                    case Shop.SUB_STATE.PLAYSETS:
                    case Shop.SUB_STATE.VOUCHERS:
                    case Shop.SUB_STATE.SUBSCRIPTION_SHOP:
                    case Shop.SUB_STATE.CARD_MARKET:
                    case Shop.SUB_STATE.EXTRAS:
                        Shop.ChangeSubState(Shop.SUB_STATE.MAIN);
                        break;
                    case Shop.SUB_STATE.FACTION_SHOP:
                        Shop.ChangeSubState(Shop.SUB_STATE.MY_COLLECTION);
                        break;
                    case Shop.SUB_STATE.DECK_VIEW:
                        Shop.ChangeSubState(Shop.SUB_STATE.STARTER_DECKS);
                        break;
                    case Shop.SUB_STATE.BOOSTER_OPEN:
                        Shop.ChangeSubState(Shop.SUB_STATE.BOOSTER);
                        break;
                    case Shop.SUB_STATE.BOOSTER_LIST:
                        Shop.ChangeSubState(Shop.SUB_STATE.BOOSTER);
                        break;
                    case Shop.SUB_STATE.MY_COLLECTION:
                        Shop.ChangeSubState(Shop.SUB_STATE.MAIN);
                        break;
                    // A SUB_STATE with no parent listed here throws, so each new shop sub-state
                    // needs a case in this switch.
                    default:
                        throw new System.NotImplementedException();
                }
                break;
            case SM_EVENTS.TutorialScreen:
                TutorialUIController.Release();
                StateMachine.ChangeState(STATES.Tutorial);
                break;
            // Same as Tutorial's own TutorialExit, except the tutorial UI is also released here
            // because the shop may be showing it.
            case SM_EVENTS.TutorialExit:
                KeyboardInput.allowInput = true;
                TutorialUIController.Release();
                StateMachine.ChangeState(STATES.MainMenu);
                break;
            default:
                Debug.Log("no action defined");
                break;
        }
    }

}

/// <summary>
/// Lobby for choosing an offline opponent, flagged for asynchronous loading like MainGame.
/// </summary>
public class SinglePlayerLobby : State
{
    public SinglePlayerLobby()
    {
        state = STATES.SinglePlayerLobby;
        asyncLoadingRequired = true;
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            // Back returns to whichever screen opened the lobby, such as PlayMenu or MainGame
            // after an offline match.
            case SM_EVENTS.Back:
                StateMachine.ChangeToPreviousState();
                break;
            // Picking an opponent moves on to deck selection, where the OfflineGame or
            // OnlineAIGame event starts the match.
            case SM_EVENTS.AIOpponentSelected:
                StateMachine.ChangeState(STATES.DeckSelection);
                break;
            case SM_EVENTS.ShopScreenInfluence:
                StateMachine.ChangeState(STATES.ShopScreen);
                ShopScreen shopScreen = StateMachine.currentStateObject as ShopScreen;
                shopScreen.InitWithSubstate = Shop.SUB_STATE.INFLUENCE;
                break;
            case SM_EVENTS.TutorialScreen:
                TutorialUIController.Release();
                StateMachine.ChangeState(STATES.Tutorial);
                break;
            default:
                // Unlike most states, the unhandled event's name is included in the log.
                Debug.Log("no action defined: " + eventType.ToString());
                break;
        }
    }

}

public class Leaderboard : State
{
    public Leaderboard()
    {
        state = STATES.Leaderboard;
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            // Back returns to the state the leaderboard was opened from.
            case SM_EVENTS.Back:
                StateMachine.ChangeToPreviousState();
                break;
            default:
                Debug.Log("no action defined");
                break;
        }
    }

}

public class LinksMenu : State
{
    public LinksMenu()
    {
        state = STATES.LinksMenu;
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            // Back always goes to MainMenu, the only state shown here that opens LinksMenu.
            case SM_EVENTS.Back:
                StateMachine.ChangeState(STATES.MainMenu);
                break;
            default:
                Debug.Log("no action defined");
                break;
        }
    }
}

public class LanguageMenu : State
{
    public LanguageMenu()
    {
        state = STATES.LanguageMenu;
    }

    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            // The language menu can be opened from Tutorial before login, so Back returns there
            // unless MainSupport reports a logged-in session.
            case SM_EVENTS.Back:
                if (MainSupport.IsLoggedIn())
                {
                    StateMachine.ChangeState(STATES.MainMenu);
                }
                else
                {
                    StateMachine.ChangeState(STATES.Tutorial);
                }

                break;
            default:
                Debug.Log("no action defined");
                break;
        }
    }
}

/// <summary>
/// Match state: decides where to go when a match ends, and tears down game objects and caches on
/// leaving.
/// </summary>
public class MainGame: State
{
    public MainGame()
    {
        state = STATES.MainGame;
        asyncLoadingRequired = true;
    }

    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            // GameStarted is cleared on each way out of the match, so tutorial code never sees a
            // finished game as running.
            case SM_EVENTS.GameOver:
                {
                    GarbeRio.GameEngine.TutorialManager.GameStarted = false;
                    StateMachine.ChangeState(STATES.PlayMenu);
                    break;
                }

            case SM_EVENTS.OfflineGame:
                {
                    GarbeRio.GameEngine.TutorialManager.GameStarted = false;
                    StateMachine.ChangeState(STATES.SinglePlayerLobby);
                    break;
                }
			
			// Teardown goes in this order: the Game first (only if one exists), then the UI
			// controllers, the play controller and card prefab caches. After that, tutorial
			// progress decides the next screen.
			case SM_EVENTS.TutorialGame:
			{
			    if (GarbeRio.GameEngine.Game.Instance != null)
			    {
			        GarbeRio.GameEngine.Game.Release();
			    }
                
			    MainGameUIController.Release();
			    TutorialUIController.Release();
			    GarbeRio.GameEngine.PlayController.Release();
                CardToPrefab.ReleaseCaches();

                GarbeRio.GameEngine.TutorialManager.GameStarted = false;

				/// if one of tutorials is started, check if they need to be resetted,
				/// which is a neccessary step for making cards finally playable out of hand.
				if ((GarbeRio.GameEngine.TutorialManager.Instance.CurrentTutorial == GarbeRio.GameEngine.TutorialManager.TutorialProgress.SHOP_BOOSTER
					|| GarbeRio.GameEngine.TutorialManager.Instance.CurrentTutorial == GarbeRio.GameEngine.TutorialManager.TutorialProgress.DONE) 
					&& GarbeRio.GameEngine.TutorialManager.Instance.IsTutorialDone(GarbeRio.GameEngine.TutorialManager.TutorialProgress.SHOP_BOOSTER))
				{
					// Progress is pinned to DONE, and startedFromMenu is cleared, so a menu-start
					// flag cannot send the player to HelpMenu later.
					GarbeRio.GameEngine.TutorialManager.Instance.CurrentTutorial = GarbeRio.GameEngine.TutorialManager.TutorialProgress.DONE;
					GarbeRio.GameEngine.TutorialManager.startedFromMenu = false;
					StateMachine.ChangeState(STATES.Tutorial);
				}
				
				// Tutorial from Settings Menu.
			    else if (GarbeRio.GameEngine.TutorialManager.startedFromMenu)
				{
					// The flag is cleared and progress set back to UNDONE before returning to the
					// help menu the tutorial was launched from.
					GarbeRio.GameEngine.TutorialManager.startedFromMenu = false;
					GarbeRio.GameEngine.TutorialManager.Instance.CurrentTutorial = GarbeRio.GameEngine.TutorialManager.TutorialProgress.UNDONE;
					StateMachine.ChangeState(STATES.HelpMenu);
				}
				
				// Initial Tutorial.
				else 
				{
					StateMachine.ChangeState(STATES.Tutorial);
				}
                break;
			}
            // Entering the match needs no work here.
            case SM_EVENTS.OnEnter:
                break;
            // OnExit repeats the TutorialGame teardown except for TutorialUIController.
            // Game.Release runs only when an instance exists; the other releases always run.
            case SM_EVENTS.OnExit:
                if (GarbeRio.GameEngine.Game.Instance != null)
                {
                    GarbeRio.GameEngine.Game.Release();
                }
			    GarbeRio.GameEngine.TutorialManager.GameStarted = false;
			    MainGameUIController.Release();
			    GarbeRio.GameEngine.PlayController.Release();
                CardToPrefab.ReleaseCaches();
                break;
            // Back does not leave the match; it opens or closes the in-game menu.
            case SM_EVENTS.Back:
                MainGameUIController.Instance.ToggleMenu();
                break;
            default:
                Debug.Log("no action defined");
                break;
        }
    }

}

public class DeckManagement : State
{
    /// <summary>
    /// DeckManagement fields are set by the shop events below just before leaving for the shop; -1
    /// in the int fields means no page or card was recorded.
    /// </summary>
    public GarbeRio.Extraordinaries.Server.DeckData deckBeingEdited;
    public bool buyInfluence = false;
    public int deckEditViewPage = -1;
    public int cardPoolViewPage = -1;
    public int selectedCard = -1;

    public DeckManagement()
    {
        state = STATES.DeckManagement;
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            case SM_EVENTS.Back:
                // Back steps up one level. From MAIN the editor is released and the state is left.
                // From CREATE_NEW, EDITING or DELETE it returns to MAIN. Any other sub-state has
                // no case and Back does nothing.
                switch (DeckEditor.Instance.SubState)
                {
                    case DeckEditor.SUB_STATE.MAIN:
                        DeckEditor.Release();
                        // Falls back to MainMenu when no previous state is recorded.
                        if (StateMachine.PreviousState != STATES.Null)
                            StateMachine.ChangeToPreviousState();
                        else
                            StateMachine.ChangeState(STATES.MainMenu);
                        break;
                    case DeckEditor.SUB_STATE.CREATE_NEW:
                        DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.MAIN);
                        break;
                    case DeckEditor.SUB_STATE.EDITING:
                        DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.MAIN);
                        break;
                    case DeckEditor.SUB_STATE.DELETE:
                        DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.MAIN);
                        break;
                }
                break;
            case SM_EVENTS.CreateNewDeck:
                DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.CREATE_NEW);
                break;
            // Choosing a symbol and editing an existing deck both open the EDITING sub-state.
            case SM_EVENTS.SymbolSelected:
                DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.EDITING);
                break;
            case SM_EVENTS.EditDeck:
                DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.EDITING);
                break;
            case SM_EVENTS.DeleteDeck:
                DeckEditor.ChangeSubState(DeckEditor.SUB_STATE.DELETE);
                break;
            // The current page of both the deck list and the card pool view is recorded on this
            // object before the shop opens; buyInfluence false and selectedCard -1 mark a plain
            // shop visit.
            case SM_EVENTS.ShopScreen:
                deckEditViewPage = DeckEditor.Instance.deckEdit.GetCurrentPage();
                cardPoolViewPage = DeckEditor.Instance.cardPoolEdit.GetCurrentPage();
                buyInfluence = false;
                selectedCard = -1;

                DeckEditor.Instance.deckEdit.IsDeckChanged();
                

                StateMachine.ChangeState(STATES.ShopScreen);
                break;
            case SM_EVENTS.ShopScreenInfluence:
                deckEditViewPage = DeckEditor.Instance.deckEdit.GetCurrentPage();
                cardPoolViewPage = DeckEditor.Instance.cardPoolEdit.GetCurrentPage();
                buyInfluence = true;
                // For an influence purchase, the CardClass of the zoomed card is stored as
                // selectedCard, so a card must be on display in the zoomed view.
                selectedCard = DeckEditor.Instance.zoomedCardView.DisplayedCard.CardClass;

                DeckEditor.Instance.deckEdit.IsDeckChanged();
                
                StateMachine.ChangeState(STATES.ShopScreen);
                break;
            default:
                Debug.Log("no action defined: " + eventType.ToString());
                break;
        }

    }

}

/// <summary>
/// Deck picker shared by quick, friend and offline matches; the event it receives decides how the
/// chosen deck's match is started.
/// </summary>
public class DeckSelection : State
{
    public DeckSelection()
    {
        state = STATES.DeckSelection;
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            case SM_EVENTS.Back:
                // Debug builds throw when PreviousState is none of the five expected callers, so a
                // new route into DeckSelection shows up during testing. Release builds skip the
                // check.
                if ( Debug.isDebugBuild &&
                    StateMachine.PreviousState != STATES.MainMenu &&
                    StateMachine.PreviousState != STATES.SinglePlayerLobby &&
					StateMachine.PreviousState != STATES.Null &&
					StateMachine.PreviousState != STATES.FriendMatch &&
					StateMachine.PreviousState != STATES.PlayMenu )
                {
                    throw new System.Exception("DeckSelection: invalid return state ");
                }

                if ( StateMachine.PreviousState != STATES.Null)
                    StateMachine.ChangeToPreviousState();
                else
                    StateMachine.ChangeState(STATES.MainMenu);
                break;
            // Default enters MainGame without building a Game or controller here.
            case SM_EVENTS.Default:
                StateMachine.ChangeState(STATES.MainGame);
                break;
            case SM_EVENTS.StartOnlineGame:
                // The friend-match flag set by FriendMatch picks REMOTE_FRIEND; otherwise the
                // match is a ranked REMOTE game.
                GarbeRio.GameEngine.Game.GameType type = FriendMatch.friendlyMatchStarted ? GarbeRio.GameEngine.Game.GameType.REMOTE_FRIEND : GarbeRio.GameEngine.Game.GameType.REMOTE ;
                GarbeRio.GameEngine.Game game = new GarbeRio.GameEngine.Game(null, null, type);
				// The RemotePlayController is built around the new Game before the state switch,
				// so both exist when MainGame is entered.
				new GarbeRio.GameEngine.RemotePlayController(game);
                StateMachine.ChangeState(STATES.MainGame);

                if (type == GarbeRio.GameEngine.Game.GameType.REMOTE)
                {
                    // The first-play events fire only while the counter is still 0, before it is
                    // incremented. Example: RankedMatches 0 reports PLAYER_FIRST_PLAY_ONLINE_MATCH
                    // and becomes 1; at 1 the next match skips that report.
                    if (MainSupport.RankedMatches == 0)
                    {
                        EventReporter.ReportEvent("PLAYER_FIRST_PLAY_ONLINE_MATCH", true, false);

                        // Report to TapJoy Server.
                        TapJoyWrapper.ReportTapJoyEvent("ppa5");
                    }

                    MainSupport.RankedMatches++;


                    EventReporter.ReportEvent("ONLINE_MATCH_FOUND_HUMAN_OPPONENT", true, false);
                }
                else
                {
                    // Friend matches keep a separate counter with the same once-at-zero rule, and
                    // they send no TapJoy event.
                    if (MainSupport.FriendMatches == 0)
                    {
                        EventReporter.ReportEvent("PLAYER_FIRST_PLAY_FRIEND_MATCH", true, false);
                    }

                    MainSupport.FriendMatches++;


                    EventReporter.ReportEvent("FRIEND_MATCH_FOUND_GAME", true, false);
                }

				// Polling stops once the match is found and the state has already changed.
				ConnectionManager._StopPoll();
				break;
            // The AI match sends the first-play TapJoy event when RankedMatches is 0 but does not
            // increment the counter, so it fires again until a ranked REMOTE match is played.
            case SM_EVENTS.OnlineAIGame:
                if (MainSupport.RankedMatches == 0)
                {
                    // Report to TapJoy Server.
                    TapJoyWrapper.ReportTapJoyEvent("ppa5");
                }
                // The only difference from OfflineGame below is the argument: true here, false
                // there.
                GridTest.StartOfflineGame(true);
                break;
            case SM_EVENTS.OfflineGame:
                GridTest.StartOfflineGame(false);
                break;
            // Leaving deck selection clears the friend-match flags and join code, so the next
            // entry starts as a normal ranked match.
            case SM_EVENTS.OnExit:
                FriendMatch.friendlyMatchStarted = false;
                FriendMatch.joining = false;
                FriendMatch.joinCode = 0;
                break;
            default:
                Debug.Log("no action defined");
                break;
        }
    }

}

public class FriendMatch : State
{
	/// <summary>
	/// These are static so they outlive the FriendMatch state object; DeckSelection reads
	/// friendlyMatchStarted when starting an online game and clears all three on exit.
	/// </summary>
	public static bool friendlyMatchStarted = false;
	public static bool joining = false;
	public static int joinCode = 0;
	
	public FriendMatch()
    {
        state = STATES.FriendMatch;
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            case SM_EVENTS.Back:
				// Cleared before leaving, so a later quick challenge is not treated as a friend
				// match.
				friendlyMatchStarted = false;
                StateMachine.ChangeToPreviousState();
                break;
			// Creating and joining both go to deck selection with friendlyMatchStarted set; only
			// the joining flag tells them apart.
			case SM_EVENTS.CreateGame:
				friendlyMatchStarted = true;
				joining = false;
				StateMachine.ChangeState(STATES.DeckSelection);
                break;
			case SM_EVENTS.JoinGame:	
				joining = true;
				friendlyMatchStarted = true;
				StateMachine.ChangeState(STATES.DeckSelection);	
				break;	
			default:
                Debug.Log("no action defined");
                break;
        }
    }
}

/// <summary>
/// Tutorial flow screen. Its constructor sets no STATES value, and it routes to the shop, main menu
/// or language menu.
/// </summary>
public class Tutorial : State
{
	public Tutorial()
    {
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {
            // Default is accepted and deliberately ignored.
            case SM_EVENTS.Default:
                break;
            case SM_EVENTS.ShopScreen:
                StateMachine.ChangeState(STATES.ShopScreen);
                break;
            // Keyboard input is turned back on when leaving the tutorial for the main menu.
            case SM_EVENTS.TutorialExit:
                KeyboardInput.allowInput = true;
                StateMachine.ChangeState(STATES.MainMenu);
                break;
            case SM_EVENTS.LanguageMenu:
                StateMachine.ChangeState(STATES.LanguageMenu);
                break;
            // TutorialScreen changes to STATES.Tutorial again while this state is current.
            case SM_EVENTS.TutorialScreen:
                StateMachine.ChangeState(STATES.Tutorial);
                break;
            // Back is ignored on every tutorial step except FIRST_SCREEN, where it opens the quit
            // dialog.
            case SM_EVENTS.Back:
                if (GarbeRio.GameEngine.TutorialManager.Instance.CurrentTutorial ==
                    GarbeRio.GameEngine.TutorialManager.TutorialProgress.FIRST_SCREEN)
                {
                    GlobalUIController.ShowQuitDialog();
                }
                break;
            default:
                Debug.Log("no action defined");
                break;
        }
	}
}

/// <summary>
/// Registration screen: Back offers to quit, and Default moves on to the main menu.
/// </summary>
public class Register : State
{
	public Register()
    {
    }
    public override void Trigger(SM_EVENTS eventType)
    {
        switch (eventType)
        {

			case SM_EVENTS.Back:
				GlobalUIController.ShowQuitDialog();
				break;
            case SM_EVENTS.Default:
	            StateMachine.ChangeState(STATES.MainMenu);
                break;
           default:
                Debug.Log("no action defined");
                break;
        }
	}
}
#endregion
