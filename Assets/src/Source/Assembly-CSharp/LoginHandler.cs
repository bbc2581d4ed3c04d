/*
 * Log-in sends _LogIn and waits for LoginReply. A first failed log-in from the button registers
 * the same credentials and, through RegisterReply, logs in once more. A successful log-in saves
 * the account, may set a pending user name, and fetches the user's info and cards, which either
 * opens the first-deck choice or triggers the Default state. The register button instead sets a
 * password on the current session or registers a new account. One loader icon is kept in a field:
 * ShowLoader makes it on first need, and Refuse, ChooseFirstDeck and Done destroy it and clear the
 * field.
 */
using System.Collections.Generic;
using UnityEngine;
using GarbeRio.Extraordinaries.Server;

// The log-in and register flow of the LoginMenu and RegisterMenu objects: server call, account state, main menu.
public class LoginHandler : MonoBehaviour
{
	LoaderIcon loader;
	string account;
	string password;
	bool rememberMe;
	string pendingUserName;
	/// <summary>
	/// This holds the log-in's own error while the fallback registration runs. Once set, it blocks
	/// a second fallback, and a failed registration shows it instead of the registration's error.
	/// </summary>
	string loginError;
	bool registerUnknown;	// set by the log-in button: the automatic log-in makes no account

	// The log-in button.
	public void LoginPressed()
	{
		LoginMenu menu = GetComponent<LoginMenu>();
		registerUnknown = true;
		Login(menu.AccountName(), menu.Password(), menu.RememberMe());
	}

	public void Login(string account, string password, bool rememberMe)
	{
		// The error is cleared so that each log-in gets one fallback registration.
		loginError = null;
		this.account = account;
		this.password = password;
		this.rememberMe = rememberMe;
		ShowLoader();
		MessageCreator._LogIn(LoginReply, account, password);
	}

	// The register button: a password for the account played without one, or a new account.
	public void RegisterPressed()
	{
		RegisterMenu menu = GetComponent<RegisterMenu>();
		string email = menu.Email();
		string userName = menu.AccountName();
		ShowLoader();
		// Without an e-mail a user name is required; with one, the e-mail must be well formed, so
		// a null e-mail with an empty name fails as an invalid e-mail.
		if (email == null ? string.IsNullOrEmpty(userName) : !Validation._EmailFormat(email))
		{
			Refuse(Translations.GetString(FLOW_TXT.AccountMenu_ErrorInvalidEmail));
			return;
		}
		if (!string.IsNullOrEmpty(userName) && !Validation._UserNameFormat(userName))
		{
			Refuse(Translations.GetString(FLOW_TXT.ErrorReason_26));
			return;
		}
		// The e-mail names the account when given, otherwise the user name does.
		account = email ?? userName;
		password = menu.Password();
		rememberMe = true;
		// A SessionId of -1 means no session. With a session, the signed-in account gets the
		// password and the names; without one, a new account is registered.
		if (ConnectionManager.SessionId != -1)
		{
			MessageCreator._SetPassword(PasswordSetReply, userName, email, password, MainSupport.facebook_id);
		}
		else
		{
			// This is set only when both were typed: the account is registered under the e-mail
			// and the name is set after the log-in.
			pendingUserName = email != null && !string.IsNullOrEmpty(userName) ? userName : null;
			MessageCreator._Register(RegisterReply, account, password);
		}
	}

	void ShowLoader()
	{
		if (loader == null)
			loader = LoaderIcon.Instantiate();
		loader.SetFeedbackText(Translations.GetString(FLOW_TXT.MPStatus_Connecting), false);
	}

	void Refuse(string message)
	{
		loader.SetFeedbackText(message, false);
		// The loader is destroyed after three seconds so the message stays readable; the field is
		// cleared at once so the next ShowLoader makes a new icon.
		Destroy(loader.gameObject, 3f);
		loader = null;
		// Only the log-in menu brings its fields back.
		if (GetComponent<LoginMenu>() == null)
			return;
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(true); // the log-in fields that the auto-login hid
		}
	}

	void RegisterReply(string error, string newAccount)
	{
		if (error != null)
		{
			Refuse(MainSupport.TranslationFromError(loginError ?? error));
			return;
		}
		// The new account is logged into with the same credentials.
		MessageCreator._LogIn(LoginReply, account, password);
	}

	void PasswordSetReply(string error)
	{
		if (error != null)
		{
			Refuse(MainSupport.TranslationFromError(error));
			return;
		}
		// The password is saved and remembered, and Done follows without fetching the user's info.
		SaveManager.SetLoginInformation(account, password);
		SaveManager.SetPasswordSet(true);
		SaveManager.SetLoginRememberMe(true);
		Done();
	}

	void LoginReply(string error)
	{
		if (error != null && loginError == null && registerUnknown)
		{
			loginError = error; // the log-in / register button: an account that the log-in does not know is made, as LogInGUI does
			MessageCreator._Register(RegisterReply, account, password);
			return;
		}
		if (error != null)
		{
			Refuse(MainSupport.TranslationFromError(error));
			return;
		}
		SaveManager.SetLoginRememberMe(rememberMe);
		// The credentials are saved only when remembered, but the last-used account is always
		// saved.
		if (rememberMe)
			SaveManager.SetLoginInformation(account, password);
		SaveManager.SaveLastUsedAccount(account);
		SaveManager.loggedOut = false;
		SinglePlayerGame.offlineGame = false;
		if (pendingUserName != null)
		{
			// An error in setting the name is ignored; the user info is fetched either way.
			MessageCreator._SetUserName(delegate(string nameError) { GetUserInfo(); }, pendingUserName, null);
			pendingUserName = null;
		}
		else
		{
			GetUserInfo();
		}
	}

	void GetUserInfo()
	{
		MessageCreator._GetUserInfoAndCards(UserInfoReply);
	}

	/// <summary>
	/// MessageReplyHandler.Call fills these by position from the reply's own fields, so their order
	/// and types must follow the reply class; a mismatch arrives as the default.
	/// </summary>
	void UserInfoReply(string error, int idUser, string email, string username, double rating, double ratingsDeviation, int wins, int losses,
		int influence, int SPexperience, List<CardCountData> listCardPool, List<DeckData> deckList, bool isDefaultDeckChosen, bool isBoosterChosen,
		int tutorialElite, bool userSkippedTutorial, List<int> tutorialsDone, List<RewardCards> rewardCards, string referralCode, bool referrerSet,
		string facebookId, int registerPlatform, int rankedMatches, int friendMatches, int influenceSpent, bool isPasswordSetByUser)
	{
		if (error != null)
		{
			Refuse(MainSupport.TranslationFromError(error));
			return;
		}
		MainSupport.accountName = email;
		MainSupport.playerNick = username;
		MainSupport.playerRating = (int)rating;
		MainSupport.referralCode = referralCode;
		MainSupport.referrerSet = referrerSet;
		MainSupport.facebook_id = facebookId;
		MainSupport.RankedMatches = rankedMatches;
		MainSupport.FriendMatches = friendMatches;
		MainSupport.InfluenceSpent = influenceSpent;
		MainSupport.defaultDeckChosen = isDefaultDeckChosen;
		MainSupport.boosterChosen = isBoosterChosen;
		SaveManager.SetPasswordSet(isPasswordSetByUser);
		SaveManager.SetSPexperience(SPexperience);
		XPManager.Instance.SetExperienceFromSave(SPexperience);
		XPManager.Instance.AddRewardCards(rewardCards);
		CardStorage.Instance.InitializeCards(listCardPool, deckList);
		// An account that has neither chosen a default deck nor owns any deck goes to the
		// first-deck choice instead of the main menu.
		if (!isDefaultDeckChosen && (deckList == null || deckList.Count == 0))
		{
			ChooseFirstDeck();
			return;
		}
		Done();
	}

	// A new account chooses its first deck on DefaultDeckSelection, which goes on to the main menu.
	void ChooseFirstDeck()
	{
		Destroy(loader.gameObject);
		loader = null;
		GameObject selection = (GameObject)Instantiate(Resources.Load("Support/DefaultDeckSelection"));
		selection.GetComponent<DefaultDeckSelection>().loaderPrefab = ((GameObject)Resources.Load("Support/Loader")).GetComponent<LoaderIcon>();
	}

	void Done()
	{
		Destroy(loader.gameObject);
		loader = null;
		// This leaves the log-in through the state machine's Default event.
		StateMachine.Trigger(SM_EVENTS.Default);
	}
}
