/*
 * Lays out a 3 by 6 grid of DeckButton instances between three scene position helpers and sends a
 * press to DeckEditor.SymbolForNewDeckSelected. Each cell's index is both its symbol and its deck
 * id, and a button is enabled only when CardStorage reports that save slot as available.
 * Initialize builds the grid once, and SetAllSymbolsAvailability relies on it having been built.
 */
using UnityEngine;

public class NewDeckCreator : MonoBehaviour
{
	public GameObject DeckButtonPrefab;
	
	private DeckEditor deckEditor;
	
	private Vector3 posHelper1;
	private Vector3 posHelper2;
	private Vector3 posHelper3;
	
	private GameObject[] symbolArray;

	private int columns = 3;
	private int rows = 6;
	
	void Awake()
	{
		posHelper1 = GameObject.Find("PositionHelper1").transform.position;
		posHelper2 = GameObject.Find("PositionHelper2").transform.position;
		posHelper3 = GameObject.Find("PositionHelper3").transform.position;
		
		symbolArray = new GameObject[columns * rows];

		deckEditor = FindObjectOfType(typeof(DeckEditor)) as DeckEditor;
	}
	
	public void Initialize()
	{
		// A filled first slot means the grid already exists.
		if(symbolArray[0] != null)
		{
			return;
		}
		
		// Helper1 marks the top-left cell, Helper2 the x of the right column and Helper3 the y of
		// the bottom row; with 3 columns the step is width/2, and with 6 rows it is height/5.
		float areaWidth = posHelper2.x - posHelper1.x;
		float areaHeight = posHelper1.y - posHelper3.y;
		float widthOffset = areaWidth/(columns-1);
		float heightOffset = areaHeight/(rows-1);
		for(int y = 0; y < rows; y++)
		{
			for(int x = 0; x < columns; x++)
			{
				Vector3 position = new Vector3(posHelper1.x + (widthOffset * x), posHelper1.y - (heightOffset * y), posHelper1.z);
				GameObject button = Instantiate(DeckButtonPrefab, position, Quaternion.identity) as GameObject;
				
				button.transform.parent = this.transform;
				
				// Row-major numbering: row 1, column 2 gives 1*3 + 2 = 5.
				int deckId = (y * columns) + x;
				DeckButton sc = button.GetComponent<DeckButton>();
				sc.Initialize(deckId, deckId, ButtonPressed);
				
				symbolArray[deckId] = button;
				SetSymbolAvailability(sc, deckId);
			}
		}
	}
	
	//Assumes here that check has been made that deckId is not taken
	public void SetSymbolAvailability(DeckButton deckButton, int index)
	{
		if(CardStorage.Instance.IsSaveSlotAvailable(index))
		{
			deckButton.Enable();
		}else
		{
			deckButton.Disable();
		}
	}
	
	public void SetAllSymbolsAvailability()
	{
		int count = symbolArray.Length;
		for(int i = 0; i < count; i++)
		{
			GameObject go = symbolArray[i];
			DeckButton deckButton = go.GetComponent<DeckButton>();
			
			SetSymbolAvailability(deckButton, i);
		}
	}
	
	public void ButtonPressed(int deckId)
	{
		deckEditor.SymbolForNewDeckSelected(deckId);
	}
}
