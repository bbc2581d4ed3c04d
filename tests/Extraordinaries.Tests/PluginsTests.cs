using UnityEngine;

// EZ GUI presses through the game's own popup: a button's value-changed delegate, the background's methodToInvoke.
[Collection("Unity host")]
public class PluginsTests
{
	[Fact]
	public void PressingYesAnswersYesAndClosesThePopup()
	{
		bool? answer = null;
		SimplePopup popup = Popup(a => answer = a);
		popup.ButtonYes.Press();
		Assert.Null(answer);		// the popup ignores taps for its first 0.8 seconds

		Host.RunFor(1f);
		// One second is past the 0.8-second window, so this press is taken.
		Assert.True(popup.ButtonYes.Press());
		Host.RunFrame();
		Assert.True(answer);
		// A destroyed object compares equal to null under Unity's ==, so this checks that the
		// popup was destroyed.
		Assert.True(popup == null);
	}

	[Fact]
	public void TappingTheBackgroundOfAYesNoPopupAnswersNo()
	{
		bool? answer = null;
		SimplePopup popup = Popup(a => answer = a);
		Host.RunFor(1f);
		// The background carries both a UIButton and a BgButton. The press goes through the
		// UIButton.
		Assert.True(popup.ButtonBG.GetComponent<UIButton>().Press());
		Assert.Null(answer);		// methodToInvoke runs through Invoke, on the next frame
		Host.RunFrame();
		Host.RunFrame();
		Assert.False(answer);
		Assert.True(popup == null);
	}

	// A yes/no popup as its prefab holds it.
	static SimplePopup Popup(DelegatePopup answer)
	{
		UIManager.instance.UnlockInput(true);		// no lock left by an earlier test
		GameObject root = new GameObject("SimplePopup");
		SimplePopup popup = root.AddComponent<SimplePopup>();
		popup.ButtonYes = Child(root, "ButtonYes").AddComponent<UIButton>();
		popup.ButtonNo = Child(root, "ButtonNo").AddComponent<UIButton>();
		GameObject bg = Child(root, "ButtonBG");
		bg.AddComponent<UIButton>();
		popup.ButtonBG = bg.AddComponent<BgButton>();
		popup.ButtonYesText = Child(root, "ButtonYesText").AddComponent<SpriteText>();
		popup.ButtonNoText = Child(root, "ButtonNoText").AddComponent<SpriteText>();
		popup.Title = Child(root, "Title").AddComponent<SpriteText>();
		popup.Message = Child(root, "Message").AddComponent<SpriteText>();
		// The same answer delegate is reached through both the buttons and the background.
		popup.Initialize(answer, "", "Sure?", false, Vector3.zero, true, "Yes", true, "No", true, true);
		return popup;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
