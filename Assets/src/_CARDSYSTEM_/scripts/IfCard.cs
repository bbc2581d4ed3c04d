/*
 * Component that holds the Card a card GameObject represents, exposed through its Card property.
 */
using UnityEngine;
using GarbeRio.GameEngine;

public class IfCard : MonoBehaviour {
	
	private Card card;
	public float fadeTime = 0.2f;
	public float transparencyLevel = 0.3f;
	
	public Card Card {
		set{
			card = value;
		}
		get {
			return card;
		}
	}
}
