namespace GarbeRio.GameEngine
{
	/// <summary>
	/// Base of a creature's statistics (CreatureStats); the creature it belongs to receives the damage, heal and strength calls.
	/// </summary>
	public abstract class CreatureVariables
	{
		/// <summary>
		/// Set by the constructor and replaceable through SetCreature, so the same stats object can
		/// be pointed at another creature.
		/// </summary>
		protected Creature creature;

		public CreatureVariables(Creature owner)
		{
			creature = owner;
		}

		public void SetCreature(Creature owner)
		{
			creature = owner;
		}

		public abstract void SwapOwner();
		public abstract CreatureVariables MakeCopy();
		public abstract void ClearSpecialAbilities();
		public abstract void ApplyReplacing(CreatureVariables newData, bool realEffect);
		public abstract void ApplyAdditive(CreatureVariables newData, bool realEffect);
	}
}
