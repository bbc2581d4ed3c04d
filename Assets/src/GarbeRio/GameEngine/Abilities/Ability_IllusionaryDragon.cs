using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability_IllusionaryDragon : Ability
    {
        public Ability_IllusionaryDragon(Card owner) : base(owner)
        {
            cEffect = new CreatureEffect();
            cEffect.okIfInStronghold = true;
            cEffect.effect = new CreatureStats();
        }

        public Ability_IllusionaryDragon(Ability_IllusionaryDragon c) : base(c)
        {
        }
        
        /// <summary>
        /// Does not call the base version. It removes the single target, gives the card's owner 3
        /// resources, returns the target to its original owner's deck and has that player draw one
        /// card.
        /// </summary>
        public override bool ActivateCreatureAbility(List<Creature> targetObjects)
        {			
            // Anything other than exactly one target is rejected before any state changes.
            if ((targetObjects == null) || (targetObjects.Count != 1))
                return (false);

            // If it's a spell, we need to move it off the hand and continue 
            if (card is Spell)
            {
                // The spell is also alone in a node so this is a bit excessive, but it should work for now.
                // If we don't do this, it will remain in hand because of cancelling the play
                card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }
			
            // Save player segregated from the unit and adjust resources
            Creature creature = targetObjects[0];            
            // This is the original owner, so the card returns to whoever first owned it even if
            // control had changed.
            Player player = card.Game.PlayerWithID(creature.OriginalOwner);
			
            // The card's owner always gains 3 resources, with no domination, before the target is
            // removed.
            PlayerEffect effect = Customization.CreateResourceChange(3, 0);
            pEffect = effect;
			
            card.Game.PlayerWithID(card.Owner).ApplyPlayerEffect(effect, card);

            // Save the host node due to removal in the middle
            Node hostNode = creature.HostNode;
            // Remove the selected unit
            creature.Removed();

            //
            // NOTE: We can refactor this to keep track of cards and use it correctly, but for the current
            // status of the game, not use player deck because we don't want the client updating locally for now.
            //
            player.AddCardToDeck(new Deck.CardInfo(creature.CardClass, creature.CardID));
            // draw card
            card.Game.PlayController.DrawCards(player.PlayerID, 1);

            // Set location so that opponent could deploy creatures.
            if (creature.Owner == Player.PLAYER_ID.P1)
            {
                (hostNode.GetActiveStats() as NodeStats).deployableForP1 = true;
            }
            else if (creature.Owner == Player.PLAYER_ID.P2)
            {
                (hostNode.GetActiveStats() as NodeStats).deployableForP2 = true;
            }

			// Fire any events that should be fired after an ability activation.
			AfterAbilityActivation();
			
            // No BEFORE_PRIMARY_ABILITY_USED trigger fires on this path; only the after-activation
            // steps run.
            return (true);
        }

        public override Object Clone()
        {
            return (new Ability_IllusionaryDragon(this));
        }
    }
}
