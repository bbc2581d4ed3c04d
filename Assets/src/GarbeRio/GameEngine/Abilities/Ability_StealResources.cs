/*
 * Moves all of the opponent's resources to the ability's owner by applying two matching resource
 * changes. When the card is a Spell it is first taken out of its owner's hand.
 */
using UnityEngine;

namespace GarbeRio.GameEngine
{
	public class Ability_StealResources : Ability
	{
		public Ability_StealResources (Card owner) : base(owner)
		{
		}
		
		public Ability_StealResources (Ability_StealResources c) : base(c) {		
		}
			
		//**********************************************
		//  This ability lets the player take the enemy's resources away and add them to his own.
		//**********************************************	
		
		public override bool ActivatePlayerAbility()
		{
			if(card is Spell)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}
			
			Player ownerOpponent = card.Game.PlayerWithID(Game.OpponentOfPlayerID(card.Owner));
			PlayerStats stats = ownerOpponent.GetPlayerStats() as PlayerStats;
			
			// Null resources count as 0. Example: with 4 resources the owner gains 4 and the
			// opponent loses 4, ending at 0.
			int amount = (stats.resources ?? 0);
			
			PlayerEffect ownerResource = Customization.CreateResourceChange(amount, 0);
			
			PlayerEffect opponentResource = Customization.CreateResourceChange(-amount, 0);
			
			Player owner = card.Game.PlayerWithID(card.Owner);
			// Both changes use the amount read earlier, so the order of the two applications does
			// not change the totals.
			owner.ApplyPlayerEffect(ownerResource, card, false);
			ownerOpponent.ApplyPlayerEffect(opponentResource, card, false);
			
			AfterAbilityActivation();
			
			return true;
		}
		
		public override System.Object Clone() {
			return new Ability_StealResources(this);
		}
	}
}
