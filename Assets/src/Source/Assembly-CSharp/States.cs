/*
 * Factory that maps each STATES value to a new instance of its State subclass, so every call gives
 * a fresh object. Several ids map to differently named classes, such as OptionsScreen to Options,
 * PlayMenu to PlayMenuState and RegisterScreen to Register.
 */
using System;

public class States
{
    public static State CreateState(STATES currentState)
    {
        switch (currentState)
        {
            case STATES.Splash:
                return new Splash();
            case STATES.LoadingScreen:
                return new LoadingScreen();
            case STATES.LoginScreen:
                return new LoginScreen();
            case STATES.MainMenu:
                return new MainMenu();
            case STATES.OptionsScreen:
                return new Options();
            case STATES.HelpMenu:
                return new HelpMenu();
            case STATES.AccountManagement:
                return new AccountManagement();
            case STATES.SinglePlayerLobby:
                return new SinglePlayerLobby();
            case STATES.Leaderboard:
                return new Leaderboard();
            case STATES.ShopScreen:
                return new ShopScreen();
            case STATES.MainGame:
                return new MainGame();
            case STATES.DeckManagement:
                return new DeckManagement();
            case STATES.DeckSelection:
                return new DeckSelection();
            case STATES.FriendMatch:
                return new FriendMatch();
            case STATES.PlayMenu:
                return new PlayMenuState();
            case STATES.Tutorial:
                return new Tutorial();
            case STATES.LinksMenu:
                return new LinksMenu();
            case STATES.LanguageMenu:
                return new LanguageMenu();
            case STATES.RegisterScreen:
                return new Register();
            default:
                // Any value without a case, STATES.Null included, throws, with the value's name
                // appended to the message.
                throw new Exception("error: no such scene" + currentState);
        }
    }
}
