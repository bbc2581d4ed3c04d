using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
	/// <summary>
	/// A unit on the board. Its stats come in two layers: the persistent one (printed stats, damage and
	/// lasting ability effects) and the active one (persistent plus time-limited effects and the effects
	/// of the node it stands on). Its auras (orig node effects) are put on the nodes of their area while it is on the board.
	/// </summary>
	public class Creature : Card
	{
		public enum DEPLOYMENT_STYLE { NORMAL, ADJACENT_TO_DEPLOYMENT }

		/// <summary>
		/// Initialised with an empty delegate, so raising an event that has no subscriber never
		/// throws.
		/// </summary>
		public static event Action<Creature> CreatureChangedClass = delegate { };
		public static event Action<Creature> CreatureWasRemovedFromBoard = delegate { };
		public static event Action<Creature, int> CreatureWasHealed = delegate { };
		public static event Action<Creature, int> CreatureGotStrength = delegate { };

		public DEPLOYMENT_STYLE deployment = DEPLOYMENT_STYLE.NORMAL;
		public Creature previousAttackedUnit;

		private CreatureVariables persistentStats;
		private CreatureVariables activeStats;
		private List<CreatureEffect> timeLimitedEffects = new List<CreatureEffect>();
		private List<NodeEffect> origNodeEffects = new List<NodeEffect>();
		private List<KeyValuePair<Node, NodeEffect>> appliedAuras = new List<KeyValuePair<Node, NodeEffect>>();
		private Node hostNode;

		public Creature(CreatureVariables stats, List<NodeEffect> origNodeEffects)
		{
			persistentStats = stats;
			// The persistent layer points back at this creature, so real effects applied to it
			// report strength, damage and healing.
			persistentStats.SetCreature(this);
			foreach (NodeEffect ne in origNodeEffects)
				AddOrigNodeEffect(ne);
			RefreshActiveStats();
		}

		/// <summary>
		/// A plain copy has no host node, so it places no auras, and destroyed is not carried over.
		/// </summary>
		public Creature(Creature copy) : this(copy, null, copy.game, false) { }

		// The AI's deep copy: hostNode is the copied node; the caller then sets node.Card.
		public Creature(Creature copy, Node hostNode, Game game, bool AI_copy) : base(copy, AI_copy)
		{
			this.game = game;
			deployment = copy.deployment;
			SpecialFeatureDescription = copy.SpecialFeatureDescription;
			SpecialFeatureDescriptionKey = copy.SpecialFeatureDescriptionKey;
			WasDeployed = copy.WasDeployed;
			reasonForClassChange = copy.reasonForClassChange;
			if (AI_copy)
				destroyed = copy.destroyed;
			persistentStats = copy.persistentStats.MakeCopy();
			persistentStats.SetCreature(this);
			foreach (CreatureEffect e in copy.timeLimitedEffects)
				timeLimitedEffects.Add(new CreatureEffect(e));
			this.hostNode = hostNode;
			RefreshActiveStats();
			ApplyAuras();
		}

		public bool WasDeployed { get; set; }
		public string SpecialFeatureDescription { get; set; }
		public int SpecialFeatureDescriptionKey { get; set; }

		public Node HostNode
		{
			get { return hostNode; }
			set
			{
				if (hostNode == value)
					return;
				Node old = hostNode;
				if (old != null)
				{
					RemoveAuras();
					// hostNode is cleared before the node lets go of the card, so a nested set to
					// null stops at the equality check above.
					hostNode = null;
					// The node is cleared only if it still holds this creature; if another card
					// has taken it, that card stays.
					if (old.Card == this)
						old.Card = null;
					old.NeedsUpdate = true;
				}
				hostNode = value;
				if (value != null)
				{
					// The node must hold this card before the auras go out, since ApplyAuras reads
					// hostNode and its grid.
					value.Card = this;
					ApplyAuras();
				}
				RefreshActiveStats();
			}
		}

		public override int CardClass
		{
			get { return base.CardClass; }
			set
			{
				bool changed = base.CardClass != value;
				base.CardClass = value;
				// Fired only for a real change, and only while the creature is on the board.
				if (changed && hostNode != null && AIExtensions.OkToFireEvents())
					CreatureChangedClass(this);
			}
		}

		private CreatureStats Active
		{
			get { return GetActiveStats() as CreatureStats; }
		}

		public int DamageTaken
		{
			get { return Active.damageTaken ?? 0; }
		}

		public int HPLeft
		{
			// Example: strength 3, stamina 1, damage 2 gives 2 left.
			get { CreatureStats s = Active; return (s.strength ?? 0) + (s.stamina ?? 0) - (s.damageTaken ?? 0); }
		}

		public bool? Exhausted
		{
			get { return Active.exhausted; }
		}

		public override int Rating
		{
			get
			{
				CreatureStats s = persistentStats as CreatureStats;
				// Uses the persistent layer only. Example: strength 2, stamina 1, toughness 1,
				// movement 1 gives 4 + 1 + 2 + 1 = 8, plus the ability estimate.
				return 2 * (s.strength ?? 0) + (s.stamina ?? 0) + 2 * (s.toughness ?? 0) + (s.movementPoints ?? 0) + AI_AbilityEstimate;
			}
		}

		// The creature's worth on the board, for the AI's evaluation.
		public int GetCurrentScore()
		{
			CreatureStats s = Active;
			// Uses the active layer, so node and time-limited effects count here, unlike in
			// Rating.
			return HPLeft + s.StrikePower() + (s.movementPoints ?? 0) + AI_AbilityEstimate + ResourceCost;
		}

		public CreatureVariables GetActiveStats()
		{
			// On its own node, the node's refresh rebuilds this layer with its effects, and only
			// when marked. Off the board, the layer is rebuilt here without node effects.
			if (hostNode != null && hostNode.Card == this)
			{
				if (hostNode.NeedsUpdate)
					hostNode.RefreshEffects();
			}
			else
				RefreshActiveStats();
			return activeStats;
		}

		public CreatureVariables GetPersistentStats()
		{
			return persistentStats;
		}

		// Rebuilds the active layer from the persistent one and the time-limited effects; the host node adds its effects.
		public void RefreshActiveStats()
		{
			activeStats = persistentStats.MakeCopy();
			// The active layer points at no creature, so effects applied to it during a refresh
			// fire no strength, damage or heal events.
			activeStats.SetCreature(null);
			foreach (CreatureEffect e in timeLimitedEffects)
			{
				if (e.type == CreatureEffect.TYPE.ADDITIVE)
					ApplyAdditive(activeStats, e.effect, false);
				else
					activeStats.ApplyReplacing(e.effect, false);
			}
			// The rebuild dropped the node's effects, so the node must apply them again.
			if (hostNode != null)
				hostNode.NeedsUpdate = true;
		}

		public void ApplyAbilityEffectAdditive(CreatureVariables effect)
		{
			ApplyAdditive(persistentStats, effect, true);
			RefreshActiveStats();
		}

		public void ApplyAbilityEffectReplacing(CreatureVariables effect)
		{
			persistentStats.ApplyReplacing(effect, true);
			RefreshActiveStats();
		}

		// Temporary layer: the effects of the host node, applied at each refresh.
		public void ApplyEffectAdditive(CreatureVariables effect)
		{
			ApplyAdditive(activeStats, effect, false);
		}

		// CreatureStats.ApplyAdditive adds strength only while the damage stays below the stats it is applied to. A layer
		// holds only part of the unit's stats (the persistent damage comes before the host node's strength), and whether
		// the unit survives its damage is CheckData's to judge: until it is destroyed, strength is judged without the damage.
		private void ApplyAdditive(CreatureVariables layer, CreatureVariables effect, bool realEffect)
		{
			CreatureStats s = layer as CreatureStats;
			// Example: strength 2 with damage 2 fails the stats check 2 < 2, so no strength is
			// added. With the damage lifted, 0 < 2 lets it through. The damage is put back
			// afterwards.
			int damage = destroyed || (effect as CreatureStats).strength == null ? 0 : s.damageTaken ?? 0;
			s.damageTaken -= damage;
			layer.ApplyAdditive(effect, realEffect);
			s.damageTaken += damage;
		}

		public void ApplyEffectReplacing(CreatureVariables effect)
		{
			activeStats.ApplyReplacing(effect, false);
		}

		public void AddTimeLimitedEffect(CreatureEffect effect)
		{
			timeLimitedEffects.Add(effect);
			RefreshActiveStats();
		}

		public void AddOrigNodeEffect(NodeEffect effect)
		{
			NodeEffect ne = new NodeEffect(effect);
			ne.EffectParent = this;
			origNodeEffects.Add(ne);
		}

		private List<Node> AuraNodes(NodeEffect.AREA area)
		{
			List<Node> nodes = new List<Node>();
			// ALL_NODES returns the grid's own list. HOST_NODE gives only the host and
			// ADJACENT_NODES only its neighbours; any other area gives both. Requires hostNode and
			// its grid.
			if (area == NodeEffect.AREA.ALL_NODES)
				return hostNode.Grid.GetAllNodes();
			if (area != NodeEffect.AREA.ADJACENT_NODES)
				nodes.Add(hostNode);
			if (area != NodeEffect.AREA.HOST_NODE)
				nodes.AddRange(hostNode.Grid.AdjacentNodesTo(hostNode));
			return nodes;
		}

		private void ApplyAuras()
		{
			if (hostNode == null || hostNode.Grid == null)
				return;
			foreach (NodeEffect ne in origNodeEffects)
			{
				foreach (Node n in AuraNodes(ne.area))
				{
					// Each node gets its own copy, recorded with that node, so RemoveAuras takes
					// off exactly what was put on. Applying twice without removing stacks the
					// auras.
					NodeEffect applied = new NodeEffect(ne);
					n.AddEffect(applied);
					appliedAuras.Add(new KeyValuePair<Node, NodeEffect>(n, applied));
				}
			}
		}

		private void RemoveAuras()
		{
			foreach (KeyValuePair<Node, NodeEffect> kv in appliedAuras)
				kv.Key.RemoveEffect(kv.Value);
			appliedAuras.Clear();
		}

		public override void CopyAbilitiesFrom(Card card)
		{
			base.CopyAbilitiesFrom(card);
			Creature c = card as Creature;
			if (c != null)
			{
				foreach (NodeEffect ne in c.origNodeEffects)
					AddOrigNodeEffect(ne);
				// The auras already out are removed before reapplying, so they are not doubled.
				RemoveAuras();
				ApplyAuras();
			}
		}

		public override void ClearAllAbilities()
		{
			base.ClearAllAbilities();
			// Taken off the nodes before the list is emptied; afterwards nothing is left to
			// remove.
			RemoveAuras();
			origNodeEffects.Clear();
		}

		public override void ClearAllAbilitiesAndEffects()
		{
			base.ClearAllAbilitiesAndEffects();
			timeLimitedEffects.Clear();
			persistentStats.ClearSpecialAbilities();
			RefreshActiveStats();
		}

		public override void NewOwner(Player.PLAYER_ID newOwner)
		{
			if (owner == newOwner)
				return;
			base.NewOwner(newOwner);
			persistentStats.SwapOwner();
			// Nodes hold copies made under the old owner, so those copies are taken off and the
			// auras are put back after the swap.
			RemoveAuras();
			foreach (NodeEffect ne in origNodeEffects)
				ne.SwapOwner();
			ApplyAuras();
			RefreshActiveStats();
		}

		// Back to the stats of its card class, without any effect.
		public void ResetStats()
		{
			// Requires the reference card for this class to be a Creature. Auras are left as they
			// are.
			Creature reference = CardManager.GetReferenceCard(CardClass) as Creature;
			persistentStats = reference.persistentStats.MakeCopy();
			persistentStats.SetCreature(this);
			timeLimitedEffects.Clear();
			RefreshActiveStats();
		}

		public void CheckData()
		{
			if (!destroyed)
				Customization.CheckCreatureStats(this);
		}

		public bool IsDestroyedIfTookDamage(int damage)
		{
			CreatureStats s = Active;
			// Example: a hit of 3 against toughness 1 adds 2. With damage 1, strength 2 and
			// stamina 1, 1 + 2 >= 3, so the hit destroys.
			int taken = Math.Max(0, damage - (s.toughness ?? 0));
			return (s.damageTaken ?? 0) + taken >= (s.strength ?? 0) + (s.stamina ?? 0);
		}

		public bool CanConquerStrongholdNode(Node node)
		{
			// canConquer must be true; null counts as no.
			return node is Stronghold && Active.canConquer == true && Customization.NodeOwner(node) != (Node.NodeOwner)owner;
		}

		// No effect of the game absorbs damage beyond toughness, which the stats already subtract.
		public bool HaveEffectsAbsorbDamage(int damage, out int absorbed)
		{
			absorbed = 0;
			return absorbed > 0;
		}

		public void GotStrength(int points)
		{
			if (AIExtensions.OkToFireEvents() && !AI_COPY)
				CreatureGotStrength(this, points);
		}

		public void TookDamage(int points)
		{
			// One trigger per point. The loop stops once a trigger has destroyed the creature.
			for (int i = 0; i < points && !destroyed; i++)
				Trigger(GameConstants.Trigger.TOOK_1PT_OF_DAMAGE);
		}

		public void WasHealed(int points)
		{
			if (AIExtensions.OkToFireEvents() && !AI_COPY)
				CreatureWasHealed(this, points);
		}

		public override void Trigger(GameConstants.Trigger trigger)
		{
			base.Trigger(trigger);
			if (trigger == GameConstants.Trigger.END_TURN && !destroyed)
				EndOfTurn();
		}

		// Time-limited effects and "cannot deal damage" last until the end of their owner's turn count runs out;
		// "destroyed at end of turn" counts every turn.
		private void EndOfTurn()
		{
			CreatureStats ps = persistentStats as CreatureStats;
			// Effect lengths and the damage ban count down only on the owner's turn.
			if (game != null && game.PlayerIDWithTurn == owner)
			{
				// Walks backwards, so RemoveAt does not skip the next entry.
				for (int i = timeLimitedEffects.Count - 1; i >= 0; i--)
				{
					if (--timeLimitedEffects[i].lengthInTurns <= 0)
						timeLimitedEffects.RemoveAt(i);
				}
				if (ps.cannotDealDamageForTurns > 0)
					ps.cannotDealDamageForTurns--;
			}
			// Rebuilt before a possible destruction, so Destroyed reads stats without the expired
			// effects.
			RefreshActiveStats();
			// Counts down at every end of turn, whoever's turn it is; null means none is
			// scheduled.
			if (ps.destroyedEndOfTurn != null && --ps.destroyedEndOfTurn <= 0)
				Destroyed();
		}

		// Off the board, not to the graveyard.
		public void Removed()
		{
			if (hostNode == null)
				return;
			// Leaves the node first, so REMOVED fires with the creature already off the board.
			HostNode = null;
			Trigger(GameConstants.Trigger.REMOVED);
			if (AIExtensions.OkToFireEvents() && !AI_COPY)
				CreatureWasRemovedFromBoard(this);
		}

		public override void Destroyed()
		{
			if (destroyed)
				return;
			// Read before leaving the node: off the board the active layer loses the node's
			// effects, which may set these values.
			CreatureStats s = Active;
			bool removeOnly = s.removeWhenDestroyed == true;
			int draw = s.drawCardsWhenDestroyed ?? 0;
			bool onBoard = hostNode != null;
			if (removeOnly)
			{
				Removed();
				destroyed = true;
			}
			else
			{
				HostNode = null;
				base.Destroyed();
			}
			// Fired on both paths, including when the creature is only removed.
			Trigger(GameConstants.Trigger.DESTROYED);
			// Losses and card draws count only for a creature that was on the board.
			if (onBoard && game != null)
			{
				game.Grid.RelayTriggerToAllCards(owner == Player.PLAYER_ID.P1 ? GameConstants.Trigger.P1_LOST_UNIT : GameConstants.Trigger.P2_LOST_UNIT);
				if (draw > 0)
					game.PlayController.DrawCards(owner, draw);
			}
		}

		public override object Clone()
		{
			return new Creature(this);
		}
	}
}
