using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_DeployToConqueredNode : Ability
    {

        public Ability_DeployToConqueredNode(Card owner) : base(owner)
        {
        }

        public Ability_DeployToConqueredNode(Ability_DeployToConqueredNode c) : base(c)
        {
        }
        
        /// <summary>
        /// Revives the top creature of the owner's graveyard onto the single target node, then
        /// applies cEffect when one is set. Returns false for a null list or anything but exactly
        /// one target.
        /// </summary>
        public override bool ActivateNodeAbility(List<Node> targetObjects)
        {
            if ((targetObjects == null) || (targetObjects.Count != 1))
                return (false);

            Node hostNode = targetObjects[0];

            Player player = card.Game.PlayerWithID(card.Owner);
            // With an empty graveyard the method returns true before the spell leaves the hand and
            // without firing AfterAbilityActivation.
            Creature creature = player.GetTopCreatureFromGraveyard();

            // If there are no creatures in the graveyard, just return to avoid 
            // going any further
            if (creature == null)
                return (true);

            // If it's a spell, we need to move it off the hand and continue 
            if (card is Spell)
            {
                // The spell is also alone in a node so this is a bit excessive, but it should work for now.
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            // Remove the selected unit from the current graveyard of duplicates.
            player.RemoveCardFromGraveyard(creature);

            // Reset target card
            creature = creature.ResetCardToOriginalState() as Creature;

            // Reset values and notify any events.
            creature.Revived();

            // Deploy the creature to the revived node.
            card.Game.PlayController.DeployCreature(creature, hostNode, card.Owner, Customization.DEPLOYABLE_REASON.NONE);

			// if there is a buff, apply it to the new creature
			if (cEffect != null)
			{
				// The effect is applied after deployment; a cEffect whose type is neither ADDITIVE
				// nor REPLACE is ignored.
				if (cEffect.type == CreatureEffect.TYPE.ADDITIVE)
	                creature.ApplyAbilityEffectAdditive(cEffect.effect);
	            else if (cEffect.type == CreatureEffect.TYPE.REPLACE)
	                creature.ApplyAbilityEffectReplacing(cEffect.effect);
			}
			
			// Fire any events that should be fired after an ability activation.
			AfterAbilityActivation();

            return (true);
        }

        public override Object Clone()
        {
            return (new Ability_DeployToConqueredNode(this));
        }
    }
}
