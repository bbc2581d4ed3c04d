using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_DestroyIfDamaged : Ability
    {
        public Ability_DestroyIfDamaged(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }

        public Ability_DestroyIfDamaged(Ability_DestroyIfDamaged c) : base(c)
        {
        }

        /// <summary>
        /// Destroys every target that has taken damage and leaves undamaged ones alone. An empty
        /// list still fires the after-activation events.
        /// </summary>
        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            // If it's a spell, we need to move it off the hand and continue
            if (card is Spell)
            {
                // The spell is also alone in a node so this is a bit excessive, but it should work for now.
                // If we don't do this, it will remain in hand because of cancelling the play
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            foreach (Creature targetCreature in targetObjects)
            {
                // A single point of damage taken is enough to destroy the creature.
                if (targetCreature.DamageTaken > 0)
                {
                    targetCreature.Destroyed();
                }
            }

			// Fire any events that should be fired after an ability activation.
			AfterAbilityActivation();
			
            return (true);
        }

        public override Object Clone()
        {
            return (new Ability_DestroyIfDamaged(this));
        }
    }
}
