namespace GarbeRio.GameEngine
{
	/// <summary>
	/// An effect on a player: the stats (resources, domination...) it adds or replaces, and card movements.
	/// </summary>
	public class PlayerEffect
	{
		public enum TYPE { ADDITIVE = 1, REPLACE = 2 }

		public TYPE type = TYPE.ADDITIVE;
		public PlayerVariables pEffect;
		public int drawCards, drawDiscardedCards, discardCards, removeDiscardedCards,
			moveDiscardedCardsToDeck, shuffleDiscardedCardsToDeck, discardFromDeck;

		public PlayerEffect() { }

		/// <summary>
		/// Copies every field one by one, so a new card counter must be added here too.
		/// </summary>
		public PlayerEffect(PlayerEffect copy)
		{
			type = copy.type;
			// pEffect goes through MakeCopy instead of sharing the source's reference; a null
			// pEffect stays null.
			pEffect = copy.pEffect == null ? null : copy.pEffect.MakeCopy();
			drawCards = copy.drawCards;
			drawDiscardedCards = copy.drawDiscardedCards;
			discardCards = copy.discardCards;
			removeDiscardedCards = copy.removeDiscardedCards;
			moveDiscardedCardsToDeck = copy.moveDiscardedCardsToDeck;
			shuffleDiscardedCardsToDeck = copy.shuffleDiscardedCardsToDeck;
			discardFromDeck = copy.discardFromDeck;
		}
	}
}
