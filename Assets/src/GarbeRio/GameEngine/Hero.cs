namespace GarbeRio.GameEngine
{
	/// <summary>
	/// A player's hero: never on the board; its ability is the hero ability.
	/// </summary>
	public class Hero : Card
	{
		public string HeroAbilityDescription { get; set; }
		public int HeroAbilityDescriptionKey { get; set; }

		public Hero() { }

		public Hero(Hero copy) : this(copy, false) { }

		public Hero(Hero copy, bool AI_copy) : base(copy, AI_copy)
		{
			HeroAbilityDescription = copy.HeroAbilityDescription;
			HeroAbilityDescriptionKey = copy.HeroAbilityDescriptionKey;
			// The copy keeps the source's game; the AI Player copy constructor assigns Game again
			// right after copying.
			game = copy.game;
		}

		/// <summary>
		/// A hero is rated only by the AI's estimate of its ability.
		/// </summary>
		public override int Rating
		{
			get { return AI_AbilityEstimate; }
		}

		// A once-per-turn hero ability is ready again at the start of its owner's turn.
		public override void Trigger(GameConstants.Trigger trigger)
		{
			base.Trigger(trigger);
			// Any owner other than P1 is treated as P2, and only the owner's early start-of-turn
			// trigger clears the flag.
			GameConstants.Trigger ownTurn = owner == Player.PLAYER_ID.P1 ? GameConstants.Trigger.START_OF_TURN_P1_EARLY : GameConstants.Trigger.START_OF_TURN_P2_EARLY;
			if (trigger == ownTurn && Ability != null)
				Ability.usedThisTurn = false;
		}

		public override object Clone()
		{
			return new Hero(this);
		}
	}
}
