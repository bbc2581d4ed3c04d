/*
 * Shows an integer in a SpriteText and animates it toward a target value in stepped increments.
 * ChangeBy and ChangeTo move the target and restart AnimateChange. SetNumber jumps straight to the
 * value but still redraws once, and SetString and UpdateString show a plus-signed number instead.
 * Each of these entry points first stops running coroutines, so only one animation runs at a time.
 */
using UnityEngine;
using System.Collections;

public class NumberDisplay : MonoBehaviour {
	private string appended = string.Empty;
	
	private int number;
	private int target;
	private SpriteText text;
	
	public float timeBetweenTicks;
	
	public int replaceZeroWith;
	public bool influenceSign;
	
	/// <summary>
	/// Called with +1 or -1 on every tick that changes the displayed number.
	/// </summary>
	private System.Action<int> changeDelegate;
	private bool forceUpdate;
	
	public void SetChangeNotifyDelegate(System.Action<int> del) {
		this.changeDelegate = del;
	}
	
	public void SetAppendedText(string text) {
		this.appended = text;
	}

	public void SetNumber (int aNumber) {
		if (!gameObject.active)
			return;
		
		this.number = aNumber;
        this.target = aNumber;
		
		// Forces one pass of AnimateChange even though number already equals target, so the text
		// is redrawn.
		forceUpdate = true;
		
		StopAllCoroutines();
		StartCoroutine(AnimateChange());
	}
	
	public void SetString (int aNumber) {
		if (!gameObject.active)
			return;
		
		// Only number changes, not target, so a later ChangeBy animates from this value.
		this.number = aNumber;
		
		StopAllCoroutines();
		StartCoroutine(AnimateStringChange(aNumber));
	}
	
	public void UpdateString (int aNumber) {
		number = number + aNumber;
		SetString(number);
	}
		
	public void ChangeBy (int delta) {
		if (!gameObject.active)
			return;
		
		target = target + delta;
		
		StopAllCoroutines();
		
		StartCoroutine(AnimateChange());
	}
	
	public void ChangeTo (int aNumber) {
		if (gameObject == null || !gameObject.active)
			return;
		
		target = aNumber;
		
		StopAllCoroutines();
		
		StartCoroutine(AnimateChange());
	}

	private IEnumerator AnimateChange() {
		yield return new WaitForEndOfFrame();

		while ((this.number != this.target) || forceUpdate) {
			// During a fight the animation idles in one-second waits without stepping.
			if (MainGameUIController.Instance != null && MainGameUIController.Instance.OngoingFight) {
				yield return new WaitForSeconds(1.0f);
				continue;
			}
			
			int sign = (this.target >= this.number) ? 1 : -1;
			int oldNumber = this.number;
			
			// The step is the largest of 10000, 1000, 100, 10 or 1 that the remaining gap exceeds.
			// The tests are strict, so a gap of exactly 10 takes ten single steps. Going from 0 to
			// 12345 takes 15 ticks: one, two, three, four, then five.
			int absDiff = Mathf.Abs(this.target - this.number);
			
			if (absDiff > 10000) {
				this.number += 10000 * sign;
			} else if (absDiff > 1000) {
					this.number += 1000 * sign;
			} else if (absDiff > 100) {
				this.number += 100 * sign;
			} else if (absDiff > 10) {
				this.number += 10 * sign;
			} else if (absDiff != 0) {
				this.number += sign;
			}
			
			if (oldNumber != this.number && changeDelegate != null) {
				changeDelegate(sign);
			}
			
			text.Text = this.FormatNumber(this.number);
			
			forceUpdate = false;
			
			yield return new WaitForSeconds(timeBetweenTicks);
		}
	}

	private IEnumerator AnimateStringChange(int aNumber) {
		yield return new WaitForEndOfFrame();

		if (MainGameUIController.Instance != null && MainGameUIController.Instance.OngoingFight) {
			yield return new WaitForSeconds(0.1f);
		}
		
		text.Text = "+" + aNumber;
	}
	
	
	public float WidthRequired(int number) {
		if (!gameObject.active || text == null)
			return 0;
		
		return text.GetWidth(this.FormatNumber(number));
	}
	
	public void SetNewColor(Color newColor) {
		text.Color = newColor;
	}
	
	private string FormatNumber(int number) {
        string result;

	    if (number == 0 && this.replaceZeroWith != 0) {
	        result = this.replaceZero();
	    }
	    else if (number > 9999) {
	        // Thousands are grouped with spaces, so 12345 becomes 12 345. The appended text is
	        // added to numbers but not to the zero replacement.
	        result = number.ToString("### ### ##0") + this.appended;
	    }
	    else {
	        result = number + this.appended;
	    }

        return result;
	}
	
	private string replaceZero() {
		string replace = Translations.GetString(this.replaceZeroWith);
		if (this.influenceSign) {
			replace += " ~";
		}
		
		return replace;
	}
	
	public void Destroy () {
		Destroy(gameObject);
	}
	
	void Awake() {
		
	}
	
	// Use this for initialization
	void Start () {
		text = gameObject.GetComponent<SpriteText>();
		// Until the first update, the raw number is shown without grouping or zero replacement.
		text.Text = number + this.appended;		
	}
}
