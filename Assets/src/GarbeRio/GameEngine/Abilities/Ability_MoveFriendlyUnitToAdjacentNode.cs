using System.Collections.Generic;
using UnityEngine;

namespace GarbeRio.GameEngine
{
    public class Ability_MoveFriendlyUnitToAdjacentNode : Ability
    {
        public Ability_MoveFriendlyUnitToAdjacentNode(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();

            nEffect = new NodeEffect();
            nEffect.onlyEmptyNodes = true;
        }

        public Ability_MoveFriendlyUnitToAdjacentNode(Ability_MoveFriendlyUnitToAdjacentNode c) : base(c)
        {
        }

        /// <summary>
        /// Runs in two phases. With no sacrifice chosen yet, it asks for a friendly creature and
        /// returns false. Once one is chosen, targeting switches to adjacent nodes and the base
        /// activation proceeds.
        /// </summary>
        public override bool Activate()
        {
            // If there is no sacrifice yet, call the sacrifice required event.
            if (chosenSacrifice == null)
            {
                // targetType is set before the event fires, so handlers see FRIENDLY_CREATURE.
                targetType = Ability.TARGET.FRIENDLY_CREATURE;

                FireSacrificeRequiredEvent();
                // Do not call the event that will cause targeting
                // The targeting pre-empt this method so it's ok.
                return (false);
            }
            else
            {
                targetType = Ability.TARGET.ANY_ADJACENT_NODE;
            }

            return(base.Activate());
        }

        public override bool ActivateNodeAbility(List<Node> targetObjects)
        {
            if ((targetObjects == null) || (targetObjects.Count != 1))
                return (false);

            // A spell leaves the hand only when it was not fired by a trigger.
            if (card is Spell)
            {
                // The spell is also alone in a node so this is a bit excessive, but it should work for now.
                if (trigger == null)
                    card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            // Aquire node and creature
            Node hostNode = targetObjects[0];
            // The creature is kept in a local because chosenSacrifice is cleared before
            // CreatureMovedToNode is called. A non-Creature sacrifice gives null here and throws
            // below.
            Creature target = chosenSacrifice as Creature;

            // Copy it to the new hosting node
            target.HostNode = hostNode;

            // Clear remaining variables
            chosenSacrifice = null;

            // Let subscribers know about modified data.
            Customization.CreatureMovedToNode(card.Game, target, hostNode);

			// Fire any events that should be fired after an ability activation.
			AfterAbilityActivation();
			
            return (true);
        }

        public override object Clone()
        {
            return (new Ability_MoveFriendlyUnitToAdjacentNode(this));
        }
    }
}
