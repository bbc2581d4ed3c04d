// Stand-in for EZ GUI's sprites (SpriteRoot, SimpleSprite, PackedSprite, AutoSpriteBase): size, colour, hiding and animation state, no drawing.
using System.Collections.Generic;
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	public enum ANCHOR_METHOD
	{
		UPPER_LEFT,
		UPPER_CENTER,
		UPPER_RIGHT,
		MIDDLE_LEFT,
		MIDDLE_CENTER,
		MIDDLE_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_CENTER,
		BOTTOM_RIGHT,
		TEXTURE_OFFSET
	}

	public float width;
	public float height;
	public Color color = Color.white;
	public ANCHOR_METHOD anchor = ANCHOR_METHOD.MIDDLE_CENTER;
	[SerializeField]
	protected bool hidden;
	[SerializeField]
	protected Rect uvRect = new Rect(0, 0, 1, 1);

	public virtual void SetColor(Color c)
	{
		color = c;
	}

	public virtual void Hide(bool tf)
	{
		hidden = tf;
	}

	public bool IsHidden()
	{
		return hidden;
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void Setup(float w, float h)
	{
		SetSize(w, h);
	}

	public void SetAnchor(ANCHOR_METHOD a)
	{
		anchor = a;
	}

	public void SetUVs(Rect uv)
	{
		uvRect = uv;
	}

	public Rect GetUVs()
	{
		return uvRect;
	}

	public virtual void Copy(SpriteRoot s)
	{
		width = s.width;
		height = s.height;
		color = s.color;
		anchor = s.anchor;
		uvRect = s.uvRect;
		hidden = s.hidden;
	}
}

public class SpriteBase : SpriteRoot
{
}

public class SimpleSprite : SpriteBase
{
}

// Animations have no frames here: one plays for animLength seconds of the frame clock, then stops.
public class AutoSpriteBase : SpriteBase
{
	public float animLength = 0.5f;
	protected List<string> animNames = new List<string>();
	protected int curAnim = -1;
	protected int curFrame;
	protected bool playing;
	protected float animEnd;

	protected TextureAnim[] frameStates;

	// Its frame states; with no art each has one frame showing the sprite's UVs.
	public TextureAnim[] States
	{
		get
		{
			if (frameStates == null)
				frameStates = new TextureAnim[] { new TextureAnim(uvRect) };
			return frameStates;
		}
	}

	public int CurAnimIndex
	{
		get { return curAnim; }
	}

	public void PlayAnim(int index, int frame)
	{
		curAnim = index;
		curFrame = frame;
		playing = true;
		animEnd = Time.time + animLength;
	}

	public void PlayAnim(int index)
	{
		PlayAnim(index, 0);
	}

	public void PlayAnim(string name, int frame)
	{
		int index = animNames.IndexOf(name);
		if (index < 0)
		{
			animNames.Add(name);
			index = animNames.Count - 1;
		}
		PlayAnim(index, frame);
	}

	public void PlayAnim(string name)
	{
		PlayAnim(name, 0);
	}

	public void PauseAnim()
	{
		playing = false;
	}

	public void StopAnim()
	{
		playing = false;
		curFrame = 0;
	}

	public bool IsAnimating()
	{
		return playing && Time.time < animEnd;
	}
}

public class PackedSprite : AutoSpriteBase
{
}

public class CSpriteFrame
{
	public Rect uvs;
}

public class TextureAnim
{
	public CSpriteFrame[] spriteFrames;

	public TextureAnim(Rect uvs)
	{
		spriteFrames = new CSpriteFrame[] { new CSpriteFrame { uvs = uvs } };
	}
}
