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
		
		Destroy(gameCircleButton.gameObject);
	}
	
	public static void SetMenuItemState(UIButton item, bool enabled) {
		item.SetControlState(enabled ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		SpriteText spriteText = item.gameObject.GetComponentInChildren<SpriteText>();
		if( spriteText != null ) {
			spriteText.SetColor(enabled ? Color.white : Color.gray);
		}
	}
}
