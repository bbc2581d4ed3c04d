/*
 * Deck symbol with a name label; symbolPosition is set 0.1 lower in z than the object before the
 * base Awake runs.
 */
using UnityEngine;

public class DeckListButton : DeckSymbolBase
{
	public SpriteText deckNameSpriteText;
	
	private UIListButton listButton;
	
	protected override void Awake()
	{
		symbolPosition = gameObject.transform.position - new Vector3(0,0,0.1f);
		
		base.Awake();
	}
	
	public void SetDeckName(string name)
	{
		deckNameSpriteText.Text = name;
	}
}
