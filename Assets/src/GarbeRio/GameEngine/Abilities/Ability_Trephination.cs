/*
 * Deals one point of damage to a single target creature, and gives it +2 strength only if it
 * survives. A Spell card leaves its owner's hand first, and any target count other than one, or a
 * null target, throws.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_Trephination : Ability
	{
		public Ability_Trephination (Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}
		
		public Ability_Trephination (Ability_Trephination c) : base(c) {		
		}
		
		//**********************************************
		//  This ability deals 1 damage, then gives +2 strength to a target creature
		//  if it survived the damage.
		//**********************************************
		
		public override bool ActivateCreatureAbility(List<Creature> targetObjects)
		{
			if(card is Spell)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}
			
			Creature targetCreature;
			if(targetObjects.Count != 1)
			{
				throw new System.Exception("Ability given too many targets.");
			}
			targetCreature = targetObjects[0];
			
			if(targetCreature == null || !(targetCreature is Creature)) 
			{
				throw new System.Exception("Ability target is of a wrong type.");
			}
			
			CreatureStats effectDamage = new CreatureStats();
			effectDamage.damageTaken = 1;
			// The damage is applied additively, adding one point to the damage already taken.
			targetCreature.ApplyAbilityEffectAdditive(effectDamage);
			// CheckData runs between the damage and the destruction test, so IsDestroyed reflects
			// the new point of damage.
			targetCreature.CheckData();
			// Example: a creature that survives the extra point gains +2 strength; one destroyed
			// by it gets no bonus.
			if(!targetCreature.IsDestroyed)
			{
				CreatureStats effectStrength = new CreatureStats();
				effectStrength.strength = 2;
				targetCreature.ApplyAbilityEffectAdditive(effectStrength);
			}
			
			AfterAbilityActivation();
			
			return true;
		}
		
		public override System.Object Clone() {
			return new Ability_Trephination(this);
		}
	}
}
