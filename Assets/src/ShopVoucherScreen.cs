/*
 * Drives the shop screen for redeeming gift vouchers and entering a referrer code. Enable lays out
 * the two input boxes, and the referrer box is left out once a referrer is set. Pressing Enter in
 * a non-empty field runs the same target method as that field's button. SetReferrer and
 * RedeemVoucher check their input and send requests through MessageCreator. Their reply handlers
 * show popups, and setReferrerInProgress and rewardClass carry state from a referrer reply to the
 * popup's click handler.
 */
using UnityEngine;

public class ShopVoucherScreen : MonoBehaviour
{
	public UIButton redeemButton = null;
	public UITextField tfVoucher = null;
	
	public UIButton setReferrerButton = null;
	public UITextField tfReferrer = null;
	
	public GameObject referrerGameObject = null;
	public GameObject giftCodeGameObject = null;
	
	public GameObject textItems = null;
	
	public SpriteText stMyReferralCode = null;
	
	public Vector3 firstBoxPosition, nextBoxOffset;
	
	private int rewardClass = 0;
	
	private bool setReferrerInProgress = false;
	private bool editedInProgress = false;
	
	private void Awake()
	{
		// Both fields share one handler, which upper-cases the input and turns the redeem button
		// on or off.
		tfVoucher.AddValueChangedDelegate(TextFieldEdited);
		tfReferrer.AddValueChangedDelegate(TextFieldEdited);
		
		stMyReferralCode.Text = MainSupport.referralCode;
	}
	
	public void Enable()
	{
		gameObject.active = true;
		
		textItems.SetActiveRecursively(true);
		InitBoxes();
		
	}
	
	/// <summary>
	/// Lays the visible boxes out one after another. With no referrer set, the referrer box goes at
	/// firstBoxPosition and the gift box at firstBoxPosition + nextBoxOffset; otherwise the gift
	/// box takes firstBoxPosition.
	/// </summary>
	private void InitBoxes()
	{
		Vector3 pos = firstBoxPosition;
		referrerGameObject.SetActiveRecursively(!MainSupport.referrerSet);
		if(!MainSupport.referrerSet)
		{
			referrerGameObject.transform.localPosition = pos;
			pos += nextBoxOffset;
		}
		
		giftCodeGameObject.transform.localPosition = pos;
		giftCodeGameObject.SetActiveRecursively(true);
	}
	
	public void Disable()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			UITextField tf = UIManager.instance.FocusObject as UITextField;
			
			// Enter does nothing unless a text field has focus and holds text.
			if(tf == null || tf.Text == null || (tf.Text != null &&  tf.Text.Length == 0))
			{
				return;
			}
			
			if(UIManager.instance.FocusObject as UITextField == tfVoucher)
			{
				// Calls the button's configured method by name on its configured script, just as a
				// click would.
				redeemButton.scriptWithMethodToInvoke.Invoke(redeemButton.methodToInvoke, 0);
			}
			else if(UIManager.instance.FocusObject as UITextField == tfReferrer)
			{
				setReferrerButton.scriptWithMethodToInvoke.Invoke(setReferrerButton.methodToInvoke, 0);
			}
		}
	}
	
	private void SetReferrer()
	{
		// The flag blocks a second request while one is pending. It is cleared on local validation
		// failures, and after a sent request only PopupClicked clears it.
		if(setReferrerInProgress)
		{
			return;
		}
		
		setReferrerInProgress = true;
		
		string referralCode = tfReferrer.Text;
		bool formatCheckOK = Validation._ReferralCodeFormat(referralCode);
		// Checked before the format, so entering your own code shows its own message even when the
		// format is valid.
		if(referralCode == MainSupport.referralCode)
		{
			SimplePopup popup = SimplePopup._PopupSmall();
			popup.Initialize(Translations.GetString(Translations.SET_REFERRER_TITLE),
				Translations.GetString(Translations.SAME_REF_AND_REFERRER), true, -35);
			setReferrerInProgress = false;
			return;
		}
		
		if(!formatCheckOK)
		{
			SimplePopup popup = SimplePopup._PopupSmall();
			popup.Initialize(Translations.GetString(Translations.SET_REFERRER_TITLE),
				Translations.GetString(Translations.INVALID_REFERRER_CODE)
				, true, -35);
			setReferrerInProgress = false;
			return;
		}
		
		MessageCreator._SetReferrer(new DelegateSetReferrer(SetReferrerReply), referralCode);
	}
	
	private void SetReferrerReply(string error, int rewardClass)
	{
		
		Debug.Log("Reward: " + rewardClass);
		// Stored for PopupClicked, so any reward is granted only after the player closes the
		// result popup.
		this.rewardClass = rewardClass;
		string description, title;
		if(error != null)
		{
			Debug.LogError(error);
			title = Translations.GetString(Translations.WARNING);
			description = MainSupport.TranslationFromError(error);
		}
		else
		{
			tfReferrer.Text = string.Empty;
			MainSupport.referrerSet = true;
			// Marking the referrer as set and calling InitBoxes again hides the referrer box and
			// moves the gift box to the first slot.
			InitBoxes();
			
			description = Translations.GetString(Translations.SET_REFERRER_SUCCESS);
			title = Translations.GetString(Translations.OK).ToUpper();
			EventReporter.ReportEvent("SHOP_ENTERED_FRIEND_CODE", true, false);
			
			if(rewardClass > 0)
			{
				description += "\n" + Translations.GetString(Translations.VOUCHER_REWARD_QUEUE);
			}
		}
		
		SimplePopup popup = SimplePopup._PopupSmall();
		popup.Initialize(new DelegatePopup(PopupClicked), title, description, true, -35, false, false, true, true);
	}
	
	private void PopupClicked(bool response)
	{
		// A positive reward class, for example 12, adds that card to the pool and opens it in the
		// card view; 0 grants nothing.
		if(rewardClass > 0)
		{
			CardStorage.Instance.IncrementCountInPoolFor(rewardClass);
			GarbeRio.GameEngine.Card card = GarbeRio.GameEngine.CardManager.GetReferenceCard(rewardClass);
			Shop.Instance.CardShopViewCardCallback(card, 0);
		}
		
		setReferrerInProgress = false;
	}
	
	private void RedeemVoucher()
	{
		string gift = tfVoucher.Text;
		// Any code with a hyphen is sent with isSPS true. Empty input sends nothing and shows no
		// loader.
		bool isSPS = gift.Contains("-");
		if(gift.Length > 0)
		{
			MessageCreator._RedeemVoucher(new DelegateRedeemVoucher(RedeemVoucherReply), isSPS, gift);
			Shop.Instance.EnableLoader(Translations.GetString(Translations.PROCESSING_INFO));
		}
	}
	
	private void RedeemVoucherReply(string error, string description)
	{
		SimplePopup popup;
		// A large popup is used only for a successful reply whose description is longer than 100
		// characters.
		if(error == null && description != null && description.Length > 100)
		{
			popup = SimplePopup._PopupLarge();
		}
		else
		{
			popup = SimplePopup._PopupSmall();
		}
		
		string descriptionStr;
		if(error == null)
		{
			// Reads tfVoucher.Text before it is cleared further down, so this report has to stay
			// above that line.
			EventReporter.ReportEvent("SHOP_ENTERED_GIFT_CODE", true, false, new string[]{"Gift Code", tfVoucher.Text});
			
			descriptionStr = Translations.GetString(Translations.OK).ToUpper();
			descriptionStr += "\n" + description;
		}
		else
		{
			descriptionStr = MainSupport.TranslationFromError(error);
		}
		
		// Success or failure, the field is emptied and the redeem button is turned off until new
		// text is typed.
		redeemButton.controlIsEnabled = false;
		tfVoucher.Text = string.Empty;

		Shop.Instance.DisableLoader();
		popup.Initialize(string.Empty, descriptionStr, true, -35);
	}
	
	private void TextFieldEdited(IUIObject obj)
	{
		// The flag makes the handler return at once if it is entered again while it runs, which
		// includes while it assigns tf.Text below.
		if(editedInProgress)
		{
			return;
		}
		
		editedInProgress = true;
		
		UITextField tf = obj as UITextField;
		// Either field's text turns the redeem button on or off and grays or whitens it.
		if(tf.Text.Length == 0)
		{
			redeemButton.controlIsEnabled = false;
			redeemButton.SetColor(Color.gray);
		}
		else
		{
			redeemButton.controlIsEnabled = true;
			redeemButton.SetColor(Color.white);
		}
		
		tf.Text = tf.Text.ToUpper();

		editedInProgress = false;
	}
}
