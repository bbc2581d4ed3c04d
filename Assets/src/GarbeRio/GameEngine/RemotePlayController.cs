using System;
using System.Collections.Generic;
using Messages;
using Messages.Server.Async.Client;
using GarbeRio.GameEngine;
using UnityEngine;
using GarbeRio.Extraordinaries.Server;

namespace GarbeRio.GameEngine
{
	/*
	 * This class is used by the client and hooks up to a Game Manager in order to 
	 * notify it that the local player has performed an action, which will require 
	 * server notification and synchronization.
	 *
	 ***/
	public class RemotePlayController : PlayController
	{
		/***
		 * While discardPileUpdateInProgress is true, the player may not perform any more actions
		 * on the client side. This is to make sure client and server are synchronized at any given point.
		 *
		 * Setting it to false should be acknowledge a points where client and server are known to be in sync.
		 *
		 **/
		private bool discardPileUpdateInProgress = false;

		/***;
		 * Same as discardPileUpdateInProgress, but related to updating cards.
		 *
		 * Setting it to false should be acknowledge a points where client and server are known to be in sync.
		 *
		 **/
		private bool cardUpdateInProgress = false;

		/***
		 * Controller manages its own events.
		 **/
		public event Action<Player.PLAYER_ID> UpdatingDiscardPile = delegate {};
		/// <summary>
		/// Every event starts with an empty handler, so the Notify methods can invoke it without a
		/// null check.
		/// </summary>
		public event Action<Player.PLAYER_ID> UpdatingCards = delegate {};
		public event Action<Player.PLAYER_ID> DiscardPileUpdated = delegate {};
		public event Action<Player.PLAYER_ID> CardsUpdated = delegate {};

		public RemotePlayController(Game game) : base(game)
		{

		}

		/***
		 * Overridables
		 *
		 ***/
		public override bool DeployCreature(Player.PLAYER_ID playerID, Creature critter, Node toNode)
		{
			// Block if discard pile is being updated.
			if (cardUpdateInProgress || discardPileUpdateInProgress)
				return false;

			// The server hears about a deploy only after it succeeds locally; a refusal reaches
			// ServerRejectedOperation, which throws.
			bool deployed = base.DeployCreature(playerID, critter, toNode);

			if (deployed)
			{
				KeyValuePair<int, int> nodeXY = toNode.Grid.GetIndexFromReference(toNode);

				// The node is sent as its grid index pair, Key first, then Value.
				MessageCreator._DeployCreature(ServerRejectedOperation, critter.CardID, critter.CardClass, nodeXY.Key, nodeXY.Value);
			}
			
			return (deployed);
		}

		/* Called by the ai code.  Base method does all that we need. */
		public override bool DeployCreature(Creature critter, Node toNode, Player.PLAYER_ID playerID,Customization.DEPLOYABLE_REASON reason)
		{
			// This path has no blocking check and sends no server message.
			return base.DeployCreature (critter, toNode, playerID,reason);
		}

        public override bool MoveCreature(Player.PLAYER_ID playerID, Creature critter, Node toNode)
        {
            // Block if discard pile is being updated.
            if (cardUpdateInProgress || discardPileUpdateInProgress)
                return false;

            bool moved = base.MoveCreature(playerID, critter, toNode);

			if (moved == false)
			{
				return false;
			}
            		
            // If this is a currently resolving trigger ability, then any movement will
            // force a block on gameplay actions. This is because when we had creature movement, then a
            // discarding from deck, then some client creature movement happening, it caused an infinite 
            // loop and the server didn't accept the moves from the client (!)
            if (critter.Owner == game.LocalPlayerID)
            {
                // Only the local player's moves block play, and only when the creature's triggered
                // ability discards from the deck. The block holds until
                // ReceivedDiscardPileCardsFromServer clears it.
                if (critter.TriggeredAbility != null && critter.TriggeredAbility.pEffect != null) 
                {
                    if (critter.TriggeredAbility.pEffect.discardFromDeck > 0)
                        discardPileUpdateInProgress = true;
                }
            }

            KeyValuePair<int, int> nodeXY = toNode.Grid.GetIndexFromReference(toNode);

            // The move is still reported even if the block was just set; the flag stops only later
            // actions.
            MessageCreator._MoveCreature(ServerRejectedOperation, critter.CardID, nodeXY.Key, nodeXY.Value);

            return (moved);
        }

        public override bool EndTurn(Player.PLAYER_ID playerID)
		{
			// The end-turn message is sent only when the base accepts it.
			bool endTurn = base.EndTurn(playerID);

			if (endTurn)
				MessageCreator._EndTurn(ServerRejectedOperation);

			return (endTurn);
		}
		
		public override void Forfeit(Player.PLAYER_ID player)
		{
			// Unlike the other actions, the forfeit message is sent without checking a result.
			base.Forfeit(player);

			MessageCreator._Forfeit(ServerRejectedOperation);
		}

        /***
         * Overriden methods for card effects.
         *
         ***/
        public override bool ActivateAbility(Player.PLAYER_ID player, Card card)
        {
            // Block if card updates are being done.
            if (cardUpdateInProgress || discardPileUpdateInProgress)
                return false;

            // The sacrifice ID is read before activation because abilities clear chosenSacrifice,
            // as Ability_MoveExhausted does. A value of 0 means no sacrifice was chosen.
            int sacrificedCardID = 0;
            if (card.Ability.chosenSacrifice != null)
            {
                sacrificedCardID = card.Ability.chosenSacrifice.CardID;
            }

            bool activated = base.ActivateAbility(player, card);

            if (activated)
				MessageCreator._ActivateAbility(ServerRejectedOperation, card.CardID, card.CardClass, sacrificedCardID);
			
            return (activated);
        }

        public override bool ActivateAbilityWithTargetNode(Player.PLAYER_ID playerID, Card card, Node target)
        {
            // Block if card updates are being done.
            if (cardUpdateInProgress || discardPileUpdateInProgress)
                return false;

            // The sacrifice ID is read before activation for the same reason as in
            // ActivateAbility; 0 means none.
            int sacrificedCardID = 0;
            if (card.Ability.chosenSacrifice != null) {
                sacrificedCardID = card.Ability.chosenSacrifice.CardID;
            }

            bool activated = base.ActivateAbilityWithTargetNode(playerID, card, target);
            
			if (activated)
			{	
				KeyValuePair<int, int> nodeXY = target.Grid.GetIndexFromReference(target);
	            MessageCreator._ActivateAbilityTargetNode(ServerRejectedOperation, card.CardID, card.CardClass, 
	            											nodeXY.Key, nodeXY.Value, sacrificedCardID);
			}
            
            return (activated);
        }

        public override bool ActivateAbilityWithTargetCreature(Player.PLAYER_ID playerID, Card card, Creature target)
        {
            // Block if card updates are being done.
            if (cardUpdateInProgress || discardPileUpdateInProgress)
                return false;

            // The sacrifice ID is read before activation for the same reason as in
            // ActivateAbility; 0 means none.
            int sacrificedCardID = 0;
            if (card.Ability.chosenSacrifice != null)
            {
                sacrificedCardID = card.Ability.chosenSacrifice.CardID;
            }

            bool activated = base.ActivateAbilityWithTargetCreature(playerID, card, target);

			if (activated)
            	MessageCreator._ActivateAbilityTargetCreature(ServerRejectedOperation, card.CardID, card.CardClass, target.CardID, sacrificedCardID);

            return (activated);
        }

        /// <summary>
        /// With an empty deck nothing is drawn, but true is returned. The opponent draws locally.
        /// For the local player howMany is not used: the hand is refetched from the server, unless
        /// abilityRelated is set, in which case nothing happens here.
        /// </summary>
        public override bool DrawCards(Player.PLAYER_ID playerID, int howMany, bool abilityRelated = false)
        {
			// We need to keep track of how many cards we have in the deck in the client, 
			// because this will directly impact the change of the client-side card update call failing because
			// we call it with less cards than the player has but the deck should be empty.
			Player player = game.PlayerWithID(playerID);
			int deckSize = player.DeckSize;
			if (deckSize < 1)
				return true;

			// Player context.
			if (playerID != game.LocalPlayerID)
            {
                // abilityRelated is not passed on, so the base always runs with its default.
                base.DrawCards(playerID, howMany);
                return true;
            }

			// Server context.
			if (abilityRelated == false)
				UpdateCards();

            return true;
        }

        public override bool DiscardCards(Player.PLAYER_ID playerID, int howMany)
        {
            // Block if discard pile is being updated.
            if (cardUpdateInProgress || discardPileUpdateInProgress)
                return false;

            // Both flags stay set until the server callbacks clear them, and every guarded action
            // returns false meanwhile. Only the opponent's discard is applied locally.
            if (playerID == game.LocalPlayerID)
                cardUpdateInProgress = true;

            discardPileUpdateInProgress = true;

            if (playerID != game.LocalPlayerID)
            {
                base.DiscardCards(playerID, howMany);
            }
            return true;
        }

        public override bool DiscardFromDeck(Player.PLAYER_ID playerID, int howMany)
        {
			Player player = game.PlayerWithID(playerID);
			
			// We need to keep track of how many cards we have in the deck in the client, 
			// because this will directly impact the change of the client-side card update call failing because
			// we call it with less cards than the player has but the deck should be empty.
			if (player.DeckSize < 1)
				return true;
			
            // There is no blocking check and no server message here; the discard is applied
            // locally for either player.
            base.DiscardFromDeck(playerID, howMany);
            return true;
        }

        public override bool RemoveCardsFromGraveyard(Player.PLAYER_ID playerID, int howMany)
        {
            // Block if discard pile is being updated.
            if (cardUpdateInProgress || discardPileUpdateInProgress)
                return false;

			Player player = game.PlayerWithID(playerID);
						
			// We need to keep track of how many cards we have in the deck in the client, 
			// because this will directly impact the client-side discard pile update call failing because
			// we call it with less cards than the player has but the deck should be empty.
			if (player.GraveyardSize < 1)
				return true;
			
            // The flags are raised only after the local removal, so the removal itself is not
            // blocked.
            base.RemoveCardsFromGraveyard(playerID, howMany);

            cardUpdateInProgress = true;
            discardPileUpdateInProgress = true;

            return true;
        }

		/***
		 * Touch nodes that are needed to sync with the server.
		 **/
		public void UpdateCards()
        {
			// Set before the request and cleared only when ReceivedCardsFromServer succeeds.
			cardUpdateInProgress = true;
			
			NotifyUpdatingCards(game.LocalPlayerID);
			
            MessageCreator._CurrentHand(ReceivedCardsFromServer);
        }

        /// <summary>
        /// Reconciles the local hand with the server's by card ID. E.g. hand {1,2,3} and server
        /// {2,3,4}: card 1 leaves the hand, card 4 is added to the deck, then one card is drawn.
        /// </summary>
        public void ReceivedCardsFromServer(string error, CardData[] receivedCardData)
        {
            if (error == null)
            {
				Player player = game.LocalPlayer;

                // A copy is walked so that matched cards can be removed. Whatever remains at the
                // end is a hand card the server does not have.
                List<Card> handCards = new List<Card>(player.HandCards.cards);
                List<Deck.CardInfo> discoveredCards = new List<Deck.CardInfo>();

                foreach (CardData data in receivedCardData)
                {
					bool foundClientMatch = false;

					foreach (Card clientCard in handCards)
					{
						if (data.id == clientCard.CardID)
						{
							foundClientMatch = true;
							// Removing from the list being iterated is only valid because the loop
							// breaks straight away.
							handCards.Remove(clientCard);
							break;
						}
					}

					// Loop through other handcars until we find a match (by id)
					// found-> remove from clientcards, move to next data element
					// not found-> createcard for server, add to discoveredCards
					if (foundClientMatch == false)
					{
	                    Deck.CardInfo info = new Deck.CardInfo();

	                    info.CardID = data.id;
	                    info.CardClass = data.cardClass;

	                    discoveredCards.Add(info);
					}
                }

                // Remove all discarded cards from the player's hand.
                foreach (Card card in handCards)
                {
                    player.RemoveCardFromHand(card);
                }

                // Add to the deck and redraw.
                player.AddCardsToDeck(discoveredCards);
                // The base draw skips this class's deck check and UpdateCards, so no new server
                // request is made. It draws as many cards as were discovered.
                base.DrawCards(player.PlayerID, discoveredCards.Count);

				NotifyCardsUpdated(game.LocalPlayerID);

				cardUpdateInProgress = false;
            }
            else
            {
                throw new Exception("Error receiving cards from server.");
            }
        }

        public void ReceivedDiscardPileCardsFromServer(string error, CardData[] p1cards, CardData[] p2cards)
        {

            if (error == null)
            {
                UpdateDiscardPile(Player.PLAYER_ID.P1, p1cards);
                UpdateDiscardPile(Player.PLAYER_ID.P2, p2cards);

                // The block is lifted only after both players' piles are reconciled.
                discardPileUpdateInProgress = false;
            }
            else
            {
                throw new Exception("Error updating discard pile from server.");
            }
        }

        /// <summary>
        /// Makes the graveyard match serverCards in four steps: drop IDs the server lacks, add IDs
        /// the client lacks, remove repeated IDs, then reorder to the server's order.
        /// </summary>
        private void UpdateDiscardPile(Player.PLAYER_ID playerID, CardData [] serverCards)
        {
            Player player = game.PlayerWithID(playerID);
            // Steps three and four change the pile only through this list.
            List<Card> clientCards = player.Graveyard.cards;
            List<Card> cardsToRemove = new List<Card>();
			List<Deck.CardInfo> discoveredCards = new List<Deck.CardInfo>();

            // First, remove from the client's discard pile the cards that the server
            // doesn't have.  (Server is authoritative.)
            foreach (Card clientCard in clientCards)
            {
                bool foundAsServerID = false;
                foreach (CardData serverCard in serverCards)
                {
                    if (serverCard.id == clientCard.CardID)
                    {
                        foundAsServerID = true;
                        break;
                    }
                }
                if (!foundAsServerID)
                {
                    cardsToRemove.Add(clientCard);
                }
            }       

            // Removal happens in a separate loop because changing clientCards while iterating it
            // would throw.
            foreach (Card clientCard in cardsToRemove)
            {
                player.RemoveCardFromGraveyard(clientCard);
            }

            // Second, add to the client's discard pile the cards that the server has but
            // we don't, in reverse order of how you got them. (When someone discards
            // multiple cards at once they are ordered in some way.)
            foreach (CardData serverCard in serverCards)
            {
                bool foundAsClientID = false;
                foreach (Card clientCard in clientCards)
                {
                    if (clientCard.CardID == serverCard.id)
                    {
                        foundAsClientID = true;
                        break;
                    }
                }

                if (!foundAsClientID)
                {
                    Deck.CardInfo info = new Deck.CardInfo();

                    info.CardID = serverCard.id;
                    info.CardClass = serverCard.cardClass;

                    // Insert(0) reverses the order. E.g. server [a, b], both missing locally, are
                    // added as [b, a].
                    discoveredCards.Insert(0, info);
                }
            }

            player.AddCardsToGraveyard(discoveredCards);

			// Third, duplicate cards in the graveyard must be removed.
            List<Card> duplicatesFound = new List<Card>();
			bool onlyFirstCardFound = false;
			// Each pass removes one duplicate and restarts the scan, and the loop ends when a full
			// scan finds none. E.g. IDs [5, 7, 5] become [7, 5], so the earlier card with a
			// repeated ID is the one dropped.
			while (onlyFirstCardFound == false)
			{
                bool foundDuplicates = false;

				foreach (Card clientCard1 in clientCards)
				{
					bool foundAsClientID = false;
					foreach (Card clientCard2 in clientCards)
					{
						if (clientCard2.CardID == clientCard1.CardID)
						{
							if (foundAsClientID == false)
							{
								foundAsClientID = true;
							}
							else
							{
								foundDuplicates = true;
								duplicatesFound.Insert(0, clientCard1);
								break;
							}
						}
					}

					if (foundDuplicates)
						break;
				}

				if (foundDuplicates)
				{
					// Removing straight from a List raises no events, so the removal and count
					// change are announced here.
					player.NotifyCardRemovedFromGraveyard(playerID, duplicatesFound[0]);
					player.NotifyCardCountChanged();

					clientCards.RemoveAt(clientCards.IndexOf(duplicatesFound[0]));
					duplicatesFound.Clear();
				}
				else
				{
					onlyFirstCardFound = true;
				}
			}

            // Fourth, make sure they are in the z-order the server has them.
			int index = 0;
            // Moves each card to its server position. E.g. server [a, b, c] and client [c, a, b]
            // gives [a, c, b] after a, then [a, b, c] after b. The index advances for every server
            // entry, even one with no local match.
            foreach (CardData serverCard in serverCards)
            {
                foreach (Card clientCard in clientCards)
                {
                    if (serverCard.id == clientCard.CardID)
                    {
                        if (index != clientCards.IndexOf(clientCard))
                        {
                            clientCards.RemoveAt(clientCards.IndexOf(clientCard));
                            clientCards.Insert(index, clientCard);
                            // The break is required because the list was just modified inside its
                            // own foreach.
                            break;
                        }
                    }
                }
				++index;
            }

            player.NotifyDiscardPileUpdated(playerID);
            NotifyDiscardPileUpdated(playerID);
        }

        /// <summary>
        /// A linear search by ID; an empty pile gives false.
        /// </summary>
        private bool FindCard(int cardId, List<Card> cardPile)
        {
            bool found = false;
            foreach (Card card in cardPile)
            {
                if (cardId == card.CardID)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// The callback for every server request. Null means accepted; any message means client and
        /// server disagree, and it throws.
        /// </summary>
        public void ServerRejectedOperation(string message)
		{
			if (message != null)
				throw new InvalidOperationException("Client and server desynchronized: " + message);
		}
		/***
         * Notify functions
         ***/
        public void NotifyUpdatingDiscardPile(Player.PLAYER_ID playerID)
        {
            // All four Notify methods stay silent unless AIExtensions.OkToFireEvents() returns
            // true.
            if (AIExtensions.OkToFireEvents())
            {
                UpdatingDiscardPile(playerID);
            }
        }

        public void NotifyUpdatingCards(Player.PLAYER_ID playerID)
        {
            if (AIExtensions.OkToFireEvents())
            {
                UpdatingCards(playerID);
            }
        }

        public void NotifyDiscardPileUpdated(Player.PLAYER_ID playerID)
        {
            if (AIExtensions.OkToFireEvents())
            {
                DiscardPileUpdated(playerID);
            }
        }

        public void NotifyCardsUpdated(Player.PLAYER_ID playerID)
        {
            if (AIExtensions.OkToFireEvents())
            {
                CardsUpdated(playerID);
            }
        }
	}
}
