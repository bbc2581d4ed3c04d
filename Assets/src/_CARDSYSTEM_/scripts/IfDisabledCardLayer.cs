/*
 * Shows or hides a disabled-overlay PackedSprite on a card by polling game rules in a coroutine.
 * Start takes the card from the parent and classifies the parent. UpdateVisibility then
 * re-evaluates on each fixed update.
 */
using UnityEngine;
using System.Collections;
using GarbeRio.GameEngine;

public class IfDisabledCardLayer : MonoBehaviour {
	private Card card;
	private PackedSprite disableOverlay;
	private TYPE type;
	
	private bool started = false;
	
	void Awake () {
		this.disableOverlay = this.gameObject.GetComponent<PackedSprite>();
	}
	
	// Use this for initialization
	void Start () {
		
		// The parent must already carry an IfCard with its card set. A parent with IfMiniCard is a
		// table card; otherwise the exact name "CreatureInspector image" means the inspector, and
		// anything else is a hand card.
		this.card = this.transform.parent.GetComponent<IfCard>().Card;
		if (this.transform.parent.GetComponent<IfMiniCard>() == null) {
			if (this.transform.parent.name.Equals("CreatureInspector image")) {
				type = TYPE.CreatureInspector;
			} else {
				type = TYPE.HandCard;
			}
		} else {
			type = TYPE.TableCard;
		}

		// OnEnable can run before Start, so started stops polling from beginning before card and
		// type are known.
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
			// During a fight the overlay is left as it is and checked again each second.
			if (MainGameUIController.Instance.OngoingFight) {
				yield return new WaitForSeconds(1);
				continue;
			}

			if (this.type == TYPE.HandCard) {
				if (card is Creature) {
					hide = Customization.PlayerDeploysCreature(Game.Instance, this.card.Owner, this.card as Creature, true);
				} else if (card is Spell) {
					hide = Customization.CanActivateSpell(Game.Instance, this.card.Owner, this.card as Spell);
				}
			} else if (this.type == TYPE.CreatureInspector) {
				if (card is Hero) {
					hide = true;
				} else {
					// The overlay is hidden when an ability can be activated. Otherwise it follows
					// the nullable exhausted: true shows the overlay, false hides it, and null
					// gives false, which shows it.
					hide = Customization.CanActivateAbility(Game.Instance, Game.Instance.LocalPlayerID, card);
					if (!hide) {
						hide = !((card as Creature).GetActiveStats() as CreatureStats).exhausted ?? false;
					}
				}
			} else if (this.type == TYPE.TableCard) {
				hide = !((card as Creature).GetActiveStats() as CreatureStats).exhausted ?? false;
			}

			disableOverlay.Hide(hide);
		    yield return new WaitForFixedUpdate();
		}
	}
	
	public void HideDisableOverlay (bool hide) {
		disableOverlay.Hide(hide);
	}
	
	private enum TYPE {
		HandCard,
		CreatureInspector,
		TableCard,
	}
}
