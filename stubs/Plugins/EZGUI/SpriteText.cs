// Stand-in for EZ GUI's SpriteText: keeps its text (colour codes as given), colour and layout settings; measures with a fixed-width font.
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Keeps text settings and measures with one fixed glyph width, where EZ GUI's SpriteText takes
/// each glyph's width from its font and draws a mesh.
/// </summary>
public class SpriteText : MonoBehaviour
{
	public enum Anchor_Pos
	{
		Upper_Left,
		Upper_Center,
		Upper_Right,
		Middle_Left,
		Middle_Center,
		Middle_Right,
		Lower_Left,
		Lower_Center,
		Lower_Right
	}

	public enum Alignment_Type
	{
		Left,
		Center,
		Right
	}

	// A glyph is this wide, in character-size units.
	const float glyphWidth = 0.5f;
	static readonly Regex colorCode = new Regex(@"RGBA\([^)]*\)|\[#[0-9A-Fa-f]{6,8}\]");

	public string text = "";
	public Color color = Color.white;
	public float characterSize = 1f;
	public float lineSpacing = 1.1f;
	public float maxWidth;
	public Anchor_Pos anchor = Anchor_Pos.Upper_Left;
	public Alignment_Type alignment = Alignment_Type.Left;
	public TextAsset font;
	[SerializeField]
	protected bool hidden;

	public virtual string Text
	{
		get { return text; }
		set { text = value ?? ""; }
	}

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}

	public Anchor_Pos Anchor
	{
		get { return anchor; }
		set { anchor = value; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void Hide(bool tf)
	{
		hidden = tf;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	/// <summary>
	/// The material is ignored, unlike EZ GUI, which puts it on the text's renderer.
	/// </summary>
	public void SetFont(TextAsset fontDef, Material fontMaterial)
	{
		font = fontDef;
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	public void SetLineSpacing(float spacing)
	{
		lineSpacing = spacing;
	}

	public void SetAnchor(Anchor_Pos a)
	{
		anchor = a;
	}

	public void SetAlignment(Alignment_Type a)
	{
		alignment = a;
	}

	// The text without colour codes, as it would be shown.
	public string PlainText
	{
		get { return colorCode.Replace(text, ""); }
	}

	public float GetWidth(string str)
	{
		return colorCode.Replace(str ?? "", "").Length * glyphWidth * characterSize;
	}

	int LineCount(out float widest)
	{
		widest = 0;
		int lines = 0;
		float maxChars = maxWidth > 0 ? maxWidth / (glyphWidth * characterSize) : float.MaxValue;
		foreach (string line in PlainText.Split('\n'))
		{
			int n = line.Length;
			int wrapped = maxChars < float.MaxValue ? Mathf.Max(1, (int)System.Math.Ceiling(n / System.Math.Max(1.0, System.Math.Floor(maxChars)))) : 1;
			lines += wrapped;
			widest = Mathf.Max(widest, wrapped > 1 ? maxWidth : n * glyphWidth * characterSize);
		}
		return lines;
	}

	public float TotalWidth
	{
		get
		{
			float widest;
			LineCount(out widest);
			return widest;
		}
	}

	public float TotalHeight
	{
		get
		{
			float widest;
			return LineCount(out widest) * characterSize * lineSpacing;
		}
	}

	public Vector3 TopLeft
	{
		get { return transform.position + new Vector3(-TotalWidth * AnchorX(), TotalHeight * AnchorY(), 0); }
	}

	public Vector3 BottomRight
	{
		get { return TopLeft + new Vector3(TotalWidth, -TotalHeight, 0); }
	}

	// Share of the width left of the anchor, share of the height above it.
	float AnchorX()
	{
		int col = (int)anchor % 3;
		return col * 0.5f;
	}

	float AnchorY()
	{
		int row = (int)anchor / 3;
		return row * 0.5f;
	}
}
