/*
 * Queues text messages and shows them one at a time in a sliding bar. DisplayMessage only appends
 * to a buffer, and FixedUpdate drains it. The first item shows at once when the bar is hidden;
 * later items wait until minTimeToShowMessage has passed. While the bar is up, the two child
 * SpriteTexts swap roles, so the old text slides out left as the new one slides in. The
 * card-update methods bypass the buffer, and their tween's completion callback sets barShowing.
 */
using UnityEngine;
using System.Collections;

public class MessageBar : MonoBehaviour {
	private const float HIDE_MARGIN = 0.2f;
	
	private PackedSprite spriteBar;
	private SpriteText spriteText1;
	private SpriteText spriteText2;

	private SpriteText activeText;
	private SpriteText inactiveText;
    private bool barShowing;

	private float bottomTwoLines = 15.18f;
	private float bottomOneLine =  15.83f;
	
	private Vector3 origPosition;
	private Vector3 hiddenPosition;

	public enum HideDirection {UP, DOWN};
	public HideDirection hideDirection;
	
	private Vector3 textOrigPosition;
	private float textPositionTwoLines = -0.5f;
	private float textPositionOneLine;
	
	public float timeToAutoHideBar;
	private float lastMessageTime;
    private Vector3 textPosition;
	private int previousLines;
	/// <summary>
	/// Copied from the buffered item being shown. While it is true, FixedUpdate never auto-hides
	/// the bar.
	/// </summary>
	private bool dontAutohide;
	public float minTimeToShowMessage;
	
	private class BufferItem {
		public string message;
		public bool dontAutohide;
	}
	
    /// <summary>
    /// Pending BufferItem entries in arrival order. Index 0 is shown next and is removed once
    /// displayed.
    /// </summary>
    private ArrayList buffer = new ArrayList();
	
	void Start () {
		spriteBar = gameObject.GetComponent<PackedSprite>();
		spriteText1 = gameObject.transform.GetChild(0).gameObject.GetComponent<SpriteText>();
		spriteText2 = gameObject.transform.GetChild(1).gameObject.GetComponent<SpriteText>();
		
		SetActiveText(spriteText1);
		
		origPosition = gameObject.transform.position;
		textOrigPosition = gameObject.transform.GetChild(0).localPosition;
		
		textPosition = spriteText1.transform.localPosition;
		textPositionOneLine = textPosition.y;

		// The hidden position leaves HIDE_MARGIN of the bar on screen. With a height of 1.75, DOWN
		// puts it 1.55 below origPosition and UP puts it 1.55 above.
		if (hideDirection == HideDirection.DOWN)
			this.hiddenPosition = this.origPosition - new Vector3(0, this.spriteBar.height - HIDE_MARGIN, 0);
		else if (hideDirection == HideDirection.UP)
			this.hiddenPosition = this.origPosition - new Vector3(0, -this.spriteBar.height + HIDE_MARGIN, 0);

		gameObject.transform.position = this.hiddenPosition;
	}

	void FixedUpdate() {
        if (!barShowing && buffer.Count > 0) {
            nextMessage();
            return;
        }

		// Both the next message and auto-hide wait for the minimum display time, so a queued
		// message never cuts the current one short.
		if (Time.fixedTime > lastMessageTime + this.minTimeToShowMessage) {
		    if (buffer.Count > 0) {
		        nextMessage();
		        return;
		    }
		    if (barShowing && !dontAutohide && Time.fixedTime > lastMessageTime + timeToAutoHideBar) {
				hideBar();
			}
		}
	}
	
	private void nextMessage() {
		if (buffer.Count > 0) {
            string message = (buffer[0] as BufferItem).message;
            this.dontAutohide = (buffer[0] as BufferItem).dontAutohide;
            
            // A message with one newline gives 2. Any count other than 1, such as 3, uses the
            // two-line layout.
            int lines = message.Split('\n').Length;
            
			if (barShowing) {
				
				SetTextPosition(lines, false);
				
                // The bar is already up, so the current text slides one screen width (2 ×
                // orthographicSize) left over one second. The incoming text starts the same
                // distance to the right and is tweened to x 0.
                iTween.MoveBy(this.activeText.gameObject, new Vector3(-2 * Camera.main.orthographicSize, 0, 0), 1.0f);
                
                this.inactiveText.gameObject.transform.localPosition = new Vector3(2 * Camera.main.orthographicSize, textPosition.y, textOrigPosition.z);
                this.inactiveText.Text = message;
				iTween.MoveTo(this.inactiveText.gameObject, iTween.Hash("position", new Vector3(0, textPosition.y, textPosition.z), "islocal", true));

                // Roles swap only after both tweens start, so the next message slides out the text
                // just shown.
                SetActiveText(this.inactiveText);
				
				// The bar is resized and re-tweened only when the line count differs from the
				// previous message's.
				if (previousLines != lines) {
					displayBar(lines);
				}
			} else {
				
				SetTextPosition(lines);
				
				displayBar(lines);
				
				this.activeText.Text = message;
			}
			
			previousLines = lines;
			lastMessageTime = Time.fixedTime;
			
			buffer.RemoveAt(0);
		}
	}
	
	public void HideMessageBar (){
		hideBar();
        barShowing = false;
	}
	
	public void DisplayMessage (string message){
		DisplayMessage(message, false);
	}
	
	/// <summary>
	/// A message identical to one still queued is ignored. The message on screen has already left
	/// the buffer, so it can be queued again.
	/// </summary>
	public void DisplayMessage (string message, bool dontAutohide) {
		// Check if the message is already in the Buffer
		foreach (BufferItem item in buffer) {
			if (item.message == message) {
				return;
			}
		}
		
		BufferItem itemToBuffer = new BufferItem();
		itemToBuffer.message = message;
		itemToBuffer.dontAutohide = dontAutohide;
		
		buffer.Add(itemToBuffer);
	} 
	
	public bool Autohide{
		get {return !this.dontAutohide;}
		set{this.dontAutohide = !value;}
	}
	
    private void SetActiveText(SpriteText newActive) {
        if (newActive == this.spriteText1) {
		    this.activeText = this.spriteText1;
            this.inactiveText = this.spriteText2;
        } else {
			this.activeText = this.spriteText2;
            this.inactiveText = this.spriteText1;
        }
    }
	
	private void SetTextPosition(int lines, bool active = true) {
		if (lines == 1) {
			textPosition.y = textPositionOneLine;
		} else {
			textPosition.y = textPositionTwoLines;
		}
		
		if (active) {
			this.activeText.transform.localPosition = this.textPosition;
		} else {
			this.inactiveText.transform.localPosition = this.textPosition;
		}
	}
	
	private void displayBar(int lines){
		if (lines == 1) {
			Debug.Log("One line");
			// One line uses height 1.75 and two or more use 3.0. barShowing is set immediately,
			// before the tween finishes.
			spriteBar.SetSize(spriteBar.width, 1.75f);
			origPosition.y = this.bottomOneLine;
		} else {
			Debug.Log("Two lines");
			spriteBar.SetSize(spriteBar.width, 3.0f);
			origPosition.y = this.bottomTwoLines;
		}
		
		iTween.MoveTo(gameObject,iTween.Hash(
			"position", origPosition,
			"islocal",true
			)
		);
		barShowing = true;
	}
	
	private void hideBar(){
		iTween.MoveTo(gameObject,iTween.Hash(
			"position", hiddenPosition,
			"islocal",true
			)
		);
        barShowing = false;
		spriteBar.SetSize(spriteBar.width, 1.75f);
	}
	public void DisplayCardUpdateMessage(string message) {
		activeText.Text = message;
		displayCardUpdateBar();
	}
	
	public void HideCardUpdateMessage() {
		hideCardUpdateBar();
	}

	private void displayCardUpdateBar() {
		StopiTweens();
		// Cancels any running tween, then slides the bar in after 2.5 s. iTween calls
		// updateBarShowing by name with true when done. dontAutohide stays true in the meantime,
		// so FixedUpdate cannot hide the bar during the delay.
		iTween.MoveTo(gameObject, iTween.Hash("position", origPosition,
			"islocal", true,
			"delay", 2.5f,
			"oncomplete", "updateBarShowing",
			"oncompletetarget", this.gameObject,
			"oncompleteparams", true
			)
		);
		dontAutohide = true;
	}

	private void hideCardUpdateBar(){
		StopiTweens();
		iTween.MoveTo(gameObject, iTween.Hash("position", hiddenPosition,
			"islocal", true,
			"delay", 2.5f,
			"oncomplete", "updateBarShowing",
			"oncompletetarget",this.gameObject,
			"oncompleteparams", false
			)
		);
		dontAutohide = true;
	}
		
	private void StopiTweens() {
		iTween.Stop(this.gameObject);
	}
	
	/// <summary>
	/// Tween completion callback that restarts the display timer and re-enables auto-hide, so a
	/// card-update bar then hides after timeToAutoHideBar.
	/// </summary>
	private void updateBarShowing(bool value) {
		lastMessageTime = Time.fixedTime;
		dontAutohide = false;
		barShowing = value;
	}
}
