/*
 * Manages one player's cards in three Deck piles (draw deck, hand and graveyard), along with the
 * hero card, the PlayerStats data and a cached stronghold node. The Move, Discard and Remove
 * methods shift cards between piles. They call the card hooks AddedToGraveyard, Revived and
 * ResetCardToOriginalState, and raise events only when AIExtensions.OkToFireEvents allows. Drawing
 * into the hand stops at 8 cards. One constructor builds a fresh, randomly chosen deck. The other
 * clones piles, hero and stats into another Game for AI use. ApplyPlayerEffect changes stats,
 * sends card movements to PlayController, then checks for victory. Most mutators are virtual so
 * RemotePlayer can keep counters.
 */
using System;
using System.Collections.Generic;



namespace GarbeRio.GameEngine
{

    public class Player
    {
        public enum PLAYER_ID
        {
            /// <summary>
            /// The numeric values matter: Stronghold compares them as ints with node owners, and
            /// SetHeroCardWithClass uses them as the hero's card ID.
            /// </summary>
            P1 = 1,
            P2 = 2
        };

        public bool AI_COPY = false;

        public event Action<Player.PLAYER_ID, Card> CardRemovedFromHandEvent = delegate { };
        public event Action<Player.PLAYER_ID, Card> DrewCardFromDeckEvent = delegate { };
        public event Action<Player.PLAYER_ID, Card> CardAddedToGraveyardEvent = delegate { };
        public event Action<Player.PLAYER_ID, Card> CardRemovedFromGraveyardEvent = delegate { };
        public event Action CardCountChanged = delegate { };
        public event Action<Player.PLAYER_ID> DiscardPileUpdated = delegate { };

        /// <summary>
        /// Index 0 is the top of the deck. Draws and mills take cards[0], and AddCardToDeck inserts
        /// at 0.
        /// </summary>
        protected Deck deck = new Deck();
        private Deck handCards = new Deck();
        private Deck graveyard = new Deck();
        protected Hero heroCard;

        protected Game game;

        protected PlayController playController;
        
        protected PLAYER_ID playerID;
        protected PlayerStats data;

        /// <summary>
        /// Filled on first use by the Stronghold getter.
        /// </summary>
        private Stronghold stronghold = null;

        protected Player() { }

        // the normal one
        public Player(PLAYER_ID id, Game aGame, PlayController aPlayController)
        {
            playerID = id;
            // The local variable shadows the field, and the next line stores it.
            PlayerStats data = new PlayerStats(0, 0, this);
            this.data = data;
            game = aGame;
            playController = aPlayController;

            // A RemotePlayer stops here with an empty deck and no hero. The test matches the exact
            // type, so classes derived from RemotePlayer would still build a deck.
            if (this.GetType() == typeof(RemotePlayer))
                return;

            List<Deck.CardInfo> listOfCardInfos = new List<Deck.CardInfo>();

            // Next(1, 5) gives 1 to 4, choosing one of four decks. It consumes a value from the
            // game's randomizer, so creating players shifts later random results.
            var rand = game.Randomizer.Next(1, 5);
            int heroClass;

            listOfCardInfos = CardManager.GetDeck(rand, out heroClass);

            // The hero class comes from the deck lookup, so the hero is set before the deck is
            // built.
            this.SetHeroCardWithClass(heroClass);

            InitDeck(listOfCardInfos);
        }

        // the AI one
        public Player(Player player, Game game, PlayController playController, bool AI_copy)
        {
            AI_COPY = AI_copy;

            // Each pile is rebuilt for the target game, keyed by the source player's ID.
            this.deck = new Deck(player.deck, game, player.PlayerID, true);
            this.handCards = new Deck(player.handCards, game, player.PlayerID, true);
            this.graveyard = new Deck(player.graveyard, game, player.PlayerID, true);

            // The copied hero is attached to the target game.
            this.heroCard = new Hero(player.heroCard, true);
            this.heroCard.Game = game;

            this.game = game;
            this.playController = playController;

            this.playerID = player.playerID;
            this.data = player.data.MakeAICopy(player);
            // game and playerID must already be set here: the getter finds the cache empty and
            // searches the target game's grid for this player's stronghold.
            this.stronghold = this.Stronghold as Stronghold;
        }

        /// <summary>
        /// Handles the action of drawing a card (Move card form the players deck to the players hand).
        /// </summary>
        public virtual void MoveCardFromDeckToHand()
        {
            Card card = null;

            // A draw needs a non-empty deck and fewer than 8 hand cards. Otherwise nothing moves,
            // but CardCountChanged is still raised below.
            if (deck.cards.Count > 0 && handCards.cards.Count < 8)
            {
                card = deck.cards[0];
                deck.cards.RemoveAt(0);
                handCards.Add(card);

                if(AIExtensions.OkToFireEvents())
                    DrewCardFromDeckEvent(this.playerID, card);
            }

            this.NotifyCardCountChanged();
        }

        /// <summary>
        /// Handles the action of Discarding a card (Move card form the players deck to the players graveyard).
        /// </summary>
        public virtual void MoveCardFromDeckToGraveyard()
        {
            // Only mills the top card when this player originally owned it. A top card owned by
            // the opponent leaves the deck unchanged.
            if (deck.cards.Count > 0 && playerID == deck.cards[0].OriginalOwner)
            {
                this.MoveCardFromDeckToGraveyard(deck.cards[0]);
            }

            this.NotifyCardCountChanged();
        }

        public virtual void MoveCardFromDeckToGraveyard(Card card)
        {
            if (deck.cards.Contains(card))
            {
                // The card hook runs while the card is still in the deck, before it moves.
                card.AddedToGraveyard();

                deck.cards.Remove(card);
                graveyard.Add(card);

                if (AIExtensions.OkToFireEvents())
                {
                    CardAddedToGraveyardEvent(this.playerID, card);
                    CardCountChanged();
                }
            }
        }

        public virtual void MoveCardFromHandToGraveyard(Card card)
        {
            // Cards not in the hand are ignored, and no events are raised.
            if (handCards.cards.Contains(card))
            {
                card.AddedToGraveyard();

                handCards.cards.Remove(card);
                graveyard.Add(card);

                if (AIExtensions.OkToFireEvents())
                {
                    CardRemovedFromHandEvent(this.playerID, card);
                    CardAddedToGraveyardEvent(this.playerID, card);
                    CardCountChanged();
                }
            }
        }

        /// <summary>
        /// Handles the action of drawing a Dead Creature Card (Move card form the players graveyard to the players deck).
        /// </summary>
        public virtual void MoveCardFromGraveyardToDeck()
        {
            // Takes graveyard index 0, the oldest entry if Deck.Add appends.
            if (graveyard.cards.Count > 0)
            {
                this.MoveCardFromGraveyardToDeck(graveyard.cards[0]);
            }
        }
        public virtual void MoveCardFromGraveyardToDeck(Card card)
        {
            if (graveyard.cards.Contains(card))
            {
                // Revived runs before the card leaves the graveyard.
                card.Revived();
                
                graveyard.cards.Remove(card);
                deck.Add(card);

                if (AIExtensions.OkToFireEvents())
                {
                    CardRemovedFromGraveyardEvent(this.playerID, card);
                    CardCountChanged();
                }
            }
        }

        /// <summary>
        /// Handles the action of drawing a Dead Creature Card (Move card form the players graveyard to the players deck and shuffles the deck).
        /// </summary>
        public virtual void MoveCardFromGraveyardToDeckShuffle()
        {
            if (graveyard.cards.Count > 0)
            {
                this.MoveCardFromGraveyardToDeckShuffle(graveyard.cards[0]);
            }
        }
        public virtual void MoveCardFromGraveyardToDeckShuffle(Card card)
        {
            if (graveyard.cards.Contains(card))
            {
                card.Revived();

                graveyard.cards.Remove(card);
                // The position comes from JalririaRandom, not game.Randomizer. A fresh copy with
                // the same class and ID goes into the deck, not the graveyard card itself.
                var index = JalririaRandom.Range(0, deck.cards.Count);
                deck.cards.Insert(index, CardManager.GetCopyOfCard(game, card.CardClass, card.CardID, playerID));

                if (AIExtensions.OkToFireEvents())
                {
                    CardRemovedFromGraveyardEvent(this.playerID, card);
                    CardCountChanged();
                }
            }
        }

        /// <summary>
        /// Handles the action of drawing a Creature Card (Move card form the players graveyard to the players hand).
        /// </summary>
        public virtual void MoveCardFromGraveyardToHand()
        {
            if (graveyard.cards.Count > 0)
            {
                this.MoveCardFromGraveyardToHand(graveyard.cards[0]);
            }
        }
        public virtual void MoveCardFromGraveyardToHand(Card card)
        {
            // Respects the same limit of 8 hand cards as drawing from the deck.
            if (graveyard.cards.Contains(card) && handCards.cards.Count < 8)
            {
                card.Revived();

                graveyard.cards.Remove(card);
                // The hand receives the reset card. Listeners are told the reset card was drawn
                // and the original card left the graveyard.
                var newCard = card.ResetCardToOriginalState();
                handCards.Add(newCard);

                if (AIExtensions.OkToFireEvents())
                {
                    DrewCardFromDeckEvent(this.playerID, newCard);
                    CardRemovedFromGraveyardEvent(this.playerID, card);
                    CardCountChanged();
                }
            }
        }

        /// <summary>
        /// Handles the action of Discarding cards (Move a card form the players hand to the players graveyard).
        /// </summary>
        public virtual void DiscardFromHand(int howMany)
        {
            // The loop ends when howMany reaches 0, the hand is empty, or the card at index 0 was
            // not originally this player's. The card discarded is then picked at a random index.
            while (howMany > 0 && handCards.cards.Count > 0 && playerID == handCards.cards[0].OriginalOwner)
            {
                // Next(0, Count) yields 0 to Count-1.
                int randomIndex = game.Randomizer.Next(0, handCards.cards.Count);
                Card card = null;

                // If the index lookup throws, card stays null and the loop below ends.
                try
                {
                    card = handCards.cards[randomIndex];
                }
                catch
                {
                    // we already have card set to null, ignore this
                }

                if (card == null)
                {
                    break;
                }

                // Virtual dispatch, so a RemotePlayer uses its own override. Asking for 3 discards
                // with 2 cards in hand discards 2 and stops on the empty hand.
                this.MoveCardFromHandToGraveyard(card);
                howMany--;
            }

            this.NotifyCardCountChanged();
        }

        /// <summary>
        /// Handles the action of Discarding cards from the player's deck (Move cards form the players deck to the players graveyard).
        /// </summary>
        public virtual void DiscardFromDeck(int howMany)
        {
            // Same rules as DiscardFromHand, applied to the draw deck.
            while (howMany > 0 && deck.cards.Count > 0 && playerID == deck.cards[0].OriginalOwner)
            {
                int randomIndex = game.Randomizer.Next(0, deck.cards.Count);
                Card card = null;

                try
                {
                    card = deck.cards[randomIndex];
                }
                catch
                {
                    // we already have card set to null, ignore this
                }

                if (card == null)
                {
                    break;
                }

                this.MoveCardFromDeckToGraveyard(card);
                howMany--;
            }

            this.NotifyCardCountChanged();
        }

        public void NotifyCardCountChanged()
        {
            if (AIExtensions.OkToFireEvents())
                this.CardCountChanged();
        }

        public void NotifyCardRemovedFromGraveyard(Player.PLAYER_ID playerID, Card card)
        {
            if (AIExtensions.OkToFireEvents())
                this.CardRemovedFromGraveyardEvent(playerID, card);
        }

        public void NotifyDiscardPileUpdated(Player.PLAYER_ID playerID)
        {
            if(AIExtensions.OkToFireEvents())
                this.DiscardPileUpdated(playerID);
        }

        public void InitDeck(List<Deck.CardInfo> cards)
        {
            deck.Clear();
            // P1's cards are numbered from 10000 and P2's from 30000. For example, P2's first
            // three cards get 30000, 30001 and 30002, keeping the two players' IDs apart.
            int cardID = (playerID == PLAYER_ID.P1 ? 10000 : 30000);

            foreach (Deck.CardInfo ci in cards)
            {
                deck.Add(CardManager.GetCopyOfCard(game, ci.CardClass, cardID, playerID));
                cardID += 1;
            }

            // The shuffle comes after numbering, so IDs follow list order, not deck position.
            // InitDeckWithoutShuffle keeps the list order.
            deck.Shuffle();
        }

        public void InitDeckWithoutShuffle(List<Deck.CardInfo> cards)
        {
            deck.Clear();
            int cardID = (playerID == PLAYER_ID.P1 ? 10000 : 30000);

            foreach (Deck.CardInfo ci in cards)
            {
                deck.Add(CardManager.GetCopyOfCard(game, ci.CardClass, cardID, playerID));
                cardID += 1;
            }
        }

        public void AddCardsToDeck(List<Deck.CardInfo> cards)
        {
            foreach (Deck.CardInfo ci in cards)
            {
                // Uses each CardInfo's own CardID instead of the numbering used by InitDeck.
                deck.Add(CardManager.GetCopyOfCard(game, ci.CardClass, ci.CardID, playerID));
            }

            if (AIExtensions.OkToFireEvents())
                this.CardCountChanged();
        }
	
		public void AddCardToGraveyard(Card card)
		{
            // A null card is ignored.
            if (card == null)
                return;

			// The graveyard holds the reset version of the card, and events report that version.
			card = card.ResetCardToOriginalState();
			graveyard.Add(card);
	
			if (AIExtensions.OkToFireEvents())
            {
                this.CardAddedToGraveyardEvent(this.playerID, card);
                CardCountChanged();
            }
		}

		public void AddCardsToGraveyard(List<Deck.CardInfo> cards)
		{
			foreach (Deck.CardInfo ci in cards)
            {
				// Each copy goes through AddCardToGraveyard, so it is reset and announced one card
				// at a time.
				this.AddCardToGraveyard(CardManager.GetCopyOfCard(game, ci.CardClass, ci.CardID, playerID));
            }
		}

		public virtual void AddCardToDeck(Deck.CardInfo cardInfo)
		{
			// Raises no events.
			deck.cards.Insert(0, CardManager.GetCopyOfCard(game, cardInfo.CardClass, cardInfo.CardID, playerID));	// on top: the callers draw it next
		}

		public virtual void AddCardToDeckShuffle(Deck.CardInfo cardInfo)
		{
			// An empty deck just receives the card.
			if (deck.cards.Count < 1)
			{
				deck.Add(CardManager.GetCopyOfCard(game, cardInfo.CardClass, cardInfo.CardID, playerID));
				return;
			}

			var index = JalririaRandom.Range(0, deck.cards.Count);
			deck.cards.Insert(index, CardManager.GetCopyOfCard(game, cardInfo.CardClass, cardInfo.CardID, playerID));
		}

        public Hero HeroCard
        {
            set
            {
                heroCard = value;
            }
            get
            {
                return heroCard;
            }
        }

        /// <summary>
        /// The hero's card ID is the numeric player ID (1 or 2). The as-cast leaves heroCard null
        /// if CardManager returns a card that is not a Hero.
        /// </summary>
        public void SetHeroCardWithClass(int cardClass)
        {
            // NOTE the cast
            heroCard = CardManager.GetCopyOfCard(game, cardClass, (int)playerID, playerID) as Hero;
        }

		public virtual int DeckSize 
		{
			get 
			{
				return deck.cards.Count;
			}
		}

		public virtual int HandSize 
		{
			get 
			{
				return handCards.cards.Count;
			}
		}

		public virtual int GraveyardSize 
		{
			get 
			{
				return graveyard.cards.Count;
			}
		}

		/// <summary>
		/// Same steps as AddCardToGraveyard, but with no null check and declared virtual.
		/// </summary>
		public virtual void AddToGraveyard(Card card)
		{
			card = card.ResetCardToOriginalState();
			graveyard.Add(card);
	
			if (AIExtensions.OkToFireEvents())
            {
                this.CardAddedToGraveyardEvent(this.playerID, card);
                CardCountChanged();
            }
		}

		public PlayerVariables GetPlayerStats()
		{
			return data;
		}

		public List<Card> GetAllCardPlayerHas()
		{
			// Combines deck, hand and graveyard with this player's creatures on the grid, in that
			// order.
			var allCards = new List<Card>(deck.cards);
			allCards.AddRange(handCards.cards);
			allCards.AddRange(graveyard.cards);

			var creaturesOnGrid = game.Grid.GetCreaturesForPlayer(playerID);
			foreach (Creature creature in creaturesOnGrid)
			{
				allCards.Add(creature);
			}

			return allCards;
		}

		public virtual Creature GetTopCreatureFromGraveyard()
		{
			return this.GetTopCreatureFromGraveyard(null);
		}

		/// <summary>
		/// Returns the first creature in graveyard order that is not ignoreCreature (compared by
		/// reference), or null if there is none.
		/// </summary>
		public virtual Creature GetTopCreatureFromGraveyard(Creature ignoreCreature)
		{
			for (int i = 0; i < graveyard.cards.Count; i++)
			{
				var card = graveyard.cards[i];
				if (card is Creature)
				{
					if (ignoreCreature == null)
					{
						return (Creature)card;
					}
					else
					{
						if (ignoreCreature != card)
						{
							return (Creature)card;
						}
					}
				}
			}

			return null;
		}
		
		/// <summary>
		/// Gets the Player's Stronghold Node
		/// </summary>
		public Node Stronghold
		{
			get {
				
				// The search runs only while nothing is cached. It scans every node and keeps the
				// last Stronghold owned by this player. If none is found it returns null and
				// searches again on the next call.
				if (stronghold == null) {
					Node n;
					Node[,] nodes=game.Grid.Nodes;
					int d1 = nodes.GetLength(0);
					int d2=nodes.GetLength(1);
					for (int x=0; x<d1; x++)
						for (int y=0; y<d2; y++) {
							n=nodes[x,y];
							if (n is Stronghold && (Stronghold)n!=null) {
								// Compared as ints, so node owner values must equal the PLAYER_ID
								// numbers 1 and 2.
								if ((int)Customization.NodeOwner(n)==(int)playerID) {
									stronghold=n as Stronghold;
								}
							}
						}
				} //end if starting null

				return stronghold;
			}
		}

        public Deck HandCards
        {
            get
            {
                return handCards;
            }
        }
		
		public Deck Graveyard
        {
            get
            {
                return graveyard;
            }
        }

		public PLAYER_ID PlayerID
		{
			get { return playerID; }
		}

		public virtual void RemoveCardFromHand(Card card)
		{
			if (handCards.cards.Contains(card))
			{
				handCards.cards.Remove(card);
	
				if (AIExtensions.OkToFireEvents())
                    CardRemovedFromHandEvent(this.playerID, card);
			}
            // CardCountChanged is raised even when the card was not in the hand.
            if (AIExtensions.OkToFireEvents())
                CardCountChanged();
		}

		public virtual void RemoveCardFromDeck(Card card)
		{
			if (deck.cards.Contains(card))
			{
				deck.cards.Remove(card);
			}

            if (AIExtensions.OkToFireEvents())
                CardCountChanged();
		}

		public virtual void RemoveCardFromGraveyard()
		{
			if (graveyard.cards.Count > 0)
			{
				this.RemoveCardFromGraveyard(graveyard.cards[0]);
			}

            this.NotifyCardCountChanged();
		}

		public virtual void RemoveCardFromGraveyard(Card card)
		{
			if (card != null && graveyard.cards.Contains(card))
			{
				graveyard.cards.Remove(card);
	            // Unlike the Move methods, this calls Revived after the card has left the
	            // graveyard.
	            card.Revived();

				if (AIExtensions.OkToFireEvents())
                    CardRemovedFromGraveyardEvent(this.playerID, card);
			}

            if (AIExtensions.OkToFireEvents())
                CardCountChanged();
		}

		/// <summary>
		/// Same as RemoveCardFromGraveyard, but the card is not revived.
		/// </summary>
		public virtual void RemoveCardFromGraveyardWithoutReviving(Card card)
		{
			if (card != null && graveyard.cards.Contains(card))
			{
				graveyard.cards.Remove(card);

				if (AIExtensions.OkToFireEvents())
                    CardRemovedFromGraveyardEvent(this.playerID, card);
			}

            if (AIExtensions.OkToFireEvents())
                CardCountChanged();
		}

		public virtual List<Creature> GetAllCreaturesFromGraveyard()
		{
			List<Creature> creatures = new List<Creature>();
			foreach (Card card in graveyard.cards)
			{
				if (card is Creature)
				{
					creatures.Add((Creature)card);
				}
			}
			return creatures;
		}

		public bool ApplyPlayerEffect(PlayerEffect pe, object causedBy, bool debugMode = false)
		{
            // In debug mode only the check runs: an additive effect returns ApplyAdditive's
            // verdict, and a replace effect returns true. Nothing changes and no cards move.
            bool test = debugMode; // only check whether the effect can be applied
            var returnVal = true;

            if (pe.type == PlayerEffect.TYPE.ADDITIVE)
            {
                returnVal = data.ApplyAdditive(pe.pEffect, test);
            }
            else if (pe.type == PlayerEffect.TYPE.REPLACE && !test)
            {
                // Replace effects return true, since their result is not checked.
                data.ApplyReplacing(pe.pEffect);
            }

			if (test)
			{
				return returnVal;
			}

			// The card steps run in a fixed order: discard, remove from graveyard, draw, draw from
			// graveyard, move to deck, shuffle into deck, discard from deck.
			var discardCount = pe.discardCards;
            if (discardCount > 0)
			{
                playController.DiscardCards(playerID, discardCount);
			}

            var removeDiscardedCount = pe.removeDiscardedCards;
            if (removeDiscardedCount > 0)
            {
                playController.RemoveCardsFromGraveyard(playerID, removeDiscardedCount);
            }

            var drawCount = pe.drawCards;
            // For REPLACE, drawCards is a target hand size. With drawCards 5 and 3 cards in hand,
            // 2 are drawn. With 6 cards in hand, none are drawn.
            if (pe.type == PlayerEffect.TYPE.REPLACE)
            {
                drawCount = drawCount - handCards.cards.Count;
            }

			if (drawCount > 0)
			{
                playController.DrawCards(playerID, drawCount, true);
			}

            var drawDiscardedCount = pe.drawDiscardedCards;
            // The graveyard size is read here, after the discard and removal steps above have been
            // sent to PlayController.
            if (pe.type == PlayerEffect.TYPE.REPLACE)
            {
                drawDiscardedCount = drawDiscardedCount - graveyard.cards.Count;
            }

            if (drawDiscardedCount > 0)
            {
                playController.DrawCardsFromGraveyard(playerID, drawDiscardedCount);
            }

            var moveToDeckCount = pe.moveDiscardedCardsToDeck;
            if (pe.type == PlayerEffect.TYPE.REPLACE)
            {
                moveToDeckCount = moveToDeckCount - graveyard.cards.Count;
            }

            if (moveToDeckCount > 0)
			{
                playController.MoveCardsFromGraveyardToDeck(playerID, moveToDeckCount);
			}

            var shuffleToDeckCount = pe.shuffleDiscardedCardsToDeck;
            if (pe.type == PlayerEffect.TYPE.REPLACE)
            {
                shuffleToDeckCount = shuffleToDeckCount - graveyard.cards.Count;
            }

			if (shuffleToDeckCount > 0)
			{
                playController.ShuffleCardsFromGraveyardToDeck(playerID, shuffleToDeckCount);
			}

            var discardFromDeck = pe.discardFromDeck;
            if (pe.type == PlayerEffect.TYPE.REPLACE)
            {
                // For REPLACE, discardFromDeck is a target compared with the current deck size.
                discardFromDeck = discardFromDeck - deck.cards.Count;
            }

            if (discardFromDeck > 0)
            {
                playController.DiscardFromDeck(playerID, discardFromDeck);
            }

			// The victory check runs only after the stats and all card steps have been applied.
			Customization.CheckPlayerStatsForVictory(game, this);
            Customization.PlayerEffectApplied(game, playerID, pe, causedBy);

            return returnVal;
		}
    }
}
