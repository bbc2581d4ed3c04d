/*
 * Turns the caster's whole resource pool into added strength on one target creature, then removes
 * that many resources from the caster. The resources are read once, before the resource change is
 * applied, so the same amount drives both the strength gain and the deduction.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_ResourcesToPower : Ability
	{
		public Ability_ResourcesToPower (Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}
		
		public Ability_ResourcesToPower (Ability_ResourcesToPower c) : base(c) {		
		}
		

		//**********************************************
		//  This ability grants all your available resources as power 
		//  to a target unit in play, then reduces your resources to zero.
		//**********************************************	
		
		public override bool ActivateCreatureAbility(List<Creature> targetObjects)
		{
			// The Spell leaves the hand before the targets are checked.
			if(card is Spell)
			{
				card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
			}
			Player owner = card.Game.PlayerWithID(card.Owner);
			PlayerStats stats = owner.GetPlayerStats() as PlayerStats;
			
			Creature targetCreature;
			// Exactly one non-null target is required; otherwise this throws.
			if(targetObjects.Count != 1)
			{
				throw new System.Exception("Ability given too many targets.");
			}
			targetCreature = targetObjects[0];
			
			if(targetCreature == null || !(targetCreature is Creature)) 
			{
				throw new System.Exception("Ability target is of a wrong type.");
			}
			
			CreatureStats effectOnTarget = new CreatureStats();
			// Example: 7 resources give the target +7 strength, then a -7 resource change leaves
			// the caster with 0.
			effectOnTarget.strength = stats.resources;
			
			targetCreature.ApplyAbilityEffectAdditive(effectOnTarget);
			
			// Null resources count as 0 here, so the resource change is 0.
			owner.ApplyPlayerEffect(Customization.CreateResourceChange(-(stats.resources ?? 0), 0), card, false);
			
			AfterAbilityActivation();
			
			return true;
		}
		
		public override System.Object Clone() {
			return new Ability_ResourcesToPower(this);
		}
	}
}
