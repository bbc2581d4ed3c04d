/*
 * Adds strength to the targets equal to one less than the owner's number of cards on the grid. The
 * bonus is rebuilt at each activation, so the count is current when the ability fires.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_RaidingParty : Ability
	{
		public Ability_RaidingParty (Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}
		
		public Ability_RaidingParty (Ability_RaidingParty c) : base(c) {		
		}
		
		//**********************************************
		//  This ability gives target creature additional strength equal to
		//  the number of your other cards on the grid.
		//**********************************************	
		
		public override bool ActivateCreatureAbility(List<Creature> targetObjects)
		{
			CreatureStats effect = new CreatureStats();
			// Example: with 5 of the owner's cards on the grid the bonus is +4; with 1 card it is
			// 0.
			effect.strength = (card.Game.Grid.NumberOfCardsForPlayer(card.Owner)-1);
			
			// Replaces the constructor's effect on every activation; the base
			// ActivateCreatureAbility then handles the targets using this additive effect.
			cEffect = new CreatureEffect();
			cEffect.type = CreatureEffect.TYPE.ADDITIVE;
			cEffect.effect = effect;
			
			return base.ActivateCreatureAbility(targetObjects);
		}
		
		public override System.Object Clone() {
			return new Ability_RaidingParty(this);
		}
	}
}
