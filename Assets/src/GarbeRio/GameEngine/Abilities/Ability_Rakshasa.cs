/*
 * Turns the owning creature into a copy of one target creature's card class and abilities. Its own
 * strength, damage taken and exhaustion are kept. The base activation runs first, and only if it
 * succeeds is the creature rebuilt from a fresh copy of the target's class.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	public class Ability_Rakshasa : Ability
	{
		public Ability_Rakshasa (Card owner) : base(owner)
		{
			cEffect = new CreatureEffect();
			cEffect.okIfInStronghold = true;
			cEffect.effect = new CreatureStats();
		}
		
		public Ability_Rakshasa (Ability_Rakshasa c) : base(c) {		
		}
		
		
		//**********************************************
		//  This creature becomes a copy of the target creature with regards
		//  to card class and abilities, keeping its own strength, damage and exhaustion.
		//  ABILITIES AND EFFECTS ARE NOT STORED
		//**********************************************
		
		public override bool ActivateCreatureAbility(List<Creature> targetObjects)
		{
			// A null list or any count other than one returns false before anything changes.
			if(targetObjects == null || targetObjects.Count != 1)
			{
				return false;
			}
			
			Creature thisCreature, creatureToCopy;
			thisCreature = card as Creature;
			creatureToCopy = targetObjects[0];
			
			// If the base activation fails, this creature is left untouched.
			bool r = base.ActivateCreatureAbility(targetObjects);
			
			if(!r)
			{
				return false;
			}
			
			// The creature is detached from its node while its abilities are cleared and replaced,
			// then put back on the same node.
			Node hostNode = thisCreature.HostNode;
			thisCreature.HostNode = null;
			thisCreature.ClearAllAbilitiesAndEffects();
			
			// The copy comes from the target's card class through CardManager, not from the target
			// instance. It is given this creature's owner before its abilities are copied across.
			Creature creatureMimicked = CardManager.GetCopyOfCard(creatureToCopy.CardClass) as Creature;
			creatureMimicked.NewOwner(thisCreature.Owner);
			thisCreature.CopyAbilitiesFrom(creatureMimicked);
			thisCreature.HostNode = hostNode;
			// Stats start from the copy's persistent stats, then strength, damage and exhaustion
			// are overwritten with this creature's values, with null strength or damage becoming
			// 0. Example: a creature with 3 strength and 1 damage copying a 6-strength one keeps 3
			// strength and 1 damage.
			CreatureStats st = (creatureMimicked.GetPersistentStats().MakeCopy() as CreatureStats);
			st.strength = (thisCreature.GetPersistentStats() as CreatureStats).strength ?? 0;
			st.damageTaken = (thisCreature.GetPersistentStats() as CreatureStats).damageTaken ?? 0;
			st.exhausted = thisCreature.Exhausted;
			thisCreature.ApplyAbilityEffectReplacing(st);
			thisCreature.CardClass = creatureMimicked.CardClass;
			thisCreature.CheckData();
			
			// An earlier recorded reason for a class change is kept; MIMIC is set only when none
			// was recorded.
			if(thisCreature.reasonForClassChange == Card.ClassChangeReason.NONE)
			{
				thisCreature.reasonForClassChange = Card.ClassChangeReason.MIMIC;
			}
			
			return true;
		}
		
		public override System.Object Clone() {
			return new Ability_Rakshasa(this);
		}
	}
}
