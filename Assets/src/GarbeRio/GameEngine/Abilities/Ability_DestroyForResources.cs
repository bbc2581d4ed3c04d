/*
 * Destroys one target creature through the base activation. When that succeeds, it gives the
 * target's owner resources equal to the target's resource cost.
 */
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_DestroyForResources : Ability
    {
        public Ability_DestroyForResources(Card owner) : base(owner)
        {
            // The base activation uses this effect to destroy the target by replacement, and it is
            // allowed even when the target is in a stronghold.
            cEffect = new CreatureEffect();
            cEffect.destroysTarget = true;
            cEffect.okIfInStronghold = true;
            cEffect.type = CreatureEffect.TYPE.REPLACE;
            cEffect.effect = new CreatureStats();
        }

        public Ability_DestroyForResources(Ability_DestroyForResources c) : base(c)
        {
        }
        
        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            // Anything other than exactly one target returns false before any activation.
            if (targetObjects.Count != 1)
                return (false);

            Creature target = targetObjects[0];            

            bool activated = base.ActivateCreatureAbility(targetObjects);

            if (activated)
            {
                // Example: a target with resource cost 4 yields a change of 4 resources and 0
                // domination.
                PlayerEffect effect = Customization.CreateResourceChange(target.ResourceCost, 0);
                pEffect = effect;

                // The target's owner receives the effect, not the card's owner.
                card.Game.PlayerWithID(target.Owner).ApplyPlayerEffect(effect, card);
            }

            return (activated);
        }

        public override object Clone()
        {
            return (new Ability_DestroyForResources(this));
        }
    }
}
