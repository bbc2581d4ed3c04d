/*
 * One deck row in a list. Awake spawns the symbol prefab at SymbolPosition as a child, and the
 * setters write the name, card and match text.
 */
using UnityEngine;

public class DeckListItem : MonoBehaviour
{
	private const string symbolAnim = "Symbols";
	
	public GameObject SymbolPrefab;
	public Transform SymbolPosition;
	public UIButton DeckButton;
	public SpriteText DeckNameSpriteText;
	public SpriteText DeckCardsSpriteText;
	public SpriteText DeckMatchesSpriteText;
	
	private PackedSprite symbolSprite;
	
	void Awake()
	{
		GameObject symbol = (GameObject)Instantiate(SymbolPrefab, SymbolPosition.position, Quaternion.identity);
		symbol.transform.parent = this.gameObject.transform;
		
		symbolSprite = symbol.GetComponent<PackedSprite>();
	}
	
	public void SetDeckName(string name)
	{
		DeckNameSpriteText.Text = name;
	}
	
	public void SetDeckCards(string cards)
	{
		DeckCardsSpriteText.Text = cards;
	}
	
	public void SetDeckMatches(string matches)
	{
		DeckMatchesSpriteText.Text = matches;
	}
	
	/// <summary>
	/// Starts the "Symbols" animation at the given frame and pauses it there, so the sprite holds
	/// one symbol.
	/// </summary>
	public void SetSymbol(int symbolIndex)
	{
		symbolSprite.PlayAnim(symbolAnim, symbolIndex);
		symbolSprite.PauseAnim();
	}
}
