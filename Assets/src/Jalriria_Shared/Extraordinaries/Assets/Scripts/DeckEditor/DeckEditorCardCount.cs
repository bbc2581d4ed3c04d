/*
 * Writes a card count into an optional bitmap-font SpriteText and hides or shows that text,
 * together with its parent's renderer, depending on whether the card class's reference card is a
 * Hero. When cardCount is unassigned, nothing is drawn.
 */
using UnityEngine;
using GarbeRio;

using GarbeRio.GameEngine;

public class DeckEditorCardCount : MonoBehaviour {

	//if this is given, it will utilize Bitmapfonts
	public SpriteText cardCount;

	void Awake()
	{
		
	}

	public void UpdateCount(int cardClass, int count, bool onlyNumber)
	{
		string drawString = string.Empty;

		if(cardCount != null)
		{
			// The bracketed prefix is a color tag placed before the number, so a count of 3
			// becomes the tag followed by "3".
			drawString += "[#ffe9bb]";
			drawString += count.ToString();
			cardCount.Text = drawString;

			Card card = CardManager.GetReferenceCard(cardClass);
			if(card is Hero)
			{
				cardCount.renderer.enabled = false;
				cardCount.transform.parent.renderer.enabled = false;
			}
			else
			{
				cardCount.renderer.enabled = true;
				cardCount.transform.parent.renderer.enabled = true;
			}
		}

		if (onlyNumber)
		{
			return;
		}

	}
}
