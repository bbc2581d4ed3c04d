using System;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// An effect on nodes and on the creatures standing on them. A creature's aura is a node effect
	/// that the creature (its EffectParent) puts on the nodes of its area.
	/// </summary>
	public class NodeEffect : IComparable<NodeEffect>
	{
		/// <summary>
		/// The numbers set the sort order: CompareTo orders by type, so ADDITIVE (1) sorts before
		/// REPLACE (2). Renumbering changes the order in which effects are applied.
		/// </summary>
		public enum NODE_EFFECT_TYPE { ADDITIVE = 1, REPLACE = 2 }
		public enum TARGET { FRIENDLIES = 1, ENEMIES = 2 }
		public enum AREA { HOST_NODE = 1, ADJACENT_NODES = 2, HOST_AND_ADJACENT_NODES = 3, ALL_NODES = 4 }

		public NODE_EFFECT_TYPE type = NODE_EFFECT_TYPE.ADDITIVE;
		public TARGET? neLimitedTo, ceLimitedTo;
		public AREA area = AREA.HOST_NODE;
		public GameConstants.Faction? limitedToFaction;
		public bool onlyEmptyNodes, applyCreatureEffectOnce, isPersistentCreatureEffect, onlyDeployedCreature;
		public NodeVariables nodeEffect;
		public CreatureVariables creatureEffect;

		public NodeEffect() { }

		public NodeEffect(NodeEffect copy)
		{
			type = copy.type;
			neLimitedTo = copy.neLimitedTo;
			ceLimitedTo = copy.ceLimitedTo;
			area = copy.area;
			limitedToFaction = copy.limitedToFaction;
			onlyEmptyNodes = copy.onlyEmptyNodes;
			applyCreatureEffectOnce = copy.applyCreatureEffectOnce;
			isPersistentCreatureEffect = copy.isPersistentCreatureEffect;
			onlyDeployedCreature = copy.onlyDeployedCreature;
			// The variables are copied through MakeCopy, so changing the copy's values leaves the
			// source effect alone; null parts stay null.
			nodeEffect = copy.nodeEffect == null ? null : copy.nodeEffect.MakeCopy();
			creatureEffect = copy.creatureEffect == null ? null : copy.creatureEffect.MakeCopy();
			// EffectParent is shared, not copied: the copy still belongs to the same card and uses
			// that card's owner.
			EffectParent = copy.EffectParent;
		}

		/// <summary>The card whose effect this is (its owner decides friend and foe).</summary>
		public Card EffectParent { get; set; }

		/// <summary>
		/// Each part that is present flips its own owner; a missing part is skipped.
		/// </summary>
		public void SwapOwner()
		{
			if (nodeEffect != null)
				nodeEffect.SwapOwner();
			if (creatureEffect != null)
				creatureEffect.SwapOwner();
		}

		// Node applies its sorted effects from the last to the first: replacing effects first, additive ones on top.
		public int CompareTo(NodeEffect other)
		{
			// Effects of the same type compare equal, and List.Sort is not stable, so their
			// relative order after such a sort is not fixed. other must not be null.
			return type.CompareTo(other.type);
		}
	}
}
