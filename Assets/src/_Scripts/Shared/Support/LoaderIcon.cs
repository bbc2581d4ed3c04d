using UnityEngine;

// The modal "working" icon with a status line and an optional cancel button (prefab Support/Loader).
public class LoaderIcon : MonoBehaviour
{
	/// <summary>
	/// The most recently awakened loader. OnDestroy clears it only if it still points to this one.
	/// </summary>
	static LoaderIcon current;
	SpriteText feedbackText;
	UIButton cancelButton;
	DelegateLoaderCancel cancelDelegate;

	// The loader of the scene, made when there is none.
	public static LoaderIcon Get()
	{
		if (current == null)
			current = Instantiate();
		return current;
	}

	/// <summary>
	/// Always makes a new loader. Its Awake makes it current, replacing any earlier one.
	/// </summary>
	public static LoaderIcon Instantiate()
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Support/Loader"));
		return go.GetComponent<LoaderIcon>();
	}

	void Awake()
	{
		current = this;
		// The prefab must have direct children named FeedbackText and Cancel, or Awake fails.
		feedbackText = transform.FindChild("FeedbackText").GetComponent<SpriteText>();
		cancelButton = transform.FindChild("Cancel").GetComponent<UIButton>();
		cancelButton.AddValueChangedDelegate(CancelPressed);
	}

	// (Re)starts the icon: the cancel button shows only while someone can be told.
	public void Start()
	{
		cancelButton.gameObject.SetActiveRecursively(cancelDelegate != null);
	}

	public void SetFeedbackText(string text)
	{
		SetFeedbackText(text, false);
	}

	public void SetFeedbackText(string text, bool append)
	{
		// With append, the new text goes on a new line unless the field is empty, so "A" plus "B"
		// gives "A\nB".
		feedbackText.Text = append && !string.IsNullOrEmpty(feedbackText.Text) ? feedbackText.Text + "\n" + text : text;
		Debug.Log("Loader: " + text);
	}

	public void EnableCancelButton(DelegateLoaderCancel del)
	{
		cancelDelegate = del;
		cancelButton.gameObject.SetActiveRecursively(true);
	}

	public void DisableCancelButton()
	{
		cancelDelegate = null;
		cancelButton.gameObject.SetActiveRecursively(false);
	}

	public void Enable()
	{
		// Cancels any pending Disable(delay), so a delayed hide cannot close a loader that was
		// just re-enabled.
		CancelInvoke("Disable");
		gameObject.SetActiveRecursively(true);
		cancelButton.gameObject.SetActiveRecursively(cancelDelegate != null);
	}

	public void Disable()
	{
		gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// Hides after delay seconds unless Enable runs first.
	/// </summary>
	public void Disable(float delay)
	{
		Invoke("Disable", delay);
	}

	void CancelPressed(IUIObject button)
	{
		if (cancelDelegate != null)
			cancelDelegate();
	}

	void OnDestroy()
	{
		if (current == this)
			current = null;
	}
}
