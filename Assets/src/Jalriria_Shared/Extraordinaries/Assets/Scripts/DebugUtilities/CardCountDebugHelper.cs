/*
 * Draws an on-screen debug readout of counts for the inspector-set cardClass and eliteClass. The
 * counts come from the deck editor singleton's card-pool editor and deck editor. Start caches
 * those editors once, and OnGUI reads their count tables on every GUI pass, so Start must have run
 * first.
 */
using UnityEngine;
using GarbeRio.GameEngine;

public class CardCountDebugHelper : MonoBehaviour {

	DeckEditor de;
	EditorCardPoolEdit ecpe;
	EditorDeckEdit ede;

	public int cardClass;
	public int eliteClass;

	// Use this for initialization
	void Start () {
		de = DeckEditor.Instance;
		ecpe = de.cardPoolEdit;
		ede = de.deckEdit;
	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnGUI()
	{
		// These -99 values are only placeholders: an out argument must be assigned by the method,
		// so each one is overwritten by the TryGetValue call.
		int cpCardCount = -99;
		int cpEliteCount = -99;
		
		int deckNormalCount = -99;
		int deckEliteCount = -99;
		
		ecpe.cardCounts.TryGetValue(cardClass, out cpCardCount);
		ecpe.eliteCounts.TryGetValue(eliteClass, out cpEliteCount);
		
		ede.cardCounts.TryGetValue(cardClass, out deckNormalCount);
		ede.cardCounts.TryGetValue(eliteClass, out deckEliteCount);
		
		// Fixed screen-pixel area 200 wide and 300 tall, starting 300 pixels down on the left
		// edge.
		GUILayout.BeginArea(new Rect(0f, 300f, 200f, 300f));
		
		GUILayout.Label(string.Format("CardPool: N:{0} E:{1}", cpCardCount, cpEliteCount));
		GUILayout.Label(string.Format("Deck: N:{0} E:{1}", deckNormalCount, deckEliteCount));
		
		GUILayout.EndArea();
	}
}
