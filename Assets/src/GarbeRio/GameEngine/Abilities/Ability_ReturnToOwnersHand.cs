using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_ReturnToOwnersHand : Ability
	{
		public Ability_ReturnToOwnersHand (Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}
		
		public Ability_ReturnToOwnersHand (Ability_ReturnToOwnersHand c) : base(c) {		
		}
		
		//**********************************************
		//  This ability returns a target unit to its owner's deck.
		//  Wounded units heal when in the deck; the owner then draws a card.
		//**********************************************	
		
		public override bool ActivateCreatureAbility(List<Creature> targetObjects)
		{
			if(card is Spell)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}
			
			// Every target is handled; an empty list only removes the spell.
			foreach(Creature c in targetObjects)
			{
				// The card goes to its original owner's deck, even if control has changed.
				Player owner = card.Game.PlayerWithID(c.OriginalOwner);
				c.Removed();
				// The deck entry keeps only class and ID, so damage and effects are dropped.
				owner.AddCardToDeck(new Deck.CardInfo(c.CardClass, c.CardID));
				// That owner draws one card for each unit returned.
				card.Game.PlayController.DrawCards(owner.PlayerID, 1, false);
			}
			
			AfterAbilityActivation();
			
			return true;
		}
		
		public override System.Object Clone() {
			return new Ability_ReturnToOwnersHand(this);
		}
	}
}
