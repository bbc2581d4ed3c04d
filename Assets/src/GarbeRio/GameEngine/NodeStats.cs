/*
 * Holds nullable settings for one board node: per-player deployability, targeting and activity
 * flags, controller and node kind. A null field means "not set", so ApplyReplacing overlays only
 * the set fields of another NodeStats onto this one. SwapOwner exchanges the player-specific
 * values between the two sides.
 */
using UnityEngine;

namespace GarbeRio.GameEngine {
public class NodeStats : NodeVariables {

	public enum NODE_TYPE
	{
		STRONGHOLD,
		NORMAL,
		DEPLOY,
		RESOURCE_1,
		RESOURCE_2,
		DOMINATION_1,
		DOMINATION_2,
		CARDS_1,
		CARDS_2,
		ATTACK_POWER_1,
		ATTACK_POWER_2,
		TOUGHNESS_1,
		TOUGHNESS_2
	}

	public bool? deployableForP1, deployableForP2, deployableForOwner, deployableForOwnerButExhausts;

	public bool? canTarget, inactive, outOfGame;

	public Node.NodeOwner? controlledBy;

	public NODE_TYPE? type;

	#region constructors
	public NodeStats() : base(null) { }
	public NodeStats(Node owner) : base(owner) { }

	#endregion constructors

	/// <summary>
	/// Exchanges the P1 and P2 deployability flags and flips controlledBy between P1 and P2; a null
	/// or NEUTRAL controller is left unchanged. For example, deployableForP1 = true and
	/// deployableForP2 = null become null and true.
	/// </summary>
	public override void SwapOwner()
	{
		// deployable values need to be swapped
		bool? deployableForP1Temp = deployableForP1;
		deployableForP1 = deployableForP2;
		deployableForP2 = deployableForP1Temp;

		if(controlledBy != null && (controlledBy != Node.NodeOwner.NEUTRAL)) {
			controlledBy = (controlledBy == Node.NodeOwner.P1) ? 
				               Node.NodeOwner.P2 : Node.NodeOwner.P1;
		}
	}

	/// <summary>
	/// The copy is built with the parameterless constructor, so its base receives null rather than
	/// this object's Node.
	/// </summary>
	public override NodeVariables MakeCopy () {
		return new NodeStats {deployableForP1 = deployableForP1,
			deployableForP2 = deployableForP2,
			deployableForOwner = deployableForOwner,
			deployableForOwnerButExhausts = deployableForOwnerButExhausts,
			canTarget = canTarget,
			inactive = inactive,
			outOfGame = outOfGame,
			controlledBy = controlledBy, type = type};
	}

	public override void ApplyReplacing (NodeVariables newData) {
		// The check compares exact runtime types, so a subclass of NodeStats is rejected too, and
		// the cast below cannot yield null.
		if (this.GetType() != newData.GetType())
			throw new System.InvalidOperationException();

		NodeStats nd = newData as NodeStats;

		// Only non-null incoming values overwrite. For example, data with only inactive = true
		// changes inactive and keeps every other field.
		if(nd.deployableForP1 != null)
			deployableForP1 = nd.deployableForP1;

		if(nd.deployableForP2 != null)
			deployableForP2 = nd.deployableForP2;

		if(nd.deployableForOwner != null)
			deployableForOwner = nd.deployableForOwner;

		if(nd.deployableForOwnerButExhausts != null)
			deployableForOwnerButExhausts = nd.deployableForOwnerButExhausts;

		if(nd.canTarget != null)
			canTarget = nd.canTarget;

		if(nd.inactive != null)
			inactive = nd.inactive;

		if(nd.outOfGame != null)
			outOfGame = nd.outOfGame;

		if(nd.controlledBy != null)
			controlledBy = nd.controlledBy;

		if(nd.type != null)
			type = nd.type;
	}

	public override void ApplyAdditive (NodeVariables newData) {
	}

	public override string ToString ()
	{
		// The type field is not printed, and a null field prints as empty text after its label.
		string stats = "";

		stats += "deployableForP1: " + deployableForP1 + "\n";
		stats += "deployableForP2: " + deployableForP2 + "\n";
		stats += "deployableForOwner: " + deployableForOwner + "\n";
		stats += "deployableForOwnerButExhausts: " + deployableForOwnerButExhausts + "\n";
		stats += "controlled by: " + controlledBy + "\n";
		stats += "canTarget: " + canTarget + "\n";
		stats += "inactive: " + inactive + "\n";
		stats += "outOfGame: " + outOfGame + "\n";

		return stats;
	}

}} // namespace GarbeRio.GameEngine
