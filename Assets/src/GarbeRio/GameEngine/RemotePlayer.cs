/*
 * Stands in for a player whose cards aren't held locally. The base constructor returns before
 * building a deck or hero, so this class reports its hand and deck sizes from its own handCount
 * and deckCount. Each override adjusts the counters, clamped at 0, and then calls the base method,
 * whose empty local lists mostly just raise count events. Drawing still stops at 8 hand cards.
 */
namespace GarbeRio.GameEngine
{
    public class RemotePlayer : Player
    {
        /// <summary>
        /// Starts at 0. Only deckCount is set by the constructor.
        /// </summary>
        private int handCount;
        private int deckCount;

        public RemotePlayer(PLAYER_ID id, Game aGame, PlayController aPlayController, int deckSize)
            : base(id, aGame, aPlayController)
        {
            deckCount = deckSize;
        }

        /// <summary>
        /// No card is added. Only the counter grows and a count change is announced.
        /// </summary>
        public override void AddCardToDeck(Deck.CardInfo cardInfo)
        {
            deckCount++;

            this.NotifyCardCountChanged();
        }

        public override void AddToGraveyard(Card card)
        {
            base.AddToGraveyard(card);
        }

        public override void MoveCardFromGraveyardToHand()
        {
            // handCount rises whenever it is below 8, whether or not the base call finds a
            // graveyard card to move.
            if (handCount < 8)
            {
                base.MoveCardFromGraveyardToHand();
                handCount++;

                this.NotifyCardCountChanged();
            }
        }

        public override void MoveCardFromDeckToHand()
        {
            if (handCount < 8 && deckCount > 0)
            {
                // The counters change before the base call. The base moves a card only if the
                // local deck has one, but still raises CardCountChanged.
                handCount++;
                deckCount--;
                base.MoveCardFromDeckToHand();
            }
        }

        public override void RemoveCardFromHand(Card card)
        {
            // Decremented on every call, even when the card is not in the local hand.
            handCount--;
            base.RemoveCardFromHand(card);
        }

        public override void MoveCardFromHandToGraveyard(Card card)
        {
            // Calls the base methods directly, skipping this class's RemoveCardFromHand override,
            // so handCount does not change here.
            base.RemoveCardFromHand(card);
            base.AddToGraveyard(card);
        }

        public override void DiscardFromHand(int howMany)
        {
            // Clamped at 0. For example, a handCount of 2 with 3 discards gives 0.
            handCount = handCount - howMany;
            if (handCount < 0)
            {
                handCount = 0;
            }

            base.DiscardFromHand(howMany);
        }

        public override void DiscardFromDeck(int howMany)
        {
            deckCount = deckCount - howMany;
            if (deckCount < 0)
            {
                deckCount = 0;
            }

            base.DiscardFromDeck(howMany);
        }

        public override void MoveCardFromDeckToGraveyard()
        {
            // deckCount never drops below 0.
            if (deckCount > 0)
            {
                deckCount--;
            }

            base.MoveCardFromDeckToGraveyard();
        }

        public override void MoveCardFromGraveyardToDeckShuffle()
        {
            // Incremented on every call, even when the graveyard is empty.
            deckCount++;
            base.MoveCardFromGraveyardToDeckShuffle();
        }

        public override void RemoveCardFromGraveyard(Card card)
        {
            base.RemoveCardFromGraveyard(card);
        }

        public override int DeckSize
        {
            get
            {
                return deckCount;
            }
        }

        public override int HandSize
        {
            get
            {
                return handCount;
            }
        }
    }
}
