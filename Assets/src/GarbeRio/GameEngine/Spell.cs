namespace GarbeRio.GameEngine
{
	/// <summary>
	/// A card that is played from the hand for its ability and then goes to the graveyard.
	/// </summary>
	public class Spell : Card
	{
		public Spell() { }

		public Spell(Spell copy) : base(copy) { }

		public Spell(Spell copy, bool AI_copy) : base(copy, AI_copy) { }

		public override int Rating
		{
			// Resource cost 2, loyalty cost 1 and an AI estimate of 3 give a rating of 6.
			get { return ResourceCost + LoyaltyCost + AI_AbilityEstimate; }
		}

		public override object Clone()
		{
			Spell s = new Spell(this);
			s.Game = game;
			return s;
		}
	}
}
