using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_AnimatedPortal : Ability
    {
        public Ability_AnimatedPortal(Card owner) : base(owner)
        {
        }

        public Ability_AnimatedPortal(Ability_AnimatedPortal c) : base(c)
        {
        }

        /// <summary>
        /// Revives the single chosen graveyard creature onto the node this portal occupied,
        /// removing the portal first. Returns false for a null list or anything but exactly one
        /// target.
        /// </summary>
        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            if ((targetObjects == null) || (targetObjects.Count != 1))
                return (false);

            // If it's a spell, we need to move it off the hand and continue
            if (card is Spell)
            {
                // The spell is also alone in a node so this is a bit excessive, but it should work for now.
                // If we don't do this, it will remain in hand because of cancelling the play
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            // Save player segregated from the unit 
            Player player = card.Game.PlayerWithID(card.Owner);
            // Save the host node due to removal in the middle
            Node hostNode = (card as Creature).HostNode;            
            // Remove the Portal
            (card as Creature).Removed();

			// Get the target.
			Creature targetCreature = targetObjects[0];
			
            // Remove the selected unit from the current graveyard of duplicates.
            player.RemoveCardFromGraveyard(targetCreature);

            // Reset target card
            targetCreature = targetCreature.ResetCardToOriginalState() as Creature;

            // Reset values and notify any events.
            targetCreature.Revived();

            // hostNode was captured before Removed(), so the revived creature lands where the
            // portal stood.
            card.Game.PlayController.DeployCreature(targetCreature, hostNode, card.Owner, Customization.DEPLOYABLE_REASON.NONE);

            // Plus one strength since it's an extra power for portal-reviving
            CreatureStats active = targetCreature.GetPersistentStats() as CreatureStats;
            // The +1 goes into persistent stats, and GotStrength(1) below is passed the same
            // amount, so change both together.
            active.strength += 1;
            
			targetCreature.GotStrength(1);

			// Fire any events that should be fired after an ability activation.
			AfterAbilityActivation();

            return (true);
        }

        public override Object Clone()
        {
            return (new Ability_AnimatedPortal(this));
        }
    }
}
