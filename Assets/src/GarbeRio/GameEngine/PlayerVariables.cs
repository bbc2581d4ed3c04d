namespace GarbeRio.GameEngine
{
	/// <summary>
	/// Base of a player's statistics (PlayerStats).
	/// </summary>
	public abstract class PlayerVariables
	{
		protected Player player;

		public PlayerVariables(Player owner)
		{
			player = owner;
		}

		/// <summary>
		/// PlayerEffect's copy constructor calls this for its pEffect instead of sharing the
		/// reference.
		/// </summary>
		public abstract PlayerVariables MakeCopy();
		public abstract void ApplyReplacing(PlayerVariables newData);
		public abstract bool ApplyAdditive(PlayerVariables newData, bool test);
	}
}
