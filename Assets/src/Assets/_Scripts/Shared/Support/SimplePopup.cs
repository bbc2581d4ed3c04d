/*
 * Shows modal popups that are built from the SimplePopupSmall or SimplePopupLarge prefab under
 * Resources/Support. Every Initialize overload passes its arguments on to the full Vector3
 * overload, and the overloads that take a float z first turn it into a point in front of the main
 * camera. Presses on the yes, no and background buttons go to ButtonPressed and BackgroundPressed,
 * and code can also call CancelAndClose. Each of these hands true or false to the stored
 * DelegatePopup and then destroys the popup if destroySelf was set. Every input is ignored for the
 * first 0.8 s after Initialize.
 */
using UnityEngine;
using System.Collections;

public class SimplePopup : MonoBehaviour
{
	public UIButton ButtonYes;
	public SpriteText ButtonYesText;
	public UIButton ButtonNo;
	public SpriteText ButtonNoText;
	public BgButton ButtonBG;
	public SpriteText Title;
	public SpriteText Message;
	
	private DelegatePopup del;
	/// <summary>
	/// Stays false until the BlockInput coroutine finishes. Until then, button, background and
	/// CancelAndClose calls return without doing anything.
	/// </summary>
	private bool inputEnabled = false;
	private bool bgEnabled;
	private bool destroySelf;

	public static SimplePopup _PopupLarge()
	{
		GameObject popupObject = (GameObject)Instantiate(Resources.Load("Support/SimplePopupLarge"), Vector3.zero, Quaternion.identity);
		SimplePopup simplePopup = popupObject.GetComponent<SimplePopup>();
		return simplePopup;
	}

	public static SimplePopup _PopupSmall()
	{
		GameObject popupObject = (GameObject)Instantiate(Resources.Load("Support/SimplePopupSmall"), Vector3.zero, Quaternion.identity);
		SimplePopup simplePopup = popupObject.GetComponent<SimplePopup>();
		return simplePopup;
	}
	
	/// <summary>
	/// Builds a small popup with no title and both buttons, which destroys itself when closed. The
	/// No button moves to local x -5 and the message to local y 4.3 only after Initialize, because
	/// centering the message in Initialize sets its x to 0 and would otherwise reset part of this
	/// layout.
	/// </summary>
	public static void ShowDefaultTwoButtonPopup(DelegatePopup del, string message, string yesButton, string noButton, bool bgButton = true)
	{
		SimplePopup sPopup = _PopupSmall();
		sPopup.Initialize(del, string.Empty, message, true, -49f, true, yesButton, true, noButton, bgButton, true);
		
		Vector3 noButtonPos = sPopup.ButtonNo.transform.localPosition;
		Vector3 messagePos = sPopup.Message.transform.localPosition;
		sPopup.ButtonNo.transform.localPosition = new Vector3(-5f, noButtonPos.y, noButtonPos.z);
		sPopup.Message.transform.localPosition = new Vector3(messagePos.x, 4.3f, messagePos.z);
	}
	
	/// <summary>
	/// Uses no delegate and no yes or no buttons, so only the background or CancelAndClose can
	/// close it. Because the background is enabled, the guard against all inputs being disabled
	/// still passes.
	/// </summary>
	public void Initialize(string title, string message, bool centerMessage, float zPosition = -49f)
	{
		Initialize(null, title, message, centerMessage, zPosition, false, false, true, true);
	}
	
	public void Initialize(DelegatePopup del, string title, string message, bool centerMessage, float zPosition, bool yesButton, bool noButton, bool bgButton, bool destroySelf)
	{
		Vector3 position = GetPositionFromCamera(zPosition);
		
		Initialize(del, title, message, centerMessage, position, yesButton, noButton, bgButton, destroySelf);
	}
	
	/// <summary>
	/// Fills in "Yes" and "No" as the button labels.
	/// </summary>
	public void Initialize(DelegatePopup del, string title, string message, bool centerMessage, Vector3 position, bool yesButton = false, bool noButton = false, bool bgButton = true, bool destroySelf = true)
	{
		Initialize(del, title, message, centerMessage, position, yesButton, "Yes", noButton, "No", bgButton, destroySelf);
	}
	
	public void Initialize(DelegatePopup del, string title, string message, bool centerMessage, float zPosition, bool yesButton, string yesButtonText, bool noButton, string noButtonText, bool bgButton, bool destroySelf)
	{
		Vector3 position = GetPositionFromCamera(zPosition);
		
		Initialize(del, title, message, centerMessage, position, yesButton, yesButtonText, noButton, noButtonText, bgButton, destroySelf);
	}

	public void Initialize(DelegatePopup del, string title, string message, bool centerMessage, Vector3 position, bool yesButton, string yesButtonText, bool noButton, string noButtonText, bool bgButton, bool destroySelf)
	{
		// Throws only when yes, no and background are all off. In that case CancelAndClose would
		// be the only way left to close the popup.
		if (!yesButton && !noButton && !bgButton)
		{
			throw new System.Exception("SimplePopup - All input is disabled!");
		}
		
		this.del = del;
		
		transform.position = position;
		Title.Text = title;
		Message.Text = message;
		
		// Centering sets the message's local x to 0, anchors it at the upper center and centers
		// the text.
		if (centerMessage)
		{
			Vector3 messagePosition = Message.transform.localPosition;
			messagePosition.x = 0f;
			Message.transform.localPosition = messagePosition;
			Message.Anchor = SpriteText.Anchor_Pos.Upper_Center;
			Message.SetAlignment(SpriteText.Alignment_Type.Center);
		}
		
		// Buttons that are not wanted are deactivated, not removed. Their data tag is cast back to
		// Popup_Button in ButtonPressed.
		ButtonYes.gameObject.SetActiveRecursively(yesButton);
		ButtonYes.data = Popup_Button.BUTTON_YES;
		ButtonYes.SetValueChangedDelegate(ButtonPressed);
		ButtonYesText.Text = yesButtonText;
		
		ButtonNo.gameObject.SetActiveRecursively(noButton);
		ButtonNo.data = Popup_Button.BUTTON_NO;
		ButtonNo.SetValueChangedDelegate(ButtonPressed);
		ButtonNoText.Text = noButtonText;
		
		bgEnabled = bgButton;
		this.destroySelf = destroySelf;
		// Hands this popup and the name of its BackgroundPressed method to the background button.
		ButtonBG.Enable(this, "BackgroundPressed");
		
		// The background alpha is set 0.05 s later. The input block starts here, so each call to
		// Initialize starts a new 0.8 s wait.
		Invoke("SetBgAlpha", 0.05f);
		StartCoroutine(BlockInput(0.8f));
	}
	
	/// <summary>
	/// Uses the main camera's x, its y plus the offset from iPadCameraAdjust, and the given z. For
	/// example, a camera at (2, 10) with an adjustment of 1.5 and z -49 gives (2, 11.5, -49).
	/// </summary>
	private Vector3 GetPositionFromCamera(float z)
	{
		Vector3 camPos = Camera.mainCamera.gameObject.transform.position;
		
		double addY = Camera.main.GetComponent<iPadCameraAdjust>().PositionAdjustment();
		
		Vector3 newPos = new Vector3(camPos.x, camPos.y + (float)addY, z);
		return newPos;
	}
	
	private IEnumerator BlockInput(float time)
	{
		yield return new WaitForSeconds(time);
		inputEnabled = true;
	}
	
	/// <summary>
	/// If no delegate is set, the press is logged and the popup stays open, because the method
	/// returns before DestroySelf. Yes reports true and No reports false.
	/// </summary>
	private void ButtonPressed(IUIObject obj)
	{
		if (!inputEnabled) return;
		
		UIButton button = obj as UIButton;
		Popup_Button pressedButton = (Popup_Button)(int)button.data;
		
		if (del == null)
		{
			Debug.Log("Popup missing delegate!");
			return;
		}
	
		switch(pressedButton)
		{
			case Popup_Button.BUTTON_YES:
				del(true);
				break;
			case Popup_Button.BUTTON_NO:
				del(false);
				break;
		}
		
		DestroySelf();
	}

	/// <summary>
	/// Reports false, the same as No. It also does nothing during the input block.
	/// </summary>
	public void CancelAndClose()
	{
		if (!inputEnabled) return;

		if (del != null)
		{
			del(false);
		}

		DestroySelf();
	}
	
	/// <summary>
	/// The popup can close even with no delegate. When the No button is inactive, as with the
	/// title-and-message overload, the delegate receives true.
	/// </summary>
	private void BackgroundPressed()
	{
		if (!inputEnabled || !bgEnabled) return;

		if (bgEnabled && del != null)
		{
			// yes, no button visibility
			bool areDecisionButtonsVisible = ButtonNo.gameObject.active;
			// if decision(yes/no) buttons are visible then press no(false) if not then press ok(true)
			del(!areDecisionButtonsVisible);
		}

		DestroySelf();
	}
	
	/// <summary>
	/// When destroySelf is false the GameObject stays alive, and removing it is left to whoever
	/// created the popup.
	/// </summary>
	private void DestroySelf()
	{
		if (destroySelf) Destroy(gameObject);
	}
	
	/// bg alpha is set only when popup is finished to look nice
	private void SetBgAlpha()
	{
		// Sends SetColor with alpha 0.95 to the MenuBackground child and to all its descendants.
		// DontRequireReceiver keeps objects that have no SetColor from raising errors.
		if (ButtonBG != null && ButtonBG.transform.FindChild("MenuBackground") != null)
			ButtonBG.transform.FindChild("MenuBackground").BroadcastMessage("SetColor", new Color(1, 1, 1, 0.95f), SendMessageOptions.DontRequireReceiver);
	}

    /// <summary>
    /// These values are stored in UIButton.data. ButtonPressed acts only on YES and NO.
    /// </summary>
    private enum Popup_Button
    {
        BUTTON_YES = 1,
        BUTTON_NO = 2,
        BUTTON_BG = 3,
    }
}
