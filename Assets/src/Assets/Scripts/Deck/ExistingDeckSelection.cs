/*
 * Fills the scene's deckList scroll list with deck symbol items; Awake finds the list before Start
 * calls Initialize.
 */
using GarbeRio.GameEngine;
using UnityEngine;

public class ExistingDeckSelection : MonoBehaviour
{
	
	private UIScrollList deckList;
	
	void Awake()
	{
		// Awake runs before Start, so this reference is set before Initialize adds items.
		deckList = GameObject.Find("deckList").GetComponent<UIScrollList>();
	}
	
	void Start()
	{
		Initialize(null);
	}
	
	public void Initialize(Deck[] deck)
	{
		GameObject symbolPrefab = Resources.Load("Support/DeckSymbol", typeof(GameObject)) as GameObject;
		
		// Always adds fifteen prefab copies, each made a list item container first.
		for(int i = 0; i < 15; i++)
		{
			GameObject itemContainer = Instantiate(symbolPrefab) as GameObject;
			itemContainer.AddComponent<UIListItemContainer>();
			deckList.AddItem(itemContainer);			
		}
	}
	
	public void Deinitialize()
	{
	}
}
