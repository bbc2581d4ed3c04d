using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_ChangeAbilityResourceCost : Ability
    {
        public Ability_ChangeAbilityResourceCost(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }

        public Ability_ChangeAbilityResourceCost(Ability_ChangeAbilityResourceCost c) : base(c)
        {
        }

        /// <summary>
        /// Raises the first target's ability cost by 2 per activation, so repeats stack; two
        /// activations add 4.
        /// </summary>
        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            // If it's a spell, we need to move it off the hand and continue 
            if (card is Spell)
            {
                // The spell is also alone in a node so this is a bit excessive, but it should work for now.
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            Creature targetCreature = targetObjects[0];
            // A creature without an ability still counts as a success, but AfterAbilityActivation
            // is not fired.
            if (targetCreature.Ability == null)
                return (true); // No targets available

            targetCreature.Ability.increaseResourceCost += 2;

			// Fire any events that should be fired after an ability activation.
			AfterAbilityActivation();
			
            return (true);
        }

        public override object Clone()
        {
            return (new Ability_ChangeAbilityResourceCost(this));
        }
    }
}
