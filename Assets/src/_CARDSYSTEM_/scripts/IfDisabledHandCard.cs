/*
 * Dims a card by broadcasting SetColor through its parent and children, driven by deploy and spell
 * rules that a coroutine polls. Start classifies the parent by its name. UpdateVisibility applies
 * the result on each fixed update.
 */
using UnityEngine;
using System.Collections;
using GarbeRio.GameEngine;

public class IfDisabledHandCard : MonoBehaviour {
	private Card card;
	private PackedSprite disableOverlay;
	private TYPE type;

	private bool started = false;
	
	private GameObject parent;
	private UIButton cardButton;

	// Use this for initialization
	void Start () {
		card = transform.parent.GetComponent<IfCard>().Card;
		// A parent with IfMiniCard matches no branch, so type keeps its default, HandCard.
		if (transform.parent.GetComponent<IfMiniCard>() == null) {
			if (transform.parent.name.Equals("CreatureInspector image")) {
				type = TYPE.CreatureInspector;
			} else if (transform.parent.name.Equals("Discard Pile Card")) {
				type = TYPE.DiscardCard;
			}else {
				type = TYPE.HandCard;
			}
		}
		parent = this.transform.parent.gameObject;
		// The parent must have a UIButton, because the loop reads IsDragging on every pass.
		cardButton = parent.GetComponent<UIButton>();
		
		started = true;
		if (Game.Instance != null) {
			StartCoroutine(UpdateVisibility());
		}
	}

	void OnEnable () {
		if (Game.Instance != null && started) {
			StartCoroutine (UpdateVisibility());
		}
	}

	private IEnumerator UpdateVisibility () {
		while (true) {
			bool hide = true;
			// While a fight is on or the card is being dragged, the tint is left unchanged and
			// checked again each second.
			if (MainGameUIController.Instance.OngoingFight || cardButton.IsDragging) {
				yield return new WaitForSeconds(1);
				continue;
			}
			
			// A true rule result leaves the card white and a false one tints it grey. Cards that
			// are neither creature nor spell stay true.
			if (this.type == TYPE.HandCard) {
				if (card is Creature) {
					hide = Customization.PlayerDeploysCreature(Game.Instance, this.card.Owner, this.card as Creature, true);
				} else if (card is Spell) {
					hide = Customization.CanActivateSpell(Game.Instance, this.card.Owner, this.card as Spell);
				}
			} else if (this.type == TYPE.CreatureInspector) {
				// Inspector and discard cards never change tint here; the loop only waits for the
				// next fixed update.
				hide = true;
				if (hide) {
					yield return new WaitForFixedUpdate();
					continue;
				}
			} else if (this.type == TYPE.DiscardCard) {
				hide = true;
				if (hide) {
					yield return new WaitForFixedUpdate();
					continue;
				}
			}
			HideDisableOverlay(hide);
			yield return new WaitForFixedUpdate();
		}
	}
	
	public void HideDisableOverlay (bool hide) {
		if (parent == null) {
			// this can happen if the card object is moved from deck to hand
			parent = this.transform.parent.gameObject;
		}
		// DontRequireReceiver lets the broadcast pass over objects that have no SetColor method
		// without raising an error.
		if (hide) {
			// hides the disabled overlay
			parent.gameObject.BroadcastMessage("SetColor", new Color(1, 1, 1, 1), SendMessageOptions.DontRequireReceiver);
		} else {
			// shows the disabled overlay
			parent.gameObject.BroadcastMessage("SetColor", new Color(0.3f, 0.3f, 0.3f, 1), SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
	private enum TYPE {
		HandCard,
		CreatureInspector,
		DiscardCard
	}
}
