/*
 * Turns the owning creature into a copy of a target creature. Once the base activation succeeds,
 * it strips the owner's abilities and effects, copies abilities from a fresh card of the target's
 * class, replaces the owner's persistent stats with that card's stats, and takes on the target's
 * class.
 */
using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_Clone : Ability
    {
        public Ability_Clone(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }

        public Ability_Clone(Ability_Clone c) : base(c)
        {
        }
        
        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
			if (targetObjects.Count != 1)
				throw new Exception("Ability given too many targets.");

            Creature targetCreature = targetObjects[0];

            if (targetCreature == null || !(targetCreature is Creature))
                throw new Exception("Ability target is of a wrong type.");

            Creature identityCard = card as Creature;

			// Any change to the identity card happens only after the base activation succeeds; on
			// false this method returns without touching it.
			bool result = base.ActivateCreatureAbility(targetObjects);
			
			if (result == false)
				return false;
			
            Node HostNode = identityCard.HostNode;
            // The host node is detached while abilities are cleared and copied, then put back
            // below.
            identityCard.HostNode = null;

			identityCard.ClearAllAbilitiesAndEffects();

            // Stats and abilities come from a new card of the target's class, not from the target
            // itself.
            Creature otherCard = CardManager.GetCopyOfCard(targetCreature.CardClass) as Creature;

            otherCard.NewOwner(identityCard.Owner);
            identityCard.CopyAbilitiesFrom(otherCard);

            identityCard.HostNode = HostNode;

            CreatureStats active = otherCard.GetPersistentStats().MakeCopy() as CreatureStats;
            // Keeps the owner's current exhausted state rather than the copy's.
            active.exhausted = identityCard.Exhausted;
            identityCard.ApplyAbilityEffectReplacing(active);

            identityCard.CardClass = targetCreature.CardClass;
			
			// An earlier recorded reason is kept; CLONE is set only when none exists.
			if (identityCard.reasonForClassChange == Card.ClassChangeReason.NONE)
				identityCard.reasonForClassChange = Card.ClassChangeReason.CLONE;

			return (true);
        }
		
        public override object Clone()
        {
            return (new Ability_Clone(this));
        }
    }
}
