/*
 * Mirrors the opposing player's hand size as a row of partial card objects. Once the game starts,
 * it listens for card count changes and adds or destroys instances until their number matches
 * HandSize. It then tweens all of them into evenly spaced slots across the BoxCollider's width.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GarbeRio.GameEngine;

public class OpponentsCards : MonoBehaviour {
	private const float cardWidth = 4.517246f;
	private const float cardHeight = 5.66671f;
	
	private BoxCollider touchArea;
	private Player opposingPlayer;
	public GameObject partialCardPrefab;
	
	private GameObject opponentCardsObject;
	private ArrayList activeGOs = new ArrayList();
	
	// Use this for initialization
	void Start () {
		if (!CHEATS.DisableOpponentsCards) {
			Game.Instance.GameStarting += GameStartingHandler;
		}
		if (MainSupport.IsIphone5) {
			Vector3 tmp = gameObject.transform.position;
			tmp.y = 23.3f;
			gameObject.transform.position = tmp;
		}
	}
	
	private void GameStartingHandler() {
		touchArea = gameObject.GetComponent<BoxCollider>();
		opposingPlayer = Game.Instance.OpposingPlayer;
		
		opposingPlayer.CardCountChanged += CardCountChangedHandler;
	}
	
	void OnDisable() {
		if (Game.Instance != null) {
			Game.Instance.GameStarting -= GameStartingHandler;
		}
		if (opposingPlayer != null) {
			opposingPlayer.CardCountChanged -= CardCountChangedHandler;
		}
	}
	
	void CardCountChangedHandler() {
		int numCards = opposingPlayer.HandSize;
		
		// New cards spawn at x = orthographicSize and are appended, and surplus cards are removed
		// oldest first. The empty-list branch ends the loop if HandSize is below zero.
		while (numCards != activeGOs.Count) {
		
			if (numCards > activeGOs.Count) {
				GameObject newCard = Instantiate(partialCardPrefab) as GameObject;
				
				newCard.transform.parent = this.transform;
				newCard.transform.localPosition = new Vector3(Camera.main.orthographicSize, 0, -5f);
				
				activeGOs.Add(newCard);
				
			} else if ((numCards < activeGOs.Count) && activeGOs.Count == 0) {
				break;
			} else if (numCards < activeGOs.Count) {
				Destroy(activeGOs[0] as GameObject);
				activeGOs.RemoveAt(0);
			}
		}
				

		StopCoroutine("animateCards");
		StartCoroutine(animateCards());
	}
	
	private IEnumerator animateCards() {
		yield return new WaitForEndOfFrame();
		
		Vector3 position = Vector3.zero;
		// Slots start half a card width in from the left edge. With a width of 20 and 4 cards,
		// spacing is 5 and x runs -7.74, -2.74, 2.26, 7.26. z drops by 0.1 per card.
		float spacing = touchArea.size.x / activeGOs.Count;

		position.x = position.x - touchArea.size.x/2;

		position.x += cardWidth/2;
		position.z = 1f;

		foreach (GameObject go in activeGOs) {
            // Stopping first keeps an earlier layout tween from competing with the new one.
            iTween.Stop(go);
			iTween.MoveTo(go, iTween.Hash("position", position,
                                         "time", 0.7f,
			                             "islocal", true,
			                             "easetype", iTween.EaseType.easeOutQuad
			                             ));
			position.x += spacing;
			position.z -= .1f;
		}
	}
}
