using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_MoveExhausted : Ability
    {
        public Ability_MoveExhausted(Card owner) : base(owner)
        {
            requiresSacrifice = true;
			babaYagaHack = true; // flag to have sacrifice cancel not refund, but also not currently used.
			
			targetType = TARGET.SINGLE_SACRIFICE_ADJACENT_NODE;
        }

        public Ability_MoveExhausted(Ability_MoveExhausted c) : base(c)
        {
        }
        
        /// <summary>
        /// Moves the chosen sacrifice onto the single target node; the creature is relocated, not
        /// removed. Returns false for a null list or anything but exactly one target.
        /// </summary>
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
            // chosenSacrifice must be a Creature; otherwise the cast yields null and the HostNode
            // assignment below throws.
            Creature targetCreature = chosenSacrifice as Creature;

            // Copy it to the new hosting node
            targetCreature.HostNode = hostNode;

            // Let subscribers know about modified data.
            Customization.CreatureMovedToNode(card.Game, targetCreature, targetCreature.HostNode);

            // Clear remaining variables
            chosenSacrifice = null;

			// Fire any events that should be fired after an ability activation.
			AfterAbilityActivation();
			
            return (true);
        }

        public override object Clone()
        {
            return (new Ability_MoveExhausted(this));
        }
    }
}
