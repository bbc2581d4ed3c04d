/*
 * Deck-symbol button whose UIButton data holds a deck id; a press hands that id to the delegate
 * set by Initialize. Enable and Disable put the symbol sprite 0.1 lower or higher in z than the
 * button and turn input on or off.
 */
using UnityEngine;

public class DeckButton : DeckSymbolBase
{
	private UIButton buttonScript;
	
	private DelegateSelectDeck delSelectDeck;
	
	protected override void Awake()
	{
		symbolPosition = gameObject.transform.position - new Vector3(0,0,0.1f);
		buttonScript = GetComponent<UIButton>();
		buttonScript.AddValueChangedDelegate(ButtonPressed);
		
		base.Awake();
		
		// Defaults until a caller re-initializes: symbol 17, deck id 1 and no delegate, so a press
		// before then only logs.
		Initialize(17, 1, null);
	}
	
	public void Initialize(int deckSymbol, int deckId, DelegateSelectDeck del)
	{
		SetSymbol(deckSymbol);
		
		buttonScript.data = deckId;
		delSelectDeck = del;
	}
	
	public void Enable()
	{
		symbolSprite.transform.position = gameObject.transform.position - new Vector3(0,0,0.1f);
		buttonScript.controlIsEnabled = true;
	}
	
	public void Disable()
	{
		symbolSprite.transform.position = gameObject.transform.position + new Vector3(0,0,0.1f);
		buttonScript.controlIsEnabled = false;
	}
	
	public void ButtonPressed(IUIObject obj)
	{	
		UIButton button = obj as UIButton;
		int deckId = (int)button.data;
		
		if(delSelectDeck != null)
		{
			delSelectDeck(deckId);
		}else
		{
			Debug.Log("DeckSymbolButton - missing delegate!");
		}
	}
}
