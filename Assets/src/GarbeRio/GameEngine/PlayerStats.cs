using UnityEngine;

using GarbeRio.GameEngine.Messages;

namespace GarbeRio.GameEngine {
/// <summary>
/// Class to use in determining the values of resources and domination of the
/// player. Only stores these values and special properties of the player.
/// </summary>
public class PlayerStats : PlayerVariables{

	/// <summary>
	/// Null means "not set". ApplyReplacing copies only non-null values, and additive arithmetic on
	/// a null field stays null.
	/// </summary>
	public int? resources, domination, deployAdjacentFriendlies,
		nextCardFree, deployUnitsForFree;

	#region Constructors
	public PlayerStats() : base(null) { }
	public PlayerStats(Player owner) : base(owner) { }

	public PlayerStats(int aResources, int aDomination, Player owner) : base(owner) {
		resources = aResources;
		domination = aDomination;
	}

	public PlayerStats(int aResources, int aDomination) : this(aResources, aDomination, null) { }
	#endregion Constructors

	/// <summary>
	/// The copy keeps every set value but is bound to the given player instead of this one.
	/// </summary>
	public PlayerStats MakeAICopy(Player player) {
		PlayerStats result = MakeCopy() as PlayerStats;
		result.player = player;
		return result;
	}

	public override PlayerVariables MakeCopy() {
		// Copying works by replacing onto an empty instance, so every non-null field carries over.
		// The owner stays null here.
		PlayerStats newData = new PlayerStats();
		newData.ApplyReplacing(this);
		return newData;
	}

	/// <summary>
	/// Sets PlayerVariables with non-null values of the passed in parameter
	/// to the values of the calling object.
	/// </summary>
	/// <param name="newData"></param>
	public override void ApplyReplacing(PlayerVariables newData) {
		if (this.GetType() != newData.GetType())
			throw new System.InvalidOperationException("Wrong type of" +
				" EffectVariables applied to Player.");

		PlayerStats nd = newData as PlayerStats;

		if (nd.resources != null) 
			resources = nd.resources ;

		if (nd.domination != null) 
			domination = nd.domination ;

		if (nd.deployAdjacentFriendlies != null) 
			deployAdjacentFriendlies = nd.deployAdjacentFriendlies ;

		if (nd.nextCardFree != null) 
			nextCardFree = nd.nextCardFree ;

		if (nd.deployUnitsForFree != null) 
			deployUnitsForFree = nd.deployUnitsForFree ;
	}

	/// <summary>
	/// Adds non-null values of passed in parameter to the current calling object
	/// unless test=true. If this is a test, this will return false if any
	/// combined value will become negative. Returns true otherwise.
	/// </summary>
	/// <param name="newData"></param>
	/// <param name="test"></param>
	/// <returns></returns>
	public override bool ApplyAdditive(PlayerVariables newData, bool test) {
		// Only resources, domination and deployUnitsForFree are combined. The other fields are
		// never changed here.
		if (this.GetType() != newData.GetType())
			throw new System.InvalidOperationException();

		PlayerStats nd = newData as PlayerStats;

		// Test mode changes nothing. If the current value is null, the lifted sum is null and the
		// comparison is false, so the check passes.
		if(test) {
			if (nd.resources != null
			    && (resources + nd.resources < 0)) {
				return false;
			}
		}

		if(test) {
			if (nd.domination != null
			    && (domination + nd.domination < 0) ){
				return false;
			}
		}

		if(test) {
			return true;
		}

		// Applying clamps at zero rather than failing. For example, 3 resources plus -5 gives 0,
		// while a test of the same change returns false.
		if (nd.resources != null ) {
			resources = resources + nd.resources;

			if (resources < 0) {
				resources = 0;
			}
		}

		if (nd.domination != null ) {
			domination = domination + nd.domination;

			if (domination < 0) {
				domination = 0;
			}
		}

		if (nd.deployUnitsForFree != null ) {
			// Null counts as 0 when adding. A total of 0 or less becomes null again, so 1 plus -1
			// leaves the field unset.
			deployUnitsForFree = (deployUnitsForFree ?? 0) +
				nd.deployUnitsForFree;

			if (deployUnitsForFree <= 0) {
				deployUnitsForFree = null;
			}
		}

		return true;
	}

	public override string ToString ()
	{
		string stats = "";

		stats += "resources: " + resources + "\n";
		stats += "domination: " + domination + "\n";

		return stats;
	}
}


}		// namespace GarbeRio.GameEngine
