using UnityEngine;

// A screen's header: its title and subtitle labels.
public class MenuHeader : MonoBehaviour
{
	/// <summary>
	/// Child names must match the hierarchy: LabelTitle and LabelSubTitle.
	/// </summary>
	public void SetTitleText(string text)
	{
		transform.FindChild("LabelTitle").GetComponent<SpriteText>().Text = text;
	}

	public void SetSubtitleText(string text)
	{
		transform.FindChild("LabelSubTitle").GetComponent<SpriteText>().Text = text;
	}
}
