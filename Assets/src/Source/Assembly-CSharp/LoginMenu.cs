/*
 * Drives the login screen. On a fresh install with internet and no earlier state, Awake goes
 * straight to the tutorial. Otherwise it finds the child controls by name and registers the
 * Muneris Facebook, takeover and product message callbacks. Start runs AutoLogin when remember-me
 * was saved: it fills the fields from SaveManager and hands them to LoginHandler, or switches to
 * offline mode when there is no internet. Update lets Enter press the login button and Tab move
 * focus between the two fields.
 */
using GarbeRio.Extraordinaries;
using GarbeRio.GameEngine;
using Muneris;
using Muneris.PushNotification;
using Muneris.Takeover;
using UnityEngine;

public class LoginMenu : MonoBehaviour
{
    private UITextField textFieldAccountName;
    private UITextField textFieldPassword;
    private UIStateToggleBtn toggleRememberMe;
    private UIButton loginRegisterButton;
    private UIButton facebookLoginButton;
    private UIButton playOfflineGameButton;

    private void Awake()
    {
        // When this early return is taken, the control fields stay unset.
        if (MainSupport.HasInternetConnection() &&
            SaveManager.IsFreshInstall() &&
            StateMachine.PreviousState == STATES.Null)
        {
            StateMachine.ChangeState(STATES.Tutorial);
            return;
        }

        textFieldAccountName = transform.FindChild("TextFieldAccountName").GetComponent<UITextField>();
        textFieldPassword = transform.FindChild("TextFieldPassword").GetComponent<UITextField>();
        toggleRememberMe = transform.FindChild("ToggleRememberMe").GetComponent<UIStateToggleBtn>();
        loginRegisterButton = transform.FindChild("LoginRegisterButton").GetComponent<UIButton>();
        facebookLoginButton = transform.FindChild("FacebookLoginButton").GetComponent<UIButton>();
        playOfflineGameButton = transform.FindChild("PlayOfflineGameButton").GetComponent<UIButton>();

        Debug.Log ("Adding callbacks..");

        // Each callback is registered only while its Added flag is false.
        if(!MunerisFacebookCallback.Instance.Added) {
            Muneris.Muneris.AddCallback(MunerisFacebookCallback.Instance.Add(), new string[0]);
            Debug.Log ("FB Callback added");
        }
        if (!MunerisTakeoverCallback.Instance.Added)
        {
            Muneris.Muneris.AddCallback(MunerisTakeoverCallback.Instance.Add(), new string[0]);
            Debug.Log("Takeover Callback added");
        }
        
        if (!MunerisProductMessageCallback.Instance.Added)
        {
            Muneris.Muneris.AddCallback(MunerisProductMessageCallback.Instance.Add(), new string[0]);
            Debug.Log ("ProductMessage Callback added");
        }

        string test = PushNotification.GooglePushNotificationRegistrationId;

        Takeovers.ShowBuiltinUI = true;
    }

    private void RememberMeToggled(IUIObject toggle)
    {
        // StateNum 1 is the checked state, so remember-me is saved as true only then.
        SaveManager.SetLoginRememberMe(((UIStateToggleBtn)toggle).StateNum == 1);
    }
    private void Start()
    {
        if (SaveManager.GetLoginRememberMe())
        {
            AutoLogin();
        }
    }

	public void AutoLogin() {
        if (DebugOptions.DisableAutoLogin) 
        {
            return;
        }

        if (MainSupport.HasInternetConnection()) {
				textFieldAccountName.Text = SaveManager.GetLoginAccountName ();
				textFieldPassword.Text = SaveManager.GetLoginPassword ();
				// The toggle is flipped before RememberMeToggled is attached, so this change is
				// not saved back. The delegate is attached only on this path.
				toggleRememberMe.ToggleState ();
				
				toggleRememberMe.AddValueChangedDelegate (RememberMeToggled);

            // After a logout the fields are filled, but the user has to log in by hand.
            if (!SaveManager.loggedOut)
            {
                // Hides every child control while LoginHandler works with the filled values.
                foreach (Transform child in transform)
                {
                    child.gameObject.SetActive(false);
                }

                Debug.Log("Logging in");

                var loginHandler = GetComponent<LoginHandler>();
                loginHandler.Login(AccountName(), Password(), RememberMe());
            }
        }
        else
        {               
            StartOfflineMode();
        }
    }

    public string AccountName()
    {
        return textFieldAccountName.Text;
    }

    public string Password()
    {
        return textFieldPassword.Text;
    }

    public bool RememberMe()
    {
        var value = toggleRememberMe.StateNum;
        if (value == 1) return true;
        else return false;
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter))
        {
            if (textFieldAccountName.Text != null && !textFieldAccountName.Text.Equals(string.Empty) &&
                textFieldPassword.Text != null && !textFieldPassword.Text.Equals(string.Empty))
            {
                var loader = FindObjectOfType(typeof (LoaderIcon));
                var deckSelection = FindObjectOfType(typeof (DefaultDeckSelection));
                // Enter does nothing while a LoaderIcon or DefaultDeckSelection exists, so no
                // second login starts during a request or while the deck picker is open.
                if (loader != null || deckSelection != null)
                    return;
                // Calls the method the login button is configured with, the same as tapping it.
                loginRegisterButton.scriptWithMethodToInvoke.Invoke(loginRegisterButton.methodToInvoke, 0f);
                return;
            }
        }

        if (Input.GetKeyUp(KeyCode.Tab))
        {
            // With nothing focused Tab goes to the account field; otherwise it swaps between the
            // two fields.
            if (UIManager.instance.FocusObject == null)
                UIManager.instance.FocusObject = textFieldAccountName;
            else if ((UITextField)UIManager.instance.FocusObject == textFieldAccountName)
                UIManager.instance.FocusObject = textFieldPassword;
            else if ((UITextField)UIManager.instance.FocusObject == textFieldPassword)
                UIManager.instance.FocusObject = textFieldAccountName;
        }
    }

    /// <summary>
    /// Sets up single-player data before the main menu opens. PlayMenu reads the offline flag set
    /// here to grey out its online buttons, and connections are disabled before the cards are
    /// loaded for offline mode.
    /// </summary>
    public static void StartOfflineMode()
    {
        TutorialManager.Release();
        SinglePlayerGame.Init();
        SinglePlayerGame.offlineGame = true;
        ConnectionManager.Instance.disableConnections = true;
        CardStorage.Instance.LoadCardsForOfflineMode();

        StateMachine.ChangeState(STATES.MainMenu);
    }
}
