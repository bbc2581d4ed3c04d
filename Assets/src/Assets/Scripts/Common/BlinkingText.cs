using UnityEngine;

// The tutorial's text on the enemy card cover: blinks (shown and hidden in turn) or stays shown.
public class BlinkingText : MonoBehaviour
{
	public bool blinking = true;
	public float interval = 0.5f;

	SpriteText text;
	bool hidden;

	void Start()
	{
		text = GetComponent<SpriteText>();
	}

	void Update()
	{
		// Hidden during odd intervals: with 0.5, from 0.5 s to 1.0 s, then 1.5 s to 2.0 s.
		bool hide = blinking && Mathf.FloorToInt(Time.time / interval) % 2 == 1;
		if (hide != hidden)
		{
			hidden = hide;
			text.Hide(hide);
		}
	}
}
