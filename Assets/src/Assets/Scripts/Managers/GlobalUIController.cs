/*
 * Maps each menu button to a state-machine event: every button method plays the button-press sound
 * and then triggers its SM_EVENTS value through Press. The quit dialog is a two-button popup with
 * translated texts, and its answer goes to QuitAnswer, which quits the application only on yes.
 * The button methods are instance members so the UI can call them on the component, while the
 * shared helpers are static.
 */
using UnityEngine;

// The menus' state-machine buttons (EZ GUI buttons invoke these on the object tagged "GlobalUIController").
public class GlobalUIController : MonoBehaviour
{
	public static void playSoundEffect()
	{
		AudioManager._PlaySfx(SFX.ButtonPressed);
	}

	public static void ShowQuitDialog()
	{
		SimplePopup.ShowDefaultTwoButtonPopup(QuitAnswer, Translations.GetString(Translations.TranslationKey.QUIT_QUESTION),
			Translations.GetString(Translations.TranslationKey.YES), Translations.GetString(Translations.TranslationKey.NO));
	}

	static void QuitAnswer(bool quit)
	{
		if (quit)
			Application.Quit();
	}

	static void Press(SM_EVENTS eventType)
	{
		// Sound first, then the event; every button method goes through here, so a new button
		// needs only a one-line method with its event.
		playSoundEffect();
		StateMachine.Trigger(eventType);
	}

	public void buttonBack() { Press(SM_EVENTS.Back); }
	public void buttonPlayMenuScreen() { Press(SM_EVENTS.PlayMenuScreen); }
	public void buttonDeckManager() { Press(SM_EVENTS.DeckManager); }
	public void buttonAccountManager() { Press(SM_EVENTS.AccountManager); }
	public void buttonOptions() { Press(SM_EVENTS.Options); }
	public void buttonShopScreen() { Press(SM_EVENTS.ShopScreen); }
	public void buttonLinksMenu() { Press(SM_EVENTS.LinksMenu); }
	public void buttonLanguageMenu() { Press(SM_EVENTS.LanguageMenu); }
	public void buttonQuickChallenge() { Press(SM_EVENTS.QuickChallenge); }
	public void buttonOfflineGame() { Press(SM_EVENTS.OfflineGame); }
	public void buttonLeaderboards() { Press(SM_EVENTS.Leaderboards); }
	public void buttonHelpMenu() { Press(SM_EVENTS.HelpMenu); }
	public void buttonFriendMatch() { Press(SM_EVENTS.FriendMatch); }
	public void buttonTutorialScreen() { Press(SM_EVENTS.TutorialScreen); }
	public void buttonTutorialExit() { Press(SM_EVENTS.TutorialExit); }
	public void buttonDeckManagerCreateNewDeck() { Press(SM_EVENTS.CreateNewDeck); }
	public void buttonDeckManagerSymbolSelected() { Press(SM_EVENTS.SymbolSelected); }
	public void buttonDeckManagerEditDeck() { Press(SM_EVENTS.EditDeck); }
	public void buttonDeckManagerDeleteDeck() { Press(SM_EVENTS.DeleteDeck); }
}
