/*
 * Fills one player's panel on the result screen: Awake finds the hero image parent and the name
 * and level text components, then InitializeLocal or InitializeOpponent places a hero card prefab
 * built from a copy of the card under that image and writes the name and a formatted level. The
 * local panel takes its level from XPManager, and the opponent panel from
 * MainSupport.opponentLevel.
 */
using UnityEngine;

using GarbeRio.GameEngine;

public class ResultScreenHeroInfo : MonoBehaviour
{
	GameObject goHeroCard;
	Transform imageParent;
	FontLoader txtPlayerName;
	SpriteText txtPlayerRatingTitle;
	FontLoader txtPlayerRating;
	
	void Awake()
	{
		imageParent = transform.FindChild("Hero image");
		
		// A missing child is logged rather than stopping Awake.
		try 
		{
			txtPlayerName = transform.FindChild("Player name").GetComponent<FontLoader>();
			// This "Player level" child is the same one that ResultScreen overwrites with the new
			// level after a level-up.
			txtPlayerRating = transform.FindChild("Player level").GetComponent<FontLoader>();
		}
		catch (System.Exception e)
		{
			Debug.Log(e);
		}
		
	}
	
	public void InitializeLocal(int heroCardId, string name)
	{
		// A copy of the card is taken, and the prefab is placed at the origin of the image parent.
		Card heroCard = CardManager.GetCopyOfCard(heroCardId);
		
		goHeroCard = CardToPrefab.getPrefabFor(heroCard, false, false, false, false);
		goHeroCard.transform.parent = imageParent;
		goHeroCard.transform.localPosition = Vector3.zero;
		
		txtPlayerName.SetString(name);
		txtPlayerRating.SetString(string.Format(Translations.GetString(1381),XPManager.Instance.currentLevel));
	}
	
	public void InitializeOpponent(int heroCardId, string name)
	{
		Card heroCard = CardManager.GetCopyOfCard(heroCardId);
	
		goHeroCard = CardToPrefab.getPrefabFor(heroCard, false, false, false, false);
		goHeroCard.transform.parent = imageParent;
		goHeroCard.transform.localPosition = Vector3.zero;
		
		txtPlayerName.SetString(name);
		txtPlayerRating.SetString(string.Format(Translations.GetString(1381),MainSupport.opponentLevel));
	}
}
