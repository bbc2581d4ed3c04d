/*
 * Sets up the links menu. Start finds six UIButtons by child path under Main, enables five of them
 * through SetMenuItemState and destroys the sixth. Each remaining button's handler opens a fixed
 * web page through MainSupport.OpenURL.
 */
using UnityEngine;

public class LinksMenuManager : MonoBehaviour
{
	public UIPanelManager	panelManager;
	
	private UIButton websiteButton;
	private UIButton forumButton;
	private UIButton facebookButton;
	private UIButton googlePlusButton;
	private UIButton twitterButton;
	private UIButton gameCircleButton;
	
	private void Start()
	{
		Debug.Log("Start");
		
		// Every path must exist under this object, since each FindChild result is used at once.
		websiteButton = transform.FindChild( "Main/WebsiteButton" ).GetComponent<UIButton>();
		forumButton = transform.FindChild( "Main/ForumButton" ).GetComponent<UIButton>();
		facebookButton = transform.FindChild( "Main/FacebookButton" ).GetComponent<UIButton>();
		googlePlusButton = transform.FindChild( "Main/GooglePlusButton" ).GetComponent<UIButton>();
		twitterButton = transform.FindChild( "Main/TwitterButton" ).GetComponent<UIButton>();
		gameCircleButton = transform.FindChild( "Main/GameCircleButton" ).GetComponent<UIButton>();
		
		SetMenuItemState(websiteButton, true);
		SetMenuItemState(forumButton, true);
		SetMenuItemState(facebookButton, true);
		SetMenuItemState(googlePlusButton, true);
		SetMenuItemState(twitterButton, true);
		
		// The game circle button is removed rather than disabled, so it never shows in this menu.
		Destroy(gameCircleButton.gameObject);
	}
	
	// The link buttons (their Inspector methods): each page opens in the browser.
	void WebsitePressed() { MainSupport.OpenURL("https://extraordinaries.example/"); }
	void ForumPressed() { MainSupport.OpenURL("https://forum.extraordinaries.example/"); }
	void FacebookPressed() { MainSupport.OpenURL("https://facebook.example/extraordinaries"); }
	void GooglePlusPressed() { MainSupport.OpenURL("https://plus.google.example/extraordinaries"); }
	void TwitterPressed() { MainSupport.OpenURL("https://twitter.example/extraordinaries"); }

	/// <summary>
	/// Sets the control state, and if the button has a SpriteText child, colours it white when
	/// enabled or gray when not.
	/// </summary>
	public static void SetMenuItemState(UIButton item, bool enabled) {
		item.SetControlState(enabled ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		SpriteText spriteText = item.gameObject.GetComponentInChildren<SpriteText>();
		if( spriteText != null ) {
			spriteText.SetColor(enabled ? Color.white : Color.gray);
		}
	}
}
