using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// An ordered pile of cards: a player's draw deck, hand or graveyard.
	/// </summary>
	public class Deck
	{
		/// <summary>A card of a deck list: its class and, once dealt, its card id.</summary>
		public class CardInfo
		{
			public CardInfo() { }
			public CardInfo(int cardClass) { CardClass = cardClass; }
			public CardInfo(int cardClass, int cardID) { CardClass = cardClass; CardID = cardID; }

			public int CardClass { get; set; }
			public int CardID { get; set; }
		}

		public List<Card> cards = new List<Card>();

		public Deck() { }

		// Deep copy for the AI: every card is copied into the copied game.
		public Deck(Deck copy, Game game, Player.PLAYER_ID owner, bool AI_copy)
		{
			foreach (Card c in copy.cards)
			{
				Card card;
				// The type tests run in this order, and any card that is neither a Creature nor a
				// Hero is copied as a Spell.
				if (c is Creature)
					card = new Creature(c as Creature, null, game, AI_copy);
				else if (c is Hero)
					card = new Hero(c as Hero, AI_copy);
				else
					card = new Spell(c as Spell, AI_copy);
				// Hero and Spell copies are not given the game, so every copy is pointed at the
				// copied game here.
				card.Game = game;
				cards.Add(card);
			}
		}

		public void Add(Card card)
		{
			cards.Add(card);
		}

		public void Clear()
		{
			cards.Clear();
		}

		public void Shuffle()
		{
			// Walks from the last card down, swapping each position with one drawn from 0 to i; an
			// empty or one-card deck skips the loop and keeps its order.
			for (int i = cards.Count - 1; i > 0; i--)
			{
				int j = JalririaRandom.Range(0, i + 1);
				Card tmp = cards[i];
				cards[i] = cards[j];
				cards[j] = tmp;
			}
		}

		public int CountUnits()
		{
			return cards.FindAll(c => c is Creature).Count;
		}
	}
}
