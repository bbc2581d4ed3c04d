/*
 * Shows a timeout countdown panel while the remaining time is under 11, moving it on screen,
 * switching the menu to the timeout state and shaking the digit with a warning sound each time it
 * changes, and parks the panel at hiddenPosition otherwise.
 */
using UnityEngine;

public class TimeOutView : MonoBehaviour 
{
	SpriteText txtTimeLeft;
	
	public Vector3 visiblePosition;
	public Vector3 hiddenPosition;
	public Vector3 textOrigPos;
	
	void Awake()
	{
		// The "TimeLeft" child holds the countdown digit, and its starting local position is kept
		// so that shakes can be undone.
		txtTimeLeft = transform.FindChild("TimeLeft").GetComponent<SpriteText>();
		textOrigPos = txtTimeLeft.transform.localPosition;
	}
	
	public void UpdateTimeLeft(float timeLeft)
	{
		if(timeLeft < 11)
		{
			transform.parent.GetComponentInChildren<MenuHandler>().InitializeState(MenuHandler.GAMEMENU_STATES.TIMEOUT);
			transform.position = visiblePosition;
			// Puts the text back where it started in case an earlier shake left it offset.
			txtTimeLeft.transform.localPosition = textOrigPos;
			
			// Halving and truncating gives a value that changes once every 2 seconds, e.g. 10.9
			// becomes 5, 9.5 becomes 4 and 1.9 becomes 0.
			int t = (int)(timeLeft/2.0f);
			
			// do the message every time the 2 second interval has been passed
			if(t >= 0 && int.Parse(txtTimeLeft.Text) != t)
			{
				iTween.Stop(gameObject);
				iTween.ShakePosition(txtTimeLeft.gameObject, iTween.Hash("amount", new Vector3(0.25f, 0.25f, 0.0f), "time", 1.2f));
				AudioManager._PlaySfx(SFX.Timer);			// Play the warning sound.
				// The displayed text also serves as the last value shown, which the check above
				// compares against on the next call.
				txtTimeLeft.Text = t.ToString();
			}
		}
		else
		{
			Hide();
		}
	}
	
	public void Hide()
	{
		iTween.Stop(gameObject);
		transform.position = hiddenPosition;
		txtTimeLeft.transform.localPosition = textOrigPos;
	}
}
