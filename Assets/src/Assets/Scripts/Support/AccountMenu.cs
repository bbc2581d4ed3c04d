/*
 * Runs the account options menu: the username and email fields with a save button, a Facebook link
 * popup, and toggles for tips, online AI, advanced AI, music, sound and camera zoom. Start fills
 * the fields from MainSupport through the same receivers used for server replies and registers the
 * edit handlers. Those handlers enable the save button only while a field differs from its saved
 * value. SaveUserName checks the input locally, shows a loader and sends only the changed values.
 * setUserNameReply then commits them or reverts the fields. In offline games the fields are greyed
 * out and locked.
 */
using System;
using UnityEngine;

public class AccountMenu : MonoBehaviour
{
	UITextField tfUsername;
	UITextField tfEmail;
	UIButton saveButton;
	UIStateToggleBtn toggleTips;
	UIStateToggleBtn toggleAi;
	UIStateToggleBtn toggleAdvancedAI;
	UIStateToggleBtn toggleMusic;
	UIStateToggleBtn toggleSound;
	UIStateToggleBtn toggleZoom;

	LoaderIcon loader;

	/// <summary>
	/// These hold the last saved values. Edits are compared against them, and a failed save
	/// restores them.
	/// </summary>
	string previousName;
	string previousEmail;
	/// <summary>
	/// Last username text that passed the length and format check; invalid edits are rolled back to
	/// it.
	/// </summary>
	string editedName = string.Empty;

	string fbId = string.Empty;
	GameObject fbPopup;

	/// <summary>
	/// Set while a handler writes back to its own text field, so any value-changed callback raised
	/// by that write returns at once.
	/// </summary>
	bool recursion = false;

	public string Username
	{
		get
		{
			return tfUsername.Text;	
		}
		set
		{
			tfUsername.Text = value;
		}
	}

	public string Email
	{
		get
		{
			return tfEmail.Text;
		}
		set
		{
			tfEmail.Text = value;
		}
	}

	void Awake()
	{
		// Both submenus start hidden. The video submenu is shown again below only on screens
		// larger than pixel-perfect.
		transform.FindChild("ToggleRecordMatches").gameObject.SetActiveRecursively(false);
		transform.FindChild("Video submenu").gameObject.SetActiveRecursively(false);

		// The Facebook button is removed in offline games and on every platform except Android and
		// iPhone.
		if (SinglePlayerGame.offlineGame || (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer))
		{
			GameObject facebookButton = GameObject.Find("OptionsFacebookButton");
			if (facebookButton != null)
			{
				Destroy(facebookButton);
			}
		}
		if (iPadCameraAdjust.IsLargerThanPixelPerfect())
		{
			transform.FindChild("Video submenu").gameObject.SetActiveRecursively(true);
		}
	}

	void Start()
	{
		tfUsername = GameObject.Find("TextFieldUserName").GetComponent<UITextField>();
		tfEmail = GameObject.Find("TextFieldEmail").GetComponent<UITextField>();
		saveButton = GameObject.Find("ButtonSaveUserName").GetComponent<UIButton>();
		toggleTips = transform.FindChild("ToggleTips").GetComponent<UIStateToggleBtn>();
		toggleAi = transform.FindChild("ToggleBotMatch").GetComponent<UIStateToggleBtn>();
		toggleMusic = transform.FindChild("ToggleMusic").GetComponent<UIStateToggleBtn>();
		toggleSound = transform.FindChild("ToggleSound").GetComponent<UIStateToggleBtn>();
		toggleAdvancedAI = transform.FindChild("ToggleAdvancedAI").GetComponent<UIStateToggleBtn>();

		// toggleZoom is found only here, so it stays null on other screens.
		if (iPadCameraAdjust.IsLargerThanPixelPerfect())
		{
			toggleZoom = transform.FindChild("Video submenu").FindChild("ToggleZoom").GetComponent<UIStateToggleBtn>();
			RefreshZoomText();
		}

		if (!SinglePlayerGame.offlineGame)
		{
			tfUsername.AddValueChangedDelegate(UserNameTextFieldEdited);
			tfEmail.AddValueChangedDelegate(EmailTextFieldEdited);

			// A null error takes the success path, which loads the current nick and account name
			// and greys out the save button.
			UserNameReceiver(null, MainSupport.PlayerNick);
			EmailReceiver(null, MainSupport.AccountName);
		}
		else
		{
			DisableTextFields();
		}

		UpdateMenuToggles();
	}		

	void DisableTextFields()
	{
		MainMenuManager.SetMenuItemState(saveButton, false);

		Username = Translations.GetString(FLOW_TXT.AccountMenu_UsernameOffline);

		Email = Translations.GetString(FLOW_TXT.AccountMenu_UsernameOffline);

		tfUsername.controlIsEnabled = false;
		tfUsername.gameObject.GetComponentInChildren<SpriteText>().SetColor(Color.gray);

		tfEmail.controlIsEnabled = false;
		tfEmail.gameObject.GetComponentInChildren<SpriteText>().SetColor(Color.gray);
	}

	void Exit()
	{
		StateMachine.Trigger(SM_EVENTS.Back);
	}

	void UserNameReceiver(string error, string username)
	{
		if (error == null)
		{
			Username = username;
			previousName = username;
			DisableButton(saveButton);
		}
		else
		{
			loader.SetFeedbackText(Translations.GetString(FLOW_TXT.FAILURE), false);
			Invoke("Exit", 2f);
			Debug.LogError(error);
		}
	}	

	void EmailReceiver(string error, string email)
	{
		if (error == null)
		{
			Email = (email != null) ? email : string.Empty;
			previousEmail = (email != null) ? email : string.Empty;
			DisableButton(saveButton);
			EventReporter.ReportEvent("OPTIONS_CHANGED_EMAIL");
		}
		else
		{
			loader.SetFeedbackText(Translations.GetString(FLOW_TXT.FAILURE), false);
			Invoke("Exit", 2f);
			Debug.LogError(error);
		}
	} 

	void UserNameTextFieldEdited(IUIObject obj)
	{
		if (recursion)
			return;

		string text = (obj as UITextField).Text;

		// Save is enabled only for non-empty text that differs from the saved name.
		if (text.Length == 0 || text.Equals(previousName))
		{
			DisableButton(saveButton);
		}
		else
		{
			EnableButton(saveButton);
		}

		// Accepts empty text, or at most 16 characters in a valid format. Anything else restores
		// editedName, so typing a 17th character leaves the previous 16-character text in place.
		if((text.Length <= 16 &&  Validation._UserNameFormat(text)) || text.Length == 0)
		{
			editedName = text;
		}
		else
		{
			recursion = true;
			(obj as UITextField).Text = editedName;
			recursion = false;
		}
	}

	void EmailTextFieldEdited(IUIObject obj)
	{
		if (recursion)
			return;

		string text = (obj as UITextField).Text;

		if(text.Length == 0 || text.Equals(previousEmail))
		{
			DisableButton(saveButton);
		}
		else
		{
			EnableButton(saveButton);
		}
	}

	void Update()	
	{
		// Enter only acts on a focused, non-empty text field. Only the username field triggers a
		// save, through the save button's own script and method.
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			UITextField focusObject = UIManager.instance.FocusObject as UITextField;
			if (focusObject == null || focusObject.Text == null || focusObject.Text.Length == 0)
			{
				return;
			}
			if ((UITextField)UIManager.instance.FocusObject == tfUsername)
			{
				saveButton.scriptWithMethodToInvoke.Invoke(saveButton.methodToInvoke, 0f);
			}
		}
	} 

	void SaveUserName()
	{
		GameObject load = Instantiate(Resources.Load("Support/Loader")) as GameObject;

		load.transform.position = Camera.mainCamera.transform.position + new Vector3(0, 0, 5);

		loader = load.GetComponent<LoaderIcon>();
		loader.SetFeedbackText(Translations.GetString(FLOW_TXT.MPStatus_Connecting), false);

		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);

		bool nameOk = Validation._UserNameFormat(Username);
		bool emailOk = Validation._EmailFormat(Email);

		// Both checks must pass, including for an empty email. When both fail, the invalid-email
		// text replaces the generic failure text because it is set second.
		bool validChange = nameOk && emailOk;

		if(!nameOk)
		{
			loader.SetFeedbackText(Translations.GetString(FLOW_TXT.FAILURE), false);
		}

		if (!string.IsNullOrEmpty(Email) && !emailOk)
		{
			loader.SetFeedbackText(Translations.GetString(FLOW_TXT.AccountMenu_ErrorInvalidEmail), false);
		}

		// On failure the fields go back to the saved values and the loader is disabled after 3
		// seconds; no request is sent.
		if (!validChange)
		{
			Username = previousName;
			Email = previousEmail;

			loader.Disable(3f);

			return;
		}
						
		// Unchanged fields are sent as null: if only the email changed, the username argument is
		// null.
		MessageCreator._SetUserName(setUserNameReply, previousName == Username ? null : Username, previousEmail == Email ? null : Email);

		EventReporter.ReportEvent("OPTIONS_SAVE_USERNAME");
	}

	void setUserNameReply(string error)
	{
		if (error == null)
		{
				Debug.Log("Account info saved");

				previousName = Username;
				MainSupport.playerNick = Username;

				// The stored login is updated only when remember-me is set and the email changed.
				// This comparison must run before previousEmail is overwritten on the next line.
				if (Email != previousEmail && SaveManager.GetLoginRememberMe()) SaveManager.SetLoginInformation(Email, SaveManager.GetLoginPassword());
				previousEmail = Email;
				MainSupport.accountName = Email;

				DisableButton(saveButton);
				Destroy(loader.gameObject);
			}
			else
			{
				// Known server errors are matched by message prefix to translated texts; any other
				// error shows the raw text. Every failure reverts both fields and removes the
				// loader after 3 seconds.
				if (error.StartsWith("Username already in use"))
				{
					loader.SetFeedbackText(Translations.GetString(FLOW_TXT.UBER_ERROR_4), false);
					Destroy(loader.gameObject, 3f);
				}
				else if (error.StartsWith("Username too short"))
				{
					loader.SetFeedbackText(Translations.GetString(FLOW_TXT.DECK_NAME_SHORT), false);
					Destroy(loader.gameObject, 3f);
				}
				else if (error.StartsWith("Username too long"))
				{
					loader.SetFeedbackText(Translations.GetString(FLOW_TXT.ErrorReason_16), false);
					Destroy(loader.gameObject, 3f);
				}
				else if (error.StartsWith("Invalid characters"))
				{
					loader.SetFeedbackText(Translations.GetString(FLOW_TXT.ErrorReason_26), false);
					Destroy(loader.gameObject, 3f);
				}
				else if (error.Contains("Email address is already in use!"))
				{
					loader.SetFeedbackText(Translations.GetString(FLOW_TXT.AccountMenu_ErrorEmailInUse), false);
					Destroy(loader.gameObject, 3f);
				}
				else
				{
					loader.SetFeedbackText(error, false);
					Destroy(loader.gameObject, 3f);
				}

				Username = previousName;
				Email = previousEmail;

				Debug.LogError(error);
			}
		
	}

	void FacebookButtonPressed()
	{
		fbPopup = Instantiate(Resources.Load("Support/OptionsFacebookPopup")) as GameObject;

		UIButton[] buttons = fbPopup.GetComponentsInChildren<UIButton>();
		foreach (UIButton b in buttons)
		{
			// Routes the popup's buttons to this component, so the methods they invoke are looked
			// up on this menu.
			b.scriptWithMethodToInvoke = this;
		}
	}

	void FacebookLoginPressed()
	{
		// Passes false so that only the click sound played below is heard.
		DismissFacebookPopup(false);

		GameObject load = Instantiate(Resources.Load("Support/Loader")) as GameObject;

		load.transform.position = Camera.mainCamera.transform.position + new Vector3(0, 0, 5);

		loader = load.GetComponent<LoaderIcon>();
		loader.SetFeedbackText(Translations.GetString(FLOW_TXT.Facebook_LoggingIn), false);

		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);

		string[] permissions = new string[]{"email"};
		// Asks for the email permission; LoggedIntoFacebook receives the id and the email.
		MunerisFacebookCallback.LogIn(permissions, LoggedIntoFacebook);
	}

	void DismissFacebookPopup()
	{
		DismissFacebookPopup(true);
	}

	void DismissFacebookPopup(bool sound)
	{
		if (sound) 
		{
			AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		}
		if (fbPopup != null)
		{
			Destroy(fbPopup);
		}
	}

	void LoggedIntoFacebook(string _fbId, string email)
	{
		// A null or empty id counts as a failed login.
		if (_fbId != null && _fbId != string.Empty)
		{
			fbId = _fbId;
			SendSetFacebookIdMessage(email);
		}
		else
		{
			loader.SetFeedbackText(Translations.GetString(FLOW_TXT.FAILURE), false);
			Destroy(loader.gameObject, 3f);
		}
	}

	void SendSetFacebookIdMessage(string email)
	{
		MessageCreator._SetFacebookId(SetFacebookIdReply, fbId, email);
	}

	void SetFacebookIdReply(string error)
	{
		if (error == null)
		{
			Debug.Log("Facebook account linked");

			MainSupport.facebook_id = fbId;
			loader.SetFeedbackText(Translations.GetString(FLOW_TXT.Facebook_LoginSuccess), false);
			Destroy(loader.gameObject, 3f);
		}
		else
		{
			// This error opens a popup instead of showing text, and the loader is removed after 1
			// second.
			if(error.StartsWith("User has not set password"))
			{
				SimplePopup._PopupSmall().Initialize(Translations.GetString(FLOW_TXT.Facebook_NameChange), Translations.GetString(FLOW_TXT.Facebook_NameChangeActionOptions), true);
				Destroy(loader.gameObject, 1f);
			}
			else
			{
				loader.SetFeedbackText(error, false);
				Destroy(loader.gameObject, 3f);
			}

			Debug.LogError(error);
		}
	}

	void ToggleZoom()
	{
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		
		MainSupport.CameraPixelPerfect = !MainSupport.CameraPixelPerfect;
		RefreshZoomText();
	}

	void RefreshZoomText()
	{
		// Toggle state 1 means on and 0 means off; the label text is the same in both states.
		if(MainSupport.CameraPixelPerfect)
		{
			toggleZoom.SetToggleState(1);
			toggleZoom.Text = Translations.GetString(FLOW_TXT.ZOOM);
		}
		else
		{
			toggleZoom.SetToggleState(0);
			toggleZoom.Text = Translations.GetString(FLOW_TXT.ZOOM);
		}
	}

	void ToggleTips()
	{
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		SaveManager.SetShowTips(!SaveManager.GetShowTips());

		RefreshTipsText();
	}

	void ToggleAdvancedAI()
	{
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		SaveManager.SetUseAdvancedAI(!SaveManager.GetUseAdvancedAI());
	}

	void RefreshTipsText()
	{
		if (SaveManager.GetShowTips())
		{
			toggleTips.SetToggleState(1);
			toggleTips.Text = Translations.GetString(FLOW_TXT.TIPS);
		}
		else
		{
			toggleTips.SetToggleState(0);
			toggleTips.Text = Translations.GetString(FLOW_TXT.TIPS);
		}
	}

	void ToggleAI()
	{
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		SaveManager.UseOnlineAI = !SaveManager.UseOnlineAI;

		RefreshAIText();
	}

	void RefreshAIText()
	{
		if (SaveManager.UseOnlineAI)
		{
			toggleAi.SetToggleState(1);
			toggleAi.Text = Translations.GetString(FLOW_TXT.USE_ONLINE_AI);
		}
		else
		{
			toggleAi.SetToggleState(0);
			toggleAi.Text = Translations.GetString(FLOW_TXT.USE_ONLINE_AI);
		}
	}

	void RefreshMusicText()
	{
		if (AudioManager.Instance.IsMusicEnabled())
		{
			toggleMusic.SetToggleState(1);
			toggleMusic.Text = Translations.GetString(FLOW_TXT.MUSIC);
		}
		else
		{
			toggleMusic.SetToggleState(0);
			toggleMusic.Text = Translations.GetString(FLOW_TXT.MUSIC);
		}
	}

	void RefreshSoundText()
	{
		if (AudioManager.Instance.IsSoundEnabled())
		{
			toggleSound.SetToggleState(1);
			toggleSound.Text = Translations.GetString(FLOW_TXT.SOUND);
		}
		else
		{
			toggleSound.SetToggleState(0);
			toggleSound.Text = Translations.GetString(FLOW_TXT.SOUND);
		}
	}

	void RefreshAdvancedAI()
	{
		if (SaveManager.GetUseAdvancedAI())
		{
			toggleAdvancedAI.SetToggleState(1);
		}
		else
		{
			toggleAdvancedAI.SetToggleState(0);
		}
	}

	void DisableButton(UIButton button)
	{
		button.controlIsEnabled = false;
		// Tints the button and its children grey. DontRequireReceiver stops children without a
		// SetColor method from raising errors.
		button.BroadcastMessage("SetColor", new Color(0.5f, 0.5f, 0.5f, 1f), SendMessageOptions.DontRequireReceiver);
	}

	void EnableButton(UIButton button)
	{
		button.controlIsEnabled = true;
		button.BroadcastMessage("SetColor", new Color(1f, 1f, 1f, 1f), SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Re-reads every setting except zoom and sets each toggle to match.
	/// </summary>
	void UpdateMenuToggles()
	{
		RefreshSoundText();
		RefreshMusicText();
		RefreshTipsText();
		RefreshAIText();
		RefreshAdvancedAI();
	}
	
	public void SoundToggleClick ()
	{
		AudioManager.Instance.ToggleSfx();
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		UpdateMenuToggles();
	}

	public void MusicToggleClick ()
	{
		AudioManager.Instance.ToggleMusic();
		AudioManager.Instance.PlaySfx(SFX.ButtonPressed);
		UpdateMenuToggles();
	}
}
