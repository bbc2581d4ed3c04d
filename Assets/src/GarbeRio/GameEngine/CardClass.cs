/*
 * Named integer constants for card classes, so engine code can test a card's class number by name
 * instead of by a bare number; CardCode holds the value for an undefined card.
 */
namespace GarbeRio.GameEngine
{
	// Card classes (idCard in the cards file) that the code names.
	public static class CardCode
	{
		/// <summary>
		/// Zero stands for no card class.
		/// </summary>
		public const int UNDEFINED = 0;
	}

	public static class CardClass
	{
		public const int Pushling = 4;
		public const int MimicCreature = 24;
		public const int TitanCreature = 41;
		public const int Encantado = 44;
		public const int TrickStroke = 74;
		public const int TrickInfest = 90;
		public const int CloneCreature = 91;
		public const int Ache = 106;
		public const int Affliction = 107;
		public const int CreatureOasis = 121;
		public const int TrickApophis = 131;
		public const int RakshasaIllusionist = 138;
		public const int UnburyUndead = 144;
		public const int TrickDiyu = 147;
		public const int CreatureGreed = 149;
	}
}
