using System.Collections.Generic;
using UnityEngine;

// A message popup with one or two numbered buttons (1 = the first added), shown on the small SimplePopup.
public class Popup : MonoBehaviour
{
	public DelegatePopupInput InputHandler;

	SimplePopup simplePopup;
	List<string> buttons = new List<string>();
	string message = string.Empty;
	bool destroySelf;
	float z = -49f;

	/// <summary>
	/// The Popup lives on the SimplePopup's own object, so it is destroyed along with it.
	/// </summary>
	public static Popup _Create()
	{
		SimplePopup simplePopup = SimplePopup._PopupSmall();
		Popup popup = simplePopup.gameObject.AddComponent<Popup>();
		popup.simplePopup = simplePopup;
		return popup;
	}

	public string Message
	{
		get { return message; }
		set { message = value; }
	}

	public bool DestroySelf
	{
		set { destroySelf = value; }
	}

	public float Z
	{
		set { z = value; }
	}

	public void AddButton(string text)
	{
		buttons.Add(text);
	}

	public void AddButton(string[] texts)
	{
		buttons.AddRange(texts);
	}

	// Shown once its caller has set it up: the last button is the popup's yes, the first one its no.
	void Start()
	{
		// With one button, only yes is shown, carrying that text. With none, no decision button is
		// shown.
		bool two = buttons.Count > 1;
		string yes = buttons.Count > 0 ? buttons[buttons.Count - 1] : string.Empty;
		simplePopup.Initialize(ButtonPressed, string.Empty, message, true, z, buttons.Count > 0, yes, two, two ? buttons[0] : string.Empty, true, destroySelf);
	}

	void ButtonPressed(bool yes)
	{
		if (InputHandler != null)
			InputHandler(this, yes ? buttons.Count : 1);
	}
}
