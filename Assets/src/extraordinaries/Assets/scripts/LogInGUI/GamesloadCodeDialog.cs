/*
 * Dialog for entering a voucher code: the field's change delegate upper-cases the text and greys
 * out OK while it is empty. OK, or Enter in the field, sends the code to the server. Success
 * closes the dialog, stops future asking and shows the server's description; failure shows the
 * error and leaves the dialog open.
 */
using UnityEngine;
using GarbeRio.GameEngine;

public class GamesloadCodeDialog : MonoBehaviour {
	
	public UITextField codeField;
	public UIButton okButton;
	bool editedInProgress = false;
	
	void Awake() {
		
		codeField.AddValueChangedDelegate(TextFieldEdited);
		
	}
	
	string Code {
		get { return codeField.text; }
	}
	
	public void OkPressed() {
		
		if(Code.Length < 1) {
			return;
		}
		
		MessageCreator._RedeemVoucher(new DelegateRedeemVoucher(RedeemVoucherReply), true, Code);
	}

	public void StopAsking() {
		SaveManager.SetAskGamesloadCode(false);
		CloseDialog();
		SimplePopup sp = SimplePopup._PopupSmall();
		// show some message
		sp.Initialize("", Translations.GetString(Translations.TranslationKey.GAMESLOAD_REDEEM_MESSAGE), true, -35);
	}
	
	public void CloseDialog() {
		Destroy(gameObject);
	}
	
	public void RedeemVoucherReply(string error, string description) {
		
		Debug.Log(description);
		
		SimplePopup sp = SimplePopup._PopupSmall();
		
		// success or not ?
		if(error == null) {
			// yep, destroy
			CloseDialog();
			SaveManager.SetAskGamesloadCode(false);
			sp.Initialize("", description, true, -35);
		}
		else {
			Debug.Log(error);
			sp.Initialize("", error, true, -35);
		}
	}

	void TextFieldEdited(IUIObject obj) {
	
		// Re-entry guard: any call made while the text is rewritten below returns at once.
		if(editedInProgress)
			return;
		
		editedInProgress = true;
		UITextField ob = obj as UITextField;
		if(ob.Text.Length == 0) {
			okButton.controlIsEnabled = false;
			okButton.spriteText.SetColor(Color.gray);
		}
		else {
			okButton.controlIsEnabled = true;
			okButton.spriteText.SetColor(Color.white);
		}
		
		ob.Text = ob.Text.ToUpper();
		
		editedInProgress = false;
		
	}
	
	void Update () {
		if(Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter)) {
			// The object cast compares references, so Enter submits only while the code field
			// itself has focus.
			if((object)UIManager.instance.FocusObject == codeField)
				OkPressed();
		}		
	}
	
}
