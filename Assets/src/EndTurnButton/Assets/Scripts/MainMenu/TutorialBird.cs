using UnityEngine;

/// <summary>
/// The tutorial's guide (prefab "Tutorial/bird"): its tweet is the text of the current step, "continue" goes on and
/// "skip" (on the tutorial screen) leaves the tutorial.
/// </summary>
public class TutorialBird : MonoBehaviour
{
	/// <summary>
	/// Hide parks the bird at this far-off point without disabling it, so its children and buttons
	/// are still found by name; Show moves it back.
	/// </summary>
	private static readonly Vector3 hidden = new Vector3(200f, 200f, 200f);

	void Awake()
	{
		// Instance is looked up at tap time, so the tap goes to whichever controller is current
		// then.
		Button("continue").AddValueChangedDelegate(x => TutorialUIController.Instance.UserTapped());
		Button("skip").AddValueChangedDelegate(x => TutorialUIController.Instance.Skip());
	}

	public string Tweet
	{
		get { return TweetText().Text; }
	}

	public void Show(string text, Vector3 position, bool canSkip)
	{
		TweetText().Text = text;
		transform.position = position;
		Button("skip").gameObject.SetActive(canSkip);
	}

	public void Hide()
	{
		TweetText().Text = string.Empty;
		transform.position = hidden;
	}

	private SpriteText TweetText()
	{
		return transform.FindChild("tweet").GetComponent<SpriteText>();
	}

	private UIButton Button(string name)
	{
		return transform.FindChild(name).GetComponent<UIButton>();
	}
}
