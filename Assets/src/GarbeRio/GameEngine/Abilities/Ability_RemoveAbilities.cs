/*
 * Strips every ability from a single target creature while keeping it on its node. The base
 * activation then runs, and node conquest is re-applied for the creature's node.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_RemoveAbilities : Ability
	{
		public Ability_RemoveAbilities (Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}
		
		public Ability_RemoveAbilities (Ability_RemoveAbilities c) : base(c) {		
		}
		
		//**********************************************
		//  Removes all abilities from the target creature
		//  ABILITIES AND EFFECTS ARE NOT STORED
		//**********************************************
		
		public override bool ActivateCreatureAbility(List<Creature> targetObjects)
		{
			Creature targetCreature;
			// A target count other than one, or a null target, throws instead of returning false.
			if(targetObjects.Count != 1)
			{
				throw new System.Exception("Ability given too many targets.");
			}
			targetCreature = targetObjects[0];
			
			if(targetCreature == null || !(targetCreature is Creature)) 
			{
				throw new System.Exception("Ability target is of a wrong type.");
			}
			
			// The host node is saved, cleared for the removal and restored, so the creature ends
			// on the same node.
			Node hostNode = targetCreature.HostNode;
			targetCreature.HostNode = null;
			targetCreature.ClearAllAbilities();
			targetCreature.HostNode = hostNode;
			
			// The base result is ignored; the method reports success once the abilities are
			// cleared.
			base.ActivateCreatureAbility(targetObjects);
			
			Creature c = (targetCreature as Creature);
			// ConquerNode runs again for the creature's current node after its abilities have
			// changed.
			Customization.ConquerNode(c.HostNode, c);
			
			return true;
		}
		
		public override System.Object Clone() {
			return new Ability_RemoveAbilities(this);
		}
	}
}
