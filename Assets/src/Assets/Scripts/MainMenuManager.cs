/*
 * Sets up the main menu when its scene starts: it places the bottom buttons, then branches on
 * SinglePlayerGame.offlineGame. The offline branch greys out the online-only buttons and shows a
 * one-time offline notice. The online branch shows either the register or the login button and at
 * most one reminder popup. Popup answers come back through PopupDelegate or PopupDelegateRegister,
 * which report an event and may switch the reminder off in SaveManager. Whether the Play sub-menu
 * is open is a flag on the current MainMenu state object, which ShowPlayMenu, ShowMainMenu and
 * IsShowingSubMenu share.
 */
using UnityEngine;
using System;
using Jalriria;
using GarbeRio;
using GarbeRio.GameEngine;
using Muneris.Takeover;
using GarbeRio.SimpleJSON;
using GarbeRio.GameEngine.AI;

public class MainMenuManager : MonoBehaviour {
		
	public UIPanelManager panelManager;
	public GameObject gamesloadDialogPrefab;
	public NewsView newsView;
	
	/// <summary>
	/// Start uses all six buttons without null checks, so each must be assigned in the inspector.
	/// </summary>
	[SerializeField]
	private UIButton playButton = null;
	[SerializeField]
	private UIButton optionsButton = null;
	[SerializeField]
	private UIButton deckManagerButton = null;
	[SerializeField]
	private UIButton newsButton = null;
	[SerializeField]
	private UIButton shopButton = null;
	[SerializeField]
	private UIButton loginButton = null;
	
	public MainMenuManager()
	{
	}
	
	void Start() {
		
		newsButton.transform.localPosition = new Vector3 (-8f, -4f, 0);
		shopButton.transform.localPosition = new Vector3 (0f, -4f, 0);
		
		deckManagerButton.transform.localPosition = new Vector3 (8f, -4f, 0);
		
		// This replaces any inspector value; if no object named NewsManager exists, Find returns
		// null and this line throws.
		newsView = GameObject.Find("NewsManager").GetComponentInChildren<NewsView>();
		
		if(SinglePlayerGame.offlineGame == true)
		{
			transform.FindByName("RegisterButton").gameObject.SetActive(false);
			Debug.Log("Offline");
			
			// MainSupport.offlinePopupShown is static, so the offline notice appears at most once
			// however often this menu starts.
			if (!MainSupport.offlinePopupShown)
			{
				MainSupport.offlinePopupShown = true;
				string offlineMessage = Translations.GetString(1790);
				// On a fresh install, a second translated line is appended after a newline.
				if (SaveManager.IsFreshInstall())
				{
					offlineMessage = offlineMessage + "\n" + Translations.GetString(1791);
				}
				SimplePopup._PopupSmall().Initialize(Translations.GetString(1164), offlineMessage, true, -40f);
			}
			
			// Offline, only play, options and (below) login stay usable; deck manager, shop and
			// news are greyed out.
			MainMenuManager.SetMenuItemState(playButton, true);
			MainMenuManager.SetMenuItemState(optionsButton, true);

			MainMenuManager.SetMenuItemState(deckManagerButton, false);
			MainMenuManager.SetMenuItemState(shopButton, false);
			MainMenuManager.SetMenuItemState(newsButton, false);
			
			if (loginButton.gameObject.activeInHierarchy)
			{
				loginButton.gameObject.GetComponentInChildren<SpriteText>().Text = Translations.GetString(1631);
			}
		}
		else
		{
			Takeovers.ShowBuiltinUI = true;
			
			// With no saved password the account counts as unregistered, so exactly one of
			// Register and Login is active.
			if (!SaveManager.GetPasswordSet())
			{
				transform.FindByName("RegisterButton").gameObject.SetActive(true);
				transform.FindByName("LoginButton").gameObject.SetActive(false);
			}
			else
			{
				transform.FindByName("RegisterButton").gameObject.SetActive(false);
				transform.FindByName("LoginButton").gameObject.SetActive(true);
			}
			
			MainMenuManager.SetMenuItemState(shopButton, true);
			
			// At most one reminder shows per Start. The email reminder wins when a password is
			// set, the account name fails the email format check, it has not been shown yet and
			// the player has not opted out. Otherwise the register reminder is tried, but only for
			// accounts without a password.
			if (SaveManager.GetPasswordSet() && !Validation._EmailFormat(MainSupport.AccountName) && !MainSupport.emailPopupShown && SaveManager.GetEmailReminder())
			{
				SimplePopup emailPopup = SimplePopup._PopupSmall();
				string emailMessage = Translations.GetString(1697);
				// PopupDelegate receives the answer later; the Yes label is then replaced, and the
				// No button and message are moved to fixed x and y values while their other
				// coordinates are kept.
				emailPopup.Initialize(new DelegatePopup(PopupDelegate), string.Empty, emailMessage, true, -49f, true, "OK", true, Translations.GetString(1785), true, true);
				emailPopup.ButtonYesText.Text = Translations.GetString(1430);
				
				Vector3 noButtonPosition = emailPopup.ButtonNo.transform.localPosition;
				Vector3 messagePosition = emailPopup.Message.transform.localPosition;
				emailPopup.ButtonNo.transform.localPosition = new Vector3(-5f, noButtonPosition.y, noButtonPosition.z);
				emailPopup.Message.transform.localPosition = new Vector3(messagePosition.x, 4.3f, messagePosition.z);
				
				MainSupport.emailPopupShown = true;
			}
			else if (!SaveManager.GetPasswordSet() && SaveManager.GetRegisterReminder() && !MainSupport.registerPopupShown)
			{
				SimplePopup registerPopup = SimplePopup._PopupSmall();
				string registerMessage = Translations.GetString(1786);
				registerPopup.Initialize(new DelegatePopup(PopupDelegateRegister), string.Empty, registerMessage, true, -49f, true, "OK", true, Translations.GetString(1785), true, true);
				registerPopup.ButtonYesText.Text = Translations.GetString(1430);
				
				Vector3 noButtonPosition = registerPopup.ButtonNo.transform.localPosition;
				Vector3 messagePosition = registerPopup.Message.transform.localPosition;
				registerPopup.ButtonNo.transform.localPosition = new Vector3(-5f, noButtonPosition.y, noButtonPosition.z);
				registerPopup.Message.transform.localPosition = new Vector3(messagePosition.x, 4.3f, messagePosition.z);
				
				MainSupport.registerPopupShown = true;
			}
			else
			{
				Takeovers.ShowBuiltinUI = true;
			}
			
			// The save data decides whether the gamesload dialog prefab is spawned on top of the
			// menu.
			if (SaveManager.GetAskGamesloadCode())
			{
				Instantiate(gamesloadDialogPrefab);
			}
		}
		
		// The login button is enabled in both branches, after any offline relabelling.
		MainMenuManager.SetMenuItemState(loginButton, true);
		
		AwardRetention();
		
		// If the MainMenu state says Play was open, that panel is brought back when the scene is
		// entered again.
		if (IsShowingSubMenu)
		{
			ShowPlayMenu();
		}
			
		// The Main/ExitGameButton child must exist, or FindChild returns null and this line
		// throws.
		UnityEngine.Object.Destroy(gameObject.transform.FindChild("Main/ExitGameButton").gameObject);
		
	}
	
	private void PopupDelegate(bool result)
	{
		// A false result clears the saved email reminder, so later Start calls skip this popup;
		// either way the built-in takeover UI is re-enabled.
		if (!result)
		{
			EventReporter.ReportEvent("EMAIL_REMINDER_SCREEN_DONT_REMIND", true, false, new string[0]);
			SaveManager.SetEmailReminder(false);
		}
		else
		{
			EventReporter.ReportEvent("EMAIL_REMINDER_SCREEN_OK", true, false, new string[0]);
		}
		Takeovers.ShowBuiltinUI = true;
	}
	
	private void PopupDelegateRegister(bool result)
	{
		// Same as PopupDelegate, but a false result clears the register reminder instead.
		if (!result)
		{
			EventReporter.ReportEvent("EMAIL_REMINDER_SCREEN_DONT_REMIND", true, false, new string[0]);
			SaveManager.SetRegisterReminder(false);
		}
		else
		{
			EventReporter.ReportEvent("EMAIL_REMINDER_SCREEN_OK", true, false, new string[0]);
		}
		Takeovers.ShowBuiltinUI = true;
	}
	
    private void AwardRetention()
    {
        // AwardRetentionReply is passed as the callback that receives the result of the
        // account-creation request.
        MessageCreator._GetAccountCreatedMessage(new DelegateAccountCreatedResult(AwardRetentionReply));
    }
	
    private void AwardRetentionReply(string errorMessage, int creationDate)
    {
        // A null errorMessage means success. creationDate is logged as a day count, and only 1, 2
        // and 3 report events; 5, for example, reports nothing.
        if (errorMessage == null)
        {
            Debug.Log("Account created " + creationDate + " days ago.");
            if (creationDate == 1)
            {
                TapJoyWrapper.ReportTapJoyEvent("ppa1");
            }
            if (creationDate == 2)
            {
                TapJoyWrapper.ReportTapJoyEvent("ppa2");
            }
            if (creationDate == 3)
            {
                TapJoyWrapper.ReportTapJoyEvent("ppa3");
            }
        }
        else
        {
            Debug.LogWarning("Could not received account creation date: " + errorMessage);
        }
    }
	
	/// <summary>
	/// Enabled gives the NORMAL state with white text and sprite; disabled gives DISABLED with
	/// gray. A missing SpriteText or PackedSprite child is skipped.
	/// </summary>
	public static void SetMenuItemState(UIButton item, bool enabled)
	{		
		item.SetControlState(enabled ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		var textRender = item.gameObject.GetComponentInChildren<SpriteText>();
		if (textRender != null)
			textRender.SetColor(enabled ? Color.white : Color.gray);
		
		var spriteRender = item.gameObject.GetComponentInChildren<PackedSprite>();
		if (spriteRender != null)
			spriteRender.SetColor(enabled ? Color.white : Color.gray);
	}
	
	public void ShowPlayMenu()
    {
        panelManager.BringInImmediate("Play");
        // This sets the shared flag that IsShowingSubMenu reads, so Start can reopen this panel
        // later.
        StateMachine.CurrentStateObject<MainMenu>().showingPlayMenu = true;
    }

    public void ShowMainMenu()
    {
        // Dismisses the current panel forwards, brings in Main and clears the shared flag.
        panelManager.Dismiss(UIPanelManager.MENU_DIRECTION.Forwards);
        panelManager.BringIn("Main");
        StateMachine.CurrentStateObject<MainMenu>().showingPlayMenu = false;
    }
	
	public bool IsShowingSubMenu
	{
		get {
			// This relies on StateMachine currently holding a MainMenu state object.
			return StateMachine.CurrentStateObject<MainMenu>().showingPlayMenu;
		}
	}
}
