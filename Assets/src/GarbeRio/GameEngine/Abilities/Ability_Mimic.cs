/*
 * Turns the owning creature into the target's class while keeping its own strength, damage taken
 * and exhausted state. Once the base activation succeeds, abilities are cleared and copied from a
 * fresh card of that class. The copied stats are then overwritten with the owner's values before
 * they replace its persistent stats.
 */
using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_Mimic : Ability
    {
        public Ability_Mimic(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }

        public Ability_Mimic(Ability_Mimic c) : base(c)
        {
        }
        
        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            // Both zero and several targets throw, despite the message.
            if (targetObjects.Count != 1)
                throw new Exception("Ability given too many targets.");

            Creature targetCreature = targetObjects[0];

            if (targetCreature == null || !(targetCreature is Creature))
                throw new Exception("Ability target is of a wrong type.");

            Creature identityCard = card as Creature;

			bool result = base.ActivateCreatureAbility(targetObjects);

			if (result == false)
				return false;
			
            Node HostNode = identityCard.HostNode;
            // The host node is detached during clearing and copying and restored afterward.
            identityCard.HostNode = null;

			identityCard.ClearAllAbilitiesAndEffects();

            Creature otherCard = CardManager.GetCopyOfCard(targetCreature.CardClass) as Creature;

            otherCard.NewOwner(identityCard.Owner);
            identityCard.CopyAbilitiesFrom(otherCard);

            identityCard.HostNode = HostNode;

            CreatureStats cloneStats = otherCard.GetPersistentStats().MakeCopy() as CreatureStats;
            // A null strength counts as 0. Example: owner strength 3 and class base strength 5
            // give a result of 3.
            cloneStats.strength = (identityCard.GetPersistentStats() as CreatureStats).strength ?? 0;
            cloneStats.damageTaken = (identityCard.GetPersistentStats() as CreatureStats).damageTaken ?? 0;
            cloneStats.exhausted = identityCard.Exhausted;

            identityCard.ApplyAbilityEffectReplacing(cloneStats);
            identityCard.CardClass = otherCard.CardClass;
            // Runs after the class is set, so the check sees the new class.
            identityCard.CheckData();
			
			if (identityCard.reasonForClassChange == Card.ClassChangeReason.NONE)
				identityCard.reasonForClassChange = Card.ClassChangeReason.MIMIC;
			
			return (true);
        }

        public override Object Clone()
        {
            return (new Ability_Mimic(this));
        }
    }
}
