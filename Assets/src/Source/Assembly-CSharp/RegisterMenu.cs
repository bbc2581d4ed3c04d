/*
 * Drives the registration form. Awake finds the controls by name and runs PasswordChanged whenever
 * either password field changes; that method enables or disables the Facebook and register buttons
 * and colours the password labels. Start fills in the nickname and email from MainSupport and
 * starts with register disabled. AccountName, Email and Password hand the values to callers.
 * Update maps Enter to the register button and Tab to a focus cycle.
 */
using UnityEngine;

public class RegisterMenu : MonoBehaviour
{
    private UITextField textFieldAccountName;
    private UITextField textFieldPassword;
    private UITextField textFieldPasswordVerify;
    private UITextField textFieldEmail;
    private UIButton registerButton;
    private UIButton facebookLoginButton;
    private UIButton cancelButton;
    private SpriteText labelPassword;
    private SpriteText labelPasswordVerify;
    /// <summary>
    /// Nickname shown at Start, which AccountName returns when the field is left empty.
    /// </summary>
    private string originalAccountName;
    private readonly Color passwordMismatchLabelColor = new Color(0.7647f, 0.0745f, 0.0745f);

    private void SetPasswordLabelColors(Color color)
    {
        labelPassword.SetColor(color);
        labelPasswordVerify.SetColor(color);
    }

    /// <summary>
    /// Facebook login stays enabled while the two passwords agree or are both empty; register needs
    /// them equal and non-empty. Typing "abc" with the verify field empty disables both buttons and
    /// turns the labels to the mismatch colour. Clearing both fields enables Facebook, keeps
    /// register disabled and leaves the labels white.
    /// </summary>
    private void PasswordChanged(IUIObject uiObject)
    {
        if ((string.IsNullOrEmpty(textFieldPassword.Text) && string.IsNullOrEmpty(textFieldPasswordVerify.Text)) ||
            textFieldPasswordVerify.Text == textFieldPassword.Text)
        {
            MainMenuManager.SetMenuItemState(facebookLoginButton, true);
            SetPasswordLabelColors(Color.white);
        }
        else
        {
            MainMenuManager.SetMenuItemState(facebookLoginButton, false);
        }
            

        if (!string.IsNullOrEmpty(textFieldPassword.Text) && !string.IsNullOrEmpty(textFieldPasswordVerify.Text) &&
            textFieldPasswordVerify.Text == textFieldPassword.Text)
        {
            MainMenuManager.SetMenuItemState(registerButton, true);
        }
        else
        {
            MainMenuManager.SetMenuItemState(registerButton, false);
            if (!string.IsNullOrEmpty(textFieldPassword.Text) || !string.IsNullOrEmpty(textFieldPasswordVerify.Text))
                SetPasswordLabelColors(passwordMismatchLabelColor);
        }
    }

    private void Awake()
    {
        textFieldAccountName = transform.FindChild("TextFieldAccountName").GetComponent<UITextField>();
        textFieldEmail = transform.FindChild("TextFieldEmail").GetComponent<UITextField>();
        textFieldPassword = transform.FindChild("TextFieldPassword").GetComponent<UITextField>();
        textFieldPasswordVerify = transform.FindChild("TextFieldPasswordVerify").GetComponent<UITextField>();
        registerButton = transform.FindChild("RegisterButton").GetComponent<UIButton>();
        facebookLoginButton = transform.FindChild("FacebookLoginButton").GetComponent<UIButton>();
        cancelButton = transform.FindChild("CancelButton").GetComponent<UIButton>();
        labelPassword = transform.FindChild("LabelPassword").GetComponent<SpriteText>();
        labelPasswordVerify = transform.FindChild("LabelPasswordVerify").GetComponent<SpriteText>();

        textFieldPassword.AddValueChangedDelegate(PasswordChanged);
        textFieldPasswordVerify.AddValueChangedDelegate(PasswordChanged);
    }

    private void Start()
    {
		var playerNick = MainSupport.PlayerNick;
		originalAccountName = playerNick;
		
        if (!string.IsNullOrEmpty(playerNick))
        {
            textFieldAccountName.Text = playerNick;
        }

		// The stored account name fills in the email field.
		var accountName = MainSupport.AccountName;
        if(!string.IsNullOrEmpty(accountName))
        {
            textFieldEmail.Text = accountName;
        }

        // Register stays disabled until PasswordChanged sees two equal, non-empty passwords.
        MainMenuManager.SetMenuItemState(registerButton, false);
    }

    /// <summary>
    /// Stores the nickname in MainSupport and the account name with the password through
    /// SaveManager. The name may be the original nickname if the field was cleared.
    /// </summary>
    public void SaveAccountInformation()
    {
		MainSupport.playerNick = AccountName();
		SaveManager.SetLoginInformation(AccountName(), Password());
    }

    public string AccountName()
    {
        var accountName = textFieldAccountName.Text;
        if(string.IsNullOrEmpty(accountName))
        {
            return originalAccountName;
        }
        return accountName;
    }

    /// <summary>
    /// Returns null for both an empty and a missing email.
    /// </summary>
    public string Email()
    {
        var email = textFieldEmail.Text;
        if(string.IsNullOrEmpty(email))
        {
            return null;
        }
        return email;
    }

    public string Password()
    {
        return textFieldPassword.Text;
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter))
        {
            // Enter submits only when register is enabled, that is, when the passwords match, and
            // no LoaderIcon or DefaultDeckSelection is present.
            if (registerButton.controlIsEnabled)
            {
                var loader = FindObjectOfType(typeof (LoaderIcon));
                var deckSelection = FindObjectOfType(typeof (DefaultDeckSelection));
                if (loader != null || deckSelection != null)
                    return;
                registerButton.scriptWithMethodToInvoke.Invoke(registerButton.methodToInvoke, 0f);
                return;
            }
        }

        if (Input.GetKeyUp(KeyCode.Tab))
        {
            // Tab cycles through account name, email, password and verify, then back to account
            // name; with nothing focused it starts at the account name.
            if (UIManager.instance.FocusObject == null)
                UIManager.instance.FocusObject = textFieldAccountName;
            else if ((UITextField)UIManager.instance.FocusObject == textFieldAccountName)
                UIManager.instance.FocusObject = textFieldEmail;
            else if ((UITextField)UIManager.instance.FocusObject == textFieldEmail)
                UIManager.instance.FocusObject = textFieldPassword;
            else if ((UITextField)UIManager.instance.FocusObject == textFieldPassword)
                UIManager.instance.FocusObject = textFieldPasswordVerify;
            else if ((UITextField)UIManager.instance.FocusObject == textFieldPasswordVerify)
                UIManager.instance.FocusObject = textFieldAccountName;
        }
    }
}
