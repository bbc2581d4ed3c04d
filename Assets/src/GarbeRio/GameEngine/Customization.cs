/*
 * Holds the game's rules as static methods: fight resolution, deployment and movement legality,
 * node conquest, turn start, card and ability costs, and ability target checks. ResolveFight runs
 * CheckFightResult twice. It applies the raw damage from the first run and raises FightEvent with
 * the toughness-reduced damage from the second. A move goes through CreatureMovedToNode, then
 * ConquerNode, then CreatureMovedToNodeEffect, which write ownership and exhaustion into
 * persistent stats and set NeedsUpdate on nodes. Events fire only when
 * AIExtensions.OkToFireEvents() is true. Affordability checks run a negative additive PlayerEffect
 * through Player.ApplyPlayerEffect.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace GarbeRio.GameEngine
{
	public class Customization
	{
		/// <summary>
		/// Each event starts with an empty delegate, so raising it with no subscribers does not
		/// throw. FightEvent passes the attacker, the toughness-reduced damage it received, the
		/// defender, and the damage the defender received.
		/// </summary>
		public static event Action<Creature, FightEventHelper, Creature, FightEventHelper> FightEvent = delegate {};
		public static event Action<Creature,Node,Node.NodeOwner> UnitMovedToNode = delegate {};

		/// <summary>
		/// PlayerEffectApplied raises one of these four events, chosen by the runtime type of
		/// whatever caused the effect.
		/// </summary>
		public static event Action<Player> PlayerReceivedEffectEvent = delegate {};
		public static event Action<Player, PlayerEffect, Node> PlayerReceivedEffectFromNodeEvent = delegate {};
		public static event Action<Player, PlayerEffect, Creature> PlayerReceivedEffectFromCreatureEvent = delegate {};
		public static event Action<Player, PlayerEffect, Spell> PlayerReceivedEffectFromSpellEvent = delegate {};

		/// <summary>
		/// Damage one creature receives in each of the three strike phases: quick for first
		/// strikers, normal, and slow for last strikers. It is a struct, so CheckForFightWinner
		/// takes it by ref to zero later phases in the caller's copy.
		/// </summary>
		public struct FightEventHelper
		{
			public int quick;
			public int normal;
			public int slow;

			public int Total
			{
				get { return quick + normal + slow; }
			}

			/// <summary>
			/// Subtracting toughness can push a phase negative, for example strike 2 against
			/// toughness 3 gives -1. Clamping to 0 stops negative damage from raising health or
			/// lowering Total.
			/// </summary>
			public void ClampNonNegative()
			{
				if(quick < 0)
				{
					quick = 0;
				}
				if(normal < 0)
				{
					normal = 0;
				}
				if(slow < 0)
				{
					slow = 0;
				}
			}
		}

		/// <summary>
		/// These flags are static, so every game shares them, and NewTurn reads them to pick the
		/// draw schedule. If tutorialGameStarted is true but no tutorial flag is set, the normal
		/// schedule still applies.
		/// </summary>
		public static bool tutorialGameStarted = false;
		public static bool tutorialOne = false;
		public static bool tutorialTwo= false;
		public static bool tutorialThree= false;

		/// <summary>
		/// NOT_OVER means both healths stayed above zero after every phase.
		/// </summary>
		public enum FIGHT_RESULT
		{
			ATTACKER_WINS,
			DEFENDER_WINS,
			TIE,
			NOT_OVER
		}

		//Call this when two creatures meet to fight.
		public static FIGHT_RESULT ResolveFight(Creature defender, Creature attacker)
		{
			// The first call's fight result is discarded; only its raw damage figures are kept for
			// ApplyFightEffects. Later phases in those figures are still zeroed by
			// toughness-reduced health, because CheckForFightWinner zeros the raw and reduced
			// copies together.
			FightEventHelper attackerDamage, defenderDamage;

		    CheckFightResult(attacker, defender, out attackerDamage, out defenderDamage, false);
		    FightEventHelper attackerDamageWT, defenderDamageWT;
		    // The second call returns the result and the toughness-reduced damage that FightEvent
		    // reports.
		    FIGHT_RESULT result = CheckFightResult(attacker, defender, out attackerDamageWT, out defenderDamageWT,true);
		    ApplyFightEffects(attacker, defender, attackerDamage, defenderDamage);

		    if(AIExtensions.OkToFireEvents()) {
		        FightEvent(attacker, attackerDamageWT, defender, defenderDamageWT);
		    }

		    return result;
		}

		/// <summary>
		/// Each side strikes in one phase only. It strikes quick if its acts-first flag equals
		/// true. Otherwise it strikes normal if its acts-last flag equals false, or slow if that
		/// flag equals true. Damage is the striker's StrikePower, and the reduced copy subtracts
		/// the target's toughness, with null counted as 0. Example: an acts-first attacker with
		/// StrikePower 4 against toughness 1 gives defenderDamage.quick 4 and
		/// defenderDamageWT.quick 3.
		/// </summary>
		public static FIGHT_RESULT CheckFightResult(Creature attacker, Creature defender, out FightEventHelper attackerDamage, out FightEventHelper defenderDamage, bool accountForToughness)
		{
			bool alwaysDoThis = true;
			CreatureStats defenderStats = defender.GetActiveStats() as CreatureStats;
			CreatureStats attackerStats = attacker.GetActiveStats() as CreatureStats;
			bool MultipleStrikeUsed = false;
			bool MultipleDefendUsed = false;
			attackerDamage = new FightEventHelper();
			defenderDamage = new FightEventHelper();

			FightEventHelper attackerDamageWT;
			attackerDamageWT = new FightEventHelper();
			FightEventHelper defenderDamageWT;
			defenderDamageWT = new FightEventHelper();
			
			// Acts-first takes precedence over acts-last. Once it is used, the flag below blocks
			// this side from also striking in the normal or slow phase.
			if(attackerStats.actsFirstWhenAttacking == alwaysDoThis)
			{
				defenderDamage.quick = attackerStats.StrikePower();
				defenderDamageWT.quick = defenderDamage.quick - (defenderStats.toughness ?? 0);
				MultipleStrikeUsed = true;
			}
			if(defenderStats.actsFirstWhenDefending == alwaysDoThis)
			{
				attackerDamage.quick = defenderStats.StrikePower();
				attackerDamageWT.quick = attackerDamage.quick - (attackerStats.toughness ?? 0);
				MultipleDefendUsed = true;
			}
			// The normal phase needs actsLastWhenAttacking to equal false exactly, while the slow
			// phase needs it to equal true.
			if(!MultipleStrikeUsed && attackerStats.actsLastWhenAttacking == false)
			{
				defenderDamage.normal = attackerStats.StrikePower();
				defenderDamageWT.normal = defenderDamage.normal - (defenderStats.toughness ?? 0);
			}
			if(!MultipleDefendUsed && defenderStats.actsLastWhenDefending == false)
			{
				attackerDamage.normal = defenderStats.StrikePower();
				attackerDamageWT.normal = attackerDamage.normal - (attackerStats.toughness ?? 0);

			}
			if(!MultipleStrikeUsed && attackerStats.actsLastWhenAttacking == alwaysDoThis)
			{
				defenderDamage.slow = attackerStats.StrikePower();
				defenderDamageWT.slow = defenderDamage.slow - (defenderStats.toughness ?? 0);
			}
			if(!MultipleDefendUsed && defenderStats.actsLastWhenDefending == alwaysDoThis)
			{
				attackerDamage.slow = defenderStats.StrikePower();
				attackerDamageWT.slow = attackerDamage.slow - (attackerStats.toughness ?? 0);
			}
			
			// All four figures are clamped before the winner check, so health is never raised by a
			// negative phase.
			defenderDamage.ClampNonNegative();
			attackerDamage.ClampNonNegative();
			defenderDamageWT.ClampNonNegative();
			attackerDamageWT.ClampNonNegative();
			// The winner is decided on the reduced damage only. Afterwards the raw figures may
			// also have their later phases zeroed.
			FIGHT_RESULT result = CheckForFightWinner(attackerStats, defenderStats, ref attackerDamage, ref defenderDamage, ref attackerDamageWT, ref defenderDamageWT);

			// This flag chooses whether the caller gets the raw or the toughness-reduced damage.
			// The fight result is the same either way.
			if (accountForToughness) {
				attackerDamage = attackerDamageWT;
				defenderDamage = defenderDamageWT;
			}

			return result;
		}

		/// <summary>
		/// Health is strength plus stamina minus damageTaken, with nulls as 0, and it drops phase
		/// by phase. If the fight is decided after the quick phase, the normal and slow damage is
		/// zeroed on both sides; if decided after normal, slow is zeroed. Example: attacker health
		/// 5, defender health 3, and the defender takes 3 quick damage, so the attacker wins and
		/// takes none of the defender's normal-phase strike.
		/// </summary>
		private static FIGHT_RESULT CheckForFightWinner(CreatureStats attacker, CreatureStats defender, ref FightEventHelper attackerDamage, ref FightEventHelper defenderDamage, ref FightEventHelper attackerDamageWT, ref FightEventHelper defenderDamageWT)
		{
			bool alwaysDoThis = true;
			FIGHT_RESULT result;
			int attackerHealth = (attacker.strength ?? 0) + (attacker.stamina ?? 0) - (attacker.damageTaken ?? 0);
			int defenderHealth = (defender.strength ?? 0) + (defender.stamina ?? 0) - (defender.damageTaken ?? 0);
			attackerHealth -= attackerDamageWT.quick;
			defenderHealth -= defenderDamageWT.quick;
			result = HealthsToFightResult(attackerHealth, defenderHealth);
			if(result != FIGHT_RESULT.NOT_OVER)
			{
				// Zeroing stops a creature that has already lost from striking back in a later
				// phase. The damage it would have dealt is also kept out of the raw figures
				// applied later.
				attackerDamageWT.normal = 0;
				defenderDamageWT.normal = 0;
				attackerDamageWT.slow = 0;
				defenderDamageWT.slow = 0;

				attackerDamage.normal = 0;
				defenderDamage.normal = 0;
				attackerDamage.slow = 0;
				defenderDamage.slow = 0;
			}
			// Health only goes down and damage is never negative, so a fight decided in an earlier
			// phase stays decided through this re-check.
			attackerHealth -= attackerDamageWT.normal;
			defenderHealth -= defenderDamageWT.normal;
			result = HealthsToFightResult(attackerHealth, defenderHealth);
			if(result != FIGHT_RESULT.NOT_OVER)
			{
				attackerDamageWT.slow = 0;
				defenderDamageWT.slow = 0;

				attackerDamage.slow = 0;
				defenderDamage.slow = 0;
			}
			attackerHealth -= attackerDamageWT.slow;
			defenderHealth -= defenderDamageWT.slow;
			// alwaysDestroys overrides all the phases and is checked even for a creature that died
			// earlier. Example: an alwaysDestroys attacker killed in the quick phase still sets
			// the defender's health to 0, giving TIE. If both sides have the flag, the result is
			// also TIE.
			if(attacker.alwaysDestroys == alwaysDoThis)
			{
				defenderHealth = 0;
			}
			if(defender.alwaysDestroys == alwaysDoThis)
			{
				attackerHealth = 0;
			}
			result = HealthsToFightResult(attackerHealth, defenderHealth);
			return result;
		}
		/// <summary>
		/// Health at or below zero counts as dead, so a creature left at exactly 0 loses.
		/// </summary>
		private static FIGHT_RESULT HealthsToFightResult(int attackerHealth, int defenderHealth)
		{
			FIGHT_RESULT result;
			if(attackerHealth <= 0 && defenderHealth <= 0)
			{
				result = FIGHT_RESULT.TIE;
			}
			else if(attackerHealth <= 0)
			{
				result = FIGHT_RESULT.DEFENDER_WINS;
			}
			else if(defenderHealth <= 0)
			{
				result = FIGHT_RESULT.ATTACKER_WINS;
			}
			else
			{
				result = FIGHT_RESULT.NOT_OVER;
			}
			return result;
		}

		/// <summary>
		/// Adds each side's total damage to its persistent damageTaken through ApplyAdditive with a
		/// diff object. The same diffStats is reused, so its damageTaken is overwritten before the
		/// second apply. Destruction here comes only from alwaysDestroys, read from active stats.
		/// CheckCreatureStats is where damage is compared against strength plus stamina.
		/// </summary>
		public static void ApplyFightEffects(Creature attacker, Creature defender, FightEventHelper attackerDamage, FightEventHelper defenderDamage)
		{
			bool alwaysDoThis = true;
			CreatureStats defenderStats = defender.GetPersistentStats() as CreatureStats;
			CreatureStats attackerStats = attacker.GetPersistentStats() as CreatureStats;

			CreatureStats diffStats = new CreatureStats();

			int changeInDamageTaken = attackerDamage.Total;
			diffStats.damageTaken = (int)changeInDamageTaken;
			attackerStats.ApplyAdditive(diffStats, true);

			changeInDamageTaken = defenderDamage.Total;
			diffStats.damageTaken = (int)changeInDamageTaken;
			defenderStats.ApplyAdditive(diffStats, true);

			// Both host nodes are flagged so their display and stats are refreshed.
			attacker.HostNode.NeedsUpdate = true;
			defender.HostNode.NeedsUpdate = true;
		
			if((attacker.GetActiveStats() as CreatureStats).alwaysDestroys == alwaysDoThis)
			{
				defender.Destroyed();
			}
			if((defender.GetActiveStats() as CreatureStats).alwaysDestroys == alwaysDoThis)
			{
				attacker.Destroyed();
			}
		}

		/// <summary>
		/// Reaching 60 or more domination ends the game with a Domination victory for this player.
		/// </summary>
		public static void CheckPlayerStatsForVictory(Game game, Player player)
		{
			//Check for victory via domination
			PlayerStats stats = player.GetPlayerStats() as PlayerStats;
			if(stats.domination >= 60)
			{
				game.GameOver(player.PlayerID, Game.VictoryType.Domination);
			}
		}

		/// <summary>
		/// A creature is destroyed once damageTaken reaches strength plus stamina, for example
		/// strength 2, stamina 1 and damage 3. These stats are nullable, so if any is null the
		/// lifted comparison is false and the creature stays.
		/// </summary>
		public static void CheckCreatureStats(Creature critter)
		{
			CreatureStats stats = critter.GetActiveStats() as CreatureStats;
			if(stats != null)
			{
				if(stats.damageTaken >= (stats.strength + stats.stamina))
				{
					critter.Destroyed();
				}
			}
		}

		/// <summary>
		/// A node is in the game unless its active outOfGame flag equals true.
		/// </summary>
		public static bool IsNodeInGame(Node node)
		{
			bool alwaysDoThis = true;
			NodeStats stats = node.GetActiveStats() as NodeStats;
			return !(stats.outOfGame == alwaysDoThis);
		}

		/// <summary>
		/// Reads persistent stats, unlike most checks in this class, which read active stats.
		/// </summary>
		public static bool IsPermanentDeploymentLocation(Node node)
		{
			bool alwaysDoThis = true;
			NodeStats stats = node.GetPersistentStats() as NodeStats;
			return stats.deployableForOwner == alwaysDoThis;
		}

        /// <summary>
        /// A flags enum, so reasons combine with |. CanDeployToNode adds the bit for every route
        /// that allowed the deployment.
        /// </summary>
        [FlagsAttribute]
		public enum DEPLOYABLE_REASON
		{
			NONE =				0,
			DEPLOYMENT_POINT =	0x01,
			DEPLOYMENT_STYLE =	0x02,
			DEPLOYMENT_EFFECT = 0x04,
			DEPLOYMENT_MODE =	0x08
		}

		/// <summary>
		/// Convenience overload that discards the reason.
		/// </summary>
		public static bool CanDeployToNode(Player.PLAYER_ID player, Creature critter, Node toNode)
		{
			DEPLOYABLE_REASON reason;
			return CanDeployToNode(player, critter, toNode, out reason);
		}

		/// <summary>
		/// An enemy or neutral stronghold is rejected at once. After that, every permission route
		/// sets returnBool and ORs in its reason bit. The routes are the per-player flags,
		/// owner-and-exhausts, plain owner, adjacency style, and deploying next to friendlies. An
		/// occupied node then forces false, but reason keeps its bits, so a result can carry
		/// DEPLOYMENT_POINT|DEPLOYMENT_MODE and still be false.
		/// </summary>
		public static bool CanDeployToNode(Player.PLAYER_ID player, Creature critter, Node toNode, out DEPLOYABLE_REASON reason)
		{
			bool trueBool = true;
			bool returnBool = false;
			reason = DEPLOYABLE_REASON.NONE;
			
			if((toNode as Stronghold) != null)
			{
				// PLAYER_ID is cast to NodeOwner, and enum casts match by underlying value.
				if(NodeOwner(toNode) != (Node.NodeOwner)player)
				{
					return false;
				}
			}

			NodeStats nodeStats = toNode.GetActiveStats() as NodeStats;
			if(player == Player.PLAYER_ID.P1)
			{
				if(nodeStats.deployableForP1 == trueBool)
				{
					returnBool = true;
					reason |= DEPLOYABLE_REASON.DEPLOYMENT_EFFECT;
				}
			}
			if(player == Player.PLAYER_ID.P2)
			{
				if(nodeStats.deployableForP2 == trueBool)
				{
					returnBool = true;
					reason |= DEPLOYABLE_REASON.DEPLOYMENT_EFFECT;
				}
			}
			// When deployableForOwnerButExhausts equals true, the plain deployableForOwner flag is
			// not checked at all. The owner then gets DEPLOYMENT_EFFECT rather than
			// DEPLOYMENT_POINT.
			if(nodeStats.deployableForOwnerButExhausts == trueBool)
			{
				if(((Node.NodeOwner)player == NodeOwner(toNode)))
				{
					returnBool = true;
					reason |= DEPLOYABLE_REASON.DEPLOYMENT_EFFECT;
				}
			}
			else if(nodeStats.deployableForOwner == trueBool)
			{
				if((Node.NodeOwner)player == NodeOwner(toNode))
				{
					returnBool = true;
					reason |= DEPLOYABLE_REASON.DEPLOYMENT_POINT;
				}
			}

			// Creatures with this deployment style may also be placed next to any neighbouring
			// node that is an owned deployment point, judged by that neighbour's active stats.
			if(critter.deployment == Creature.DEPLOYMENT_STYLE.ADJACENT_TO_DEPLOYMENT)
			{
				List<Node> adjNodes = toNode.Grid.AdjacentNodesTo(toNode);
				foreach(Node node in adjNodes)
				{
					NodeStats stats = node.GetActiveStats() as NodeStats;
					if (stats.deployableForOwner == trueBool) {
						if((Node.NodeOwner)player == NodeOwner(node))
						{
							returnBool = true;
							reason |= DEPLOYABLE_REASON.DEPLOYMENT_STYLE;
						}
					}
				}
			}

			// The friendly check compares neighbour cards with critter.Owner, not with the player
			// argument.
			if(CanDeployNextToFriendlies(critter.Game, player))
			{
				List<Node> adjNodes = toNode.Grid.AdjacentNodesTo(toNode);
				foreach (Node node in adjNodes)
				{
					if (node.Card != null)
					{
						if (node.Card.Owner == critter.Owner)
						{
							returnBool = true;
							reason |= DEPLOYABLE_REASON.DEPLOYMENT_MODE;
						}
					}
				}
			}
			// The occupancy check runs last so that it overrides every route above.
			if(toNode.Card != null)
			{
				returnBool = false;
			}

			return returnBool;
		}

		/// <summary>
		/// Active owner of the node, falling back to NEUTRAL when controlledBy is unset.
		/// </summary>
		public static Node.NodeOwner NodeOwner(Node node)
		{
			NodeStats stats = node.GetActiveStats() as NodeStats;
			return stats.controlledBy ?? Node.NodeOwner.NEUTRAL;
		}
		
		/// <summary>
		/// Same as NodeOwner, but reads persistent stats.
		/// </summary>
		public static Node.NodeOwner NodePersistentOwner(Node node)
		{
			NodeStats stats = node.GetPersistentStats() as NodeStats;
			return stats.controlledBy ?? Node.NodeOwner.NEUTRAL;
		}

		public static bool IsNodePassableForPlayer(Node n, Player.PLAYER_ID? playerID)
		{
			NodeStats stats = n.GetActiveStats() as NodeStats;
			Node.NodeOwner? owner = stats.controlledBy;
			// GetValueOrDefault returns the enum's default for a null owner, which could match a
			// player's value. The owner != null test stops an unowned node from counting as
			// passable.
			return owner.GetValueOrDefault() == (Node.NodeOwner)playerID && owner != null;
		}

		/// <summary>
		/// The checks run in this order: null critter, inactive node, less than one movement point
		/// left, exhausted, damaged while not allowed to move damaged, own card on the node, no
		/// host node, distance not 1. Example: movementPoints 2 with 1 used leaves 1, which passes;
		/// 2 used leaves 0, which fails. A node holding an opponent's card is not refused here.
		/// </summary>
		public static bool CanEnterNode(Creature critter, Node node)
		{
			bool alwaysDoThis = true;
			if(critter == null)
			{
				return false;
			}

			CreatureStats creatureStats = critter.GetActiveStats() as CreatureStats;
			NodeStats nodeStats = node.GetActiveStats() as NodeStats;
			int dist;
			
			if(nodeStats.inactive == alwaysDoThis)
			{
				return false;
			}
			// If either movement value is null, the lifted subtraction gives null and the
			// comparison is false, so this check does not block.
			if((creatureStats.movementPoints - creatureStats.movementPointsUsed) < 1)
			{
				return false;
			}
			
			if(creatureStats.exhausted == alwaysDoThis)
			{
				return false;
			}
			
			// Only an explicit false blocks a damaged creature.
			if (creatureStats.canMoveWhileDamaged == false)
			{
				if (creatureStats.damageTaken > 0)
				{
					return false;
				}
			}
			if(node.Card != null)
			{
				if(node.Card.Owner == critter.Owner)
				{
					return false;
				}
			}
			//Check distance from current Node
			if(critter.HostNode == null)
			{
				return false;
			}

			dist = critter.HostNode.Grid.GetDistanceBetweenNodes(critter.HostNode, node);
			if(dist != 1)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// A conquering creature deployed onto a stronghold whose persistent owner is the opponent
		/// ends the game at once with a Conquer victory. Otherwise it claims the node if its owner
		/// does not already hold it, and fires CONQUERED. Creatures that cannot conquer only mark
		/// the node for update.
		/// </summary>
		public static void CreatureDeployedToNode(Creature critter, Node node)
		{
			bool alwaysDoThis = true;
			CreatureStats critterStats = critter.GetActiveStats() as CreatureStats;
			if(critterStats.canConquer == alwaysDoThis)
			{
				if(node as Stronghold != null)
				{
					Node.NodeOwner? owner = (node.GetPersistentStats() as NodeStats).controlledBy;
					// The owner != null test is needed because GetValueOrDefault turns a null
					// owner into the enum's default value.
					if(owner.GetValueOrDefault() == (Node.NodeOwner)Game.OpponentOfPlayerID(critter.Owner) && owner != null)
					{
						critter.Game.GameOver(critter.Owner, Game.VictoryType.Conquer);
						node.NeedsUpdate = true;
						return;
					}
				}
				Node.NodeOwner? nodeOwner = (node.GetPersistentStats() as NodeStats).controlledBy;
				if(nodeOwner.GetValueOrDefault() != (Node.NodeOwner)critter.Owner || nodeOwner == null)
				{
					(node.GetPersistentStats() as NodeStats).controlledBy = (Node.NodeOwner)critter.Owner;
					critter.Trigger(GameConstants.Trigger.CONQUERED);
				}
			}
		
			node.NeedsUpdate = true;
		}

		/// <summary>
		/// A destroyed creature is ignored. Otherwise the event, then conquest, then movement
		/// bookkeeping run in that order.
		/// </summary>
		public static void CreatureMovedToNode(Game game, Creature critter, Node node)
		{
			if(critter.IsDestroyed)
			{
				return;
			}
			
			// The owner is read before ConquerNode changes controlledBy, so UnitMovedToNode
			// reports the node's previous owner.
			Node.NodeOwner owner = NodeOwner(node);
			if(AIExtensions.OkToFireEvents()) {
			    UnitMovedToNode(critter, node, owner);
			}
			
			ConquerNode(node, critter);
			
			CreatureMovedToNodeEffect(critter, node);
		}

		/// <summary>
		/// Increments persistent movementPointsUsed and marks the creature exhausted once used
		/// reaches movementPoints. Example with 2 points: the first move sets used to 1 and leaves
		/// it fresh; the second sets used to 2 and exhausts it. A null used count is left null and
		/// skips the exhaustion check.
		/// </summary>
		public static void CreatureMovedToNodeEffect(Creature critter, Node node)
		{
			CreatureStats persistStats = critter.GetPersistentStats() as CreatureStats;
			if(persistStats.movementPointsUsed != null)
			{
				persistStats.movementPointsUsed = persistStats.movementPointsUsed.Value + 1;
			}

			// The increment went to persistent stats, so active stats are refreshed before the
			// comparison reads them.
			critter.RefreshActiveStats();
			CreatureStats activeStats = critter.GetActiveStats() as CreatureStats;
			//This takes care of moving a unit for multiple movement. It doesn't check for tile costs over 1.
			if(activeStats.movementPointsUsed != null && activeStats.movementPoints != null)
			{
				if(activeStats.movementPointsUsed >= activeStats.movementPoints)
				{
					persistStats.exhausted = true;
				}
			}
			
			critter.HostNode.NeedsUpdate = true;
			node.NeedsUpdate = true;
		}

		/// <summary>
		/// Same event and conquest as a normal move, but no movement points are spent and the
		/// creature is not exhausted.
		/// </summary>
		public static void CreatureMovedWithAbilityToNode(Game game, Creature critter, Node node)
		{
			if(critter.IsDestroyed)
			{
				return;
			}
			
			Node.NodeOwner owner = NodeOwner(node);
			if(AIExtensions.OkToFireEvents()) {
			    UnitMovedToNode(critter, node, owner);
			}
			ConquerNode(node, critter);
			
			node.NeedsUpdate = true;
		}

		/// <summary>
		/// For a conquering creature on a stronghold its owner does not persistently hold, the game
		/// ends and the method returns without changing ownership. Otherwise CONQUERED fires when
		/// the active owner differs, and the persistent controlledBy is set. The stronghold test
		/// uses the persistent owner, while the trigger test uses the active owner captured at the
		/// start.
		/// </summary>
		public static void ConquerNode(Node node, Creature critter)
		{
			bool alwaysDoThis = true;
			CreatureStats critterStats = critter.GetActiveStats() as CreatureStats;
			Node.NodeOwner owner = NodeOwner(node);

			if(node as Stronghold != null)
			{
				Node.NodeOwner? nodeOwner = (node.GetPersistentStats() as NodeStats).controlledBy;
				if(nodeOwner.GetValueOrDefault() != (Node.NodeOwner)critter.Owner || nodeOwner == null)
				{
					if(critterStats.canConquer == alwaysDoThis)
					{
						critter.Game.GameOver(critter.Owner, Game.VictoryType.Conquer);
						return;
					}
				}
			}
			
			if((Node.NodeOwner)critter.Owner != owner)
			{
				if(critterStats.canConquer == alwaysDoThis)
				{
					critter.Trigger(GameConstants.Trigger.CONQUERED);
				}
			}
			
			// Creatures without canConquer leave ownership unchanged and only mark the node.
			if(critterStats.canConquer == alwaysDoThis)
			{
				(node.GetPersistentStats() as NodeStats).controlledBy = (Node.NodeOwner)critter.Owner;
			}
			
			node.NeedsUpdate = true;
		}

		/// <summary>
		/// Attacking is treated as using up the creature for the turn.
		/// </summary>
		public static void CreatureFinishedAttack(Creature critter)
		{
			//When a unit finishes an attack, it should be exhausted.
			ExhaustCreature(critter);
		
			critter.HostNode.NeedsUpdate = true;
		}

		/// <summary>
		/// Sets the persistent exhausted flag. NewTurn clears it for the cards of the player whose
		/// turn begins.
		/// </summary>
		public static void ExhaustCreature(Creature critter)
		{
			CreatureStats critterStats = critter.GetPersistentStats() as CreatureStats;
			critterStats.exhausted = true;
			critter.HostNode.NeedsUpdate = true;
		}

		/// <summary>
		/// Scans every grid cell. Each card owned by the player whose turn it is has its
		/// exhaustion, its movement used and its ability's per-turn flag reset. Every node, empty
		/// or not, then gets that player's player effects. The card draws and resource grants for
		/// the turn follow.
		/// </summary>
		public static void NewTurn(Game game, int turnNumber)
		{
			Player player = game.PlayerWithTurn();
			Node n;
			Node[,] nodes = game.Grid.Nodes;
			int numRows = nodes.GetLength(0);
			int numCols = nodes.GetLength(1);
			for(int i = 0; i < numRows; i++)
			{
				for(int j = 0; j < numCols; j++)
				{
					n = nodes[i,j];
					if(n.Card != null && n.Card.Owner == player.PlayerID)
					{
						CreatureStats stats = n.Card.GetPersistentStats() as CreatureStats;
						stats.exhausted = false;
						stats.movementPointsUsed = 0;
						if(n.Card.Ability != null)
						{
							n.Card.Ability.usedThisTurn = false;
						}
						// The triggered ability's per-turn flag is reset only for cards whose
						// class matches 128 according to Card.AreSameClass.
						if(Card.AreSameClass(n.Card.CardClass, 128))
						{
							if(n.Card.TriggeredAbility != null)
							{
								n.Card.TriggeredAbility.usedThisTurn = false;
							}
						}
						n.NeedsUpdate = true;
					}
					n.ApplyPlayerEffectsForPlayer(game, player);
					n.NeedsUpdate = true;
				}
			}

				
			// Normal schedule: turn 1 draws 7. Turn 2 draws 1 through the unbraced if, which
			// governs only the next line, then 7 more, for 8, plus one resource. Every later turn
			// draws 1.
			if(!tutorialGameStarted || (!tutorialOne && !tutorialTwo && !tutorialThree)){
				
				if(turnNumber != 1)
				game.PlayController.DrawCards(player.PlayerID, 1);
				//Draw cards
				if(turnNumber == 1)
				{
					game.PlayController.DrawCards(player.PlayerID, 7);
				}
				if(turnNumber == 2)
				{
					game.PlayController.DrawCards(player.PlayerID, 7);
					player.ApplyPlayerEffect(CreateResourceChange(1,0), player, false);
				}
				
			}else{
				// Tutorial schedule: tutorialThree's turn 1 grants one resource and skips the
				// draw. tutorialOne skips draws on turns 1 and 3, and tutorialTwo on turns 1, 3, 7
				// and 9. Other turns draw 1.
				if(tutorialThree && turnNumber == 1) {
					player.ApplyPlayerEffect(CreateResourceChange(1,0), player, false);
				} else if(!((tutorialOne && turnNumber == 1) || (tutorialOne && turnNumber == 3) ||
				   (tutorialTwo && turnNumber == 1) || (tutorialTwo && turnNumber == 3) ||
				   (tutorialTwo && turnNumber == 7) || (tutorialTwo && turnNumber == 9))) {
					game.PlayController.DrawCards(player.PlayerID, 1);
				}
				// In any tutorial, P2 gains one resource on turn 2.
				if( turnNumber == 2 && player.PlayerID == Player.PLAYER_ID.P2){
					player.ApplyPlayerEffect(CreateResourceChange(1,0), player, false);
				}
			}
		}

		/// <summary>
		/// AI copies of the game raise nothing. The event is chosen by the runtime type of
		/// causedBy. A Player or a Hero raises the general event, which does not carry the effect.
		/// Any other cause, including null, raises nothing.
		/// </summary>
		public static void PlayerEffectApplied(Game game, Player.PLAYER_ID playerID, PlayerEffect pe, object causedBy)
		{
		    if(!AIExtensions.OkToFireEvents() || game.AI_COPY) {
		        return;
		    }
		    Player player = game.PlayerWithID(playerID);
			if(causedBy is Node)
			{
				PlayerReceivedEffectFromNodeEvent(player, pe, causedBy as Node);
			}
			else if(causedBy is Creature)
			{
				PlayerReceivedEffectFromCreatureEvent(player, pe, causedBy as Creature);
			}
			else if(causedBy is Spell)
			{
				PlayerReceivedEffectFromSpellEvent(player, pe, causedBy as Spell);
			}
			else if((causedBy is Player) || (causedBy is Hero))
			{
				PlayerReceivedEffectEvent(player);
			}
		}

		/// <summary>
		/// Creatures are checked with a check-only deploy cost and spells through CanActivateSpell.
		/// Both use card.Owner, and any other card type returns false.
		/// </summary>
		public static bool CanHandCardBePlayed(Game game, Card card, Player.PLAYER_ID player)
		{
			bool result = false;
			if(card as Creature != null)
			{
				result = PlayerDeploysCreature(game, card.Owner, card as Creature, true);
			}
			else if(card as Spell != null)
			{
				result = CanActivateSpell(game, card.Owner, card as Spell);
			}
			return result;
		}

		/// <summary>
		/// Total cost is the base resource cost plus the faction-reduced loyalty cost.
		/// </summary>
		public static int CardTotalResourceCost(Game game, Card card, Player.PLAYER_ID player)
		{
			return card.ResourceCost + CalculateLoyaltyCost(game, card, player);
		}
		
		/// <summary>
		/// Loyalty cost drops by one for each grid card of the same faction belonging to the
		/// player. It drops by one more if the hero shares the card's faction or is PRIMAL,
		/// DOMINION or NETHER, and it never goes below 0. Example: LoyaltyCost 3, one same-faction
		/// card on the grid, and a matching hero gives 3 - 2 = 1. With no game, the unreduced cost
		/// is returned.
		/// </summary>
		public static int CalculateLoyaltyCost(Game game, Card card, Player.PLAYER_ID player)
		{
			if (game == null) {
				return card.LoyaltyCost;
			}

			int numberOfCards = game.Grid.NumberOfCardsOfFaction(card.Faction, player);

			if(game.PlayerWithID(player).HeroCard.Faction == card.Faction || game.PlayerWithID(player).HeroCard.Faction == GameConstants.Faction.PRIMAL
				|| game.PlayerWithID(player).HeroCard.Faction == GameConstants.Faction.DOMINION || game.PlayerWithID(player).HeroCard.Faction == GameConstants.Faction.NETHER){
				numberOfCards++;
			}
			
			int loyaltyCost = card.LoyaltyCost;
			
			loyaltyCost -= numberOfCards;
			
			if(loyaltyCost < 0)
			{
				loyaltyCost = 0;
			}
			
			return loyaltyCost;
		}

		public static bool PlayerDeploysCreature(Game game, Player.PLAYER_ID player, Creature critter, bool onlyCheckIfCanDeploy)
		{
			if(critter == null)
			{
				throw new Exception("Critter is null");
			}
			
			if(game == null)
			{
				throw new Exception("Game is null");
			}
			
			int cost = critter.ResourceCost;
			
			int loyaltyCost = CalculateLoyaltyCost(game, critter, player);
			
			cost += loyaltyCost;
			
			// Any of the three free-play stats being active makes the deployment cost 0, including
			// deploy-next-to-friendlies.
			if(CanDeployNextToFriendlies(game, player) || CanPlayCardForFree(game, player) || CanDeployUnitForFree(game, player))
			{
				cost = 0;
			}
			
			// The cost is charged as an additive PlayerStats of (-cost, 0). The check-only flag is
			// passed straight to ApplyPlayerEffect, and its bool result is returned.
			PlayerEffect costEffect = new PlayerEffect();
			costEffect.type = PlayerEffect.TYPE.ADDITIVE;
			costEffect.pEffect = new PlayerStats(-cost, 0);
			bool autoPass = game.PlayerWithID(player).ApplyPlayerEffect(costEffect, critter, onlyCheckIfCanDeploy);
			
			return autoPass;
		}

		/// <summary>
		/// This stat and the two below are active while set and at 0 or more. PlayerMadeMove counts
		/// them down and stops at -1, so a value of n lasts n + 1 moves. Example: nextCardFree 1
		/// stays active, drops to 0 and stays active, then drops to -1 and ends.
		/// </summary>
		public static bool CanDeployNextToFriendlies(Game game, Player.PLAYER_ID player)
		{
			PlayerStats stats = game.PlayerWithID(player).GetPlayerStats() as PlayerStats;
			int? deployables = stats.deployAdjacentFriendlies;
			return deployables != null && !(deployables < 0);
		}

		public static bool CanPlayCardForFree(Game game, Player.PLAYER_ID player)
		{
			PlayerStats stats = game.PlayerWithID(player).GetPlayerStats() as PlayerStats;
			int? cardsFree = stats.nextCardFree;
			return cardsFree != null && !(cardsFree < 0);
		}

		public static bool CanDeployUnitForFree(Game game, Player.PLAYER_ID player)
		{
			PlayerStats stats = game.PlayerWithID(player).GetPlayerStats() as PlayerStats;
			int? creaturesFree = stats.deployUnitsForFree;
			return creaturesFree != null && !(creaturesFree < 0);
		}

		/**
		* This function should be called whenever a player moves a piece on the grid. It decrements
		* any duration player stats.
		**/
		public static void PlayerMadeMove(Game game)
		{
			// Counts down only deployAdjacentFriendlies and nextCardFree, for both players, on
			// every move. The countdown stops at -1.
			PlayerStats p1Stats = game.PlayerWithID(Player.PLAYER_ID.P1).GetPlayerStats() as PlayerStats;
			PlayerStats p2Stats = game.PlayerWithID(Player.PLAYER_ID.P2).GetPlayerStats() as PlayerStats;
			
			if(p1Stats.deployAdjacentFriendlies != null && p1Stats.deployAdjacentFriendlies > -1)
			{
				if(p1Stats.deployAdjacentFriendlies != null)
				{
					p1Stats.deployAdjacentFriendlies = p1Stats.deployAdjacentFriendlies.Value - 1;
				}
			}
			if(p1Stats.nextCardFree != null && p1Stats.nextCardFree > -1)
			{
				if(p1Stats.nextCardFree != null)
				{
					p1Stats.nextCardFree = p1Stats.nextCardFree.Value - 1;
				}
			}

			if(p2Stats.deployAdjacentFriendlies != null && p2Stats.deployAdjacentFriendlies > -1)
			{
				if(p2Stats.deployAdjacentFriendlies != null)
				{
					p2Stats.deployAdjacentFriendlies = p2Stats.deployAdjacentFriendlies.Value - 1;
				}
			}
			if(p2Stats.nextCardFree != null && p2Stats.nextCardFree > -1)
			{
				if(p2Stats.nextCardFree != null)
				{
					p2Stats.nextCardFree = p2Stats.nextCardFree.Value - 1;
				}
			}
		}
		
		/// <summary>
		/// The cast assumes the variables are CreatureStats. Only an explicit true counts.
		/// </summary>
		public static bool CanCreatureBeTargeted(CreatureVariables critterVars)
		{
			bool alwaysDoThis = true;
			CreatureStats stats = critterVars as CreatureStats;
			return stats.canBeTargeted == alwaysDoThis;
		}

		public static bool CanCreatureReceiveEffect(CreatureVariables critterVars)
		{
			bool alwaysDoThis = true;
			CreatureStats stats = critterVars as CreatureStats;
			return stats.canReceiveEffects == alwaysDoThis;
		}
		
		/// <summary>
		/// An exhausting ability exhausts its creature only while that creature is alive and on the
		/// board. Spells and heroes are not affected.
		/// </summary>
		public static void PlayerUsesCardAbility(Card card)
		{
			if(card.Ability.exhausts && card as Creature != null && !card.IsDestroyed && (card as Creature).HostNode != null)
			{
				CreatureStats stats = ((card as Creature).GetPersistentStats() as CreatureStats);
				stats.exhausted = true;
				(card as Creature).HostNode.NeedsUpdate = true;
			}
		}

		/// <summary>
		/// Check-only payment, with no card given as the cause.
		/// </summary>
		public static bool CanPlayerPay(Game game, Player.PLAYER_ID playerID, int resources, int domination)
		{
			PlayerEffect pe = CreateResourceChange(-resources, -domination);
			bool autoPass = game.PlayerWithID(playerID).ApplyPlayerEffect(pe, null, true);
			return autoPass;
		}

		/// <summary>
		/// The target player is chosen by targetType. The ability can be used only if that player's
		/// graveyard holds at least as many cards as the effect removes.
		/// </summary>
		public static bool CanRemoveCardsFromDiscard(Card card)
		{
			Player target = null;
			if(card.Ability.targetType == Ability.TARGET.PLAYER)
			{
				target = card.Game.PlayerWithID(card.Owner);
			}
			else if(card.Ability.targetType == Ability.TARGET.OPPONENT)
			{
				target = card.Game.PlayerWithID(Game.OpponentOfPlayerID(card.Owner));
			}
			if(card.Ability.pEffect.removeDiscardedCards > target.GraveyardSize)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Same rule as above, for the number of cards shuffled back into the deck.
		/// </summary>
		public static bool CanRemoveCardsFromDiscardWithShuffle(Card card)
		{
			Player target = null;
			if(card.Ability.targetType == Ability.TARGET.PLAYER)
			{
				target = card.Game.PlayerWithID(card.Owner);
			}
			else if(card.Ability.targetType == Ability.TARGET.OPPONENT)
			{
				target = card.Game.PlayerWithID(Game.OpponentOfPlayerID(card.Owner));
			}
			if(card.Ability.pEffect.shuffleDiscardedCardsToDeck > target.GraveyardSize)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Also refuses when the target's hand already holds 8 or more cards.
		/// </summary>
		public static bool CanDrawDiscardedCards(Card card)
		{
			Player target = null;
			if(card.Ability.targetType == Ability.TARGET.PLAYER)
			{
				target = card.Game.PlayerWithID(card.Owner);
			}
			else if(card.Ability.targetType == Ability.TARGET.OPPONENT)
			{
				target = card.Game.PlayerWithID(Game.OpponentOfPlayerID(card.Owner));
			}
			if(card.Ability.pEffect.drawDiscardedCards > target.GraveyardSize)
			{
				return false;
			}
			if(target.HandSize >= 8)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Passing false for selectPlayer forces the card owner's graveyard whatever the target
		/// type. The result is whether that graveyard has a creature on top.
		/// </summary>
		public static bool CanGetTopCreatureOfGraveyard(Card card, bool selectPlayer)
		{
			Player graveyardPlayer = null;
			if(card.Ability.targetType == Ability.TARGET.TOP_CREATURE_IN_PLAYERS_DISCARD || selectPlayer == false)
			{
				graveyardPlayer = card.Game.PlayerWithID(card.Owner);
			}
			else if(card.Ability.targetType == Ability.TARGET.TOP_CREATURE_IN_OPPONENTS_DISCARD)
			{
				graveyardPlayer = card.Game.PlayerWithID(Game.OpponentOfPlayerID(card.Owner));
			}
			Creature returnedCritter = graveyardPlayer.GetTopCreatureFromGraveyard();
			if(returnedCritter == null)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Checks run in order: ability allowed, exhaustion for exhausting abilities,
		/// once-per-game, once-per-turn. The first matching discard-effect check then decides the
		/// result and returns at once, so later target checks are skipped for those effects.
		/// </summary>
		public static bool CreatureCanActivateAbility(Creature critter)
		{
			bool alwaysDoThis = true;
			Ability ability = critter.Ability;
			if((critter.GetActiveStats() as CreatureStats).canUseAbility == false)
			{
				return false;
			}
			if(ability.exhausts)
			{
				if((critter.GetActiveStats() as CreatureStats).exhausted == alwaysDoThis)
				{
					return false;
				}
			}
			if(ability.oncePerGame)
			{
				if(ability.usedThisGame)
				{
					return false;
				}
			}
			if(ability.oncePerTurn)
			{
				if(ability.usedThisTurn)
				{
					return false;
				}
			}
			if(ability.pEffect != null)
			{
				PlayerEffect pe = ability.pEffect;
				if(pe.removeDiscardedCards > 0)
				{
					return CanRemoveCardsFromDiscard(critter);
				}
				if(pe.shuffleDiscardedCardsToDeck > 0)
				{
					return CanRemoveCardsFromDiscardWithShuffle(critter);
				}
				if(pe.drawDiscardedCards > 0)
				{
					return CanDrawDiscardedCards(critter);
				}
			}
			// Both of these ability types need a creature in the owner's own graveyard.
			if(ability as Ability_DeployToConqueredNode != null)
			{
				return CanGetTopCreatureOfGraveyard(critter, false);
			}
			if(ability as Ability_AnimatedPortal != null)
			{
				return CanGetTopCreatureOfGraveyard(critter, false);
			}

			if(ability.targetType == Ability.TARGET.TOP_CREATURE_IN_PLAYERS_DISCARD || ability.targetType == Ability.TARGET.TOP_CREATURE_IN_OPPONENTS_DISCARD)
			{
				return CanGetTopCreatureOfGraveyard(critter, true);
			}
			// A damaged-creature target needs at least one creature anywhere on the grid with
			// damage.
			if(ability.targetType == Ability.TARGET.ANY_DAMAGED_CREATURE)
			{
				List<Creature> list = critter.Game.Grid.GetAllCreaturesWithCondition(delegate (Creature creature) {
						return creature.DamageTaken > 0;
				});
				if(list.Count == 0)
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// A hero without an ability can never activate. Otherwise only the once-per-game and
		/// once-per-turn limits apply.
		/// </summary>
		public static bool HeroCanActivateAbility(Hero hero)
		{
			if(hero.Ability == null)
			{
				return false;
			}
			if(hero.Ability.oncePerGame)
			{
				if(hero.Ability.usedThisGame)
				{
					return false;
				}
			}
			if(hero.Ability.oncePerTurn)
			{
				if(hero.Ability.usedThisTurn)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Requires ownership, the player's turn, affordability (spells become free while
		/// nextCardFree is active), a valid sacrifice when one is needed, the per-type activation
		/// gate, and the discard and damaged-creature gates. useAbility holds the negated gate, so
		/// true means blocked. Spells have no per-type gate.
		/// </summary>
		public static bool CanActivateAbility(Game game, Player.PLAYER_ID playerID, Card card)
		{
			if(card.Ability == null)
			{
				return false;
			}
			if(card.Owner != playerID)
			{
				return false;
			}
			if(game.PlayerIDWithTurn != playerID)
			{
				return false;
			}
			bool hasResources = CanPlayerPay(game, card.Owner, card.Ability.TotalResourceCost(), card.Ability.dominationCost);
			if(card as Spell != null)
			{
				if(CanPlayCardForFree(game, playerID))
				{
					hasResources = true;
				}
			}
			bool hasSacrifice = true;
			if(card.Ability.requiresSacrifice)
			{
				// Counts every grid card that would be a valid sacrifice, and at least one is
				// needed.
				int numAdj = game.Grid.NumberOfCardsWithCondition(delegate(Card nodeCard) {
					return ValidateSacrificeTarget(game, card, nodeCard);
				});
				if(numAdj < 1)
				{
					hasSacrifice = false;
				}
			}
			bool useAbility = false;
			if(card as Hero != null)
			{
				useAbility = !HeroCanActivateAbility(card as Hero);
			}
			else if(card as Creature != null)
			{
				useAbility = !CreatureCanActivateAbility(card as Creature);
			}
			if(card.Ability.pEffect != null && card.Ability.pEffect.removeDiscardedCards > 0)
			{
				if(!CanRemoveCardsFromDiscard(card))
				{
					return false;
				}
			}
			if(card.Ability.targetType == Ability.TARGET.ANY_DAMAGED_CREATURE)
			{
				List<Creature> list = card.Game.Grid.GetAllCreaturesWithCondition(delegate (Creature creature) {
						return creature.DamageTaken > 0;
				});
				if(list.Count == 0)
				{
					return false;
				}
			}
			
			return hasResources && !useAbility && hasSacrifice;
		}
		
		/// <summary>
		/// Writes the loyalty-adjusted cost into the spell's ability.resourceCost before checking.
		/// Later TotalResourceCost calls see this value, which reflects the board at the moment of
		/// the check.
		/// </summary>
		public static bool CanActivateSpell(Game game, Player.PLAYER_ID playerID, Spell spell)
		{
			int cost = spell.ResourceCost + CalculateLoyaltyCost(game, spell, spell.Owner);
			spell.Ability.resourceCost = cost;
			return CanActivateAbility(game, playerID, spell);
		}
		
		/// <summary>
		/// Charges the cost for real, passing false as the check-only flag and the card as the
		/// cause.
		/// </summary>
		public static bool AbilityActivationCost(Game game, Card card, Player.PLAYER_ID playerID)
		{
			PlayerEffect pe = CreateResourceChange(-card.Ability.TotalResourceCost(), -card.Ability.dominationCost);
			bool autoPass = game.PlayerWithID(playerID).ApplyPlayerEffect(pe, card, false);
			return autoPass;
		}
		
		/// <summary>
		/// Additive effect, so negative arguments are costs and positive ones are gains.
		/// </summary>
		public static PlayerEffect CreateResourceChange(int resources, int domination)
		{
			return new PlayerEffect() { type = PlayerEffect.TYPE.ADDITIVE, pEffect = new PlayerStats(resources, domination)};
		}
		
		/// <summary>
		/// Dispatches on the ability's target type. Creature targets need the target to be a
		/// Creature and node targets need a Node. Types that pick their own targets return false,
		/// and unlisted types fall through to true.
		/// </summary>
		public static bool ValidateAbilityTarget(Game game, Player.PLAYER_ID playerID, Card card, object target)
		{
			Player.PLAYER_ID? targetPlayer = card.Ability.GetTargetPlayer();
			Creature targetCreature = target as Creature;
			CreatureStats targetStats = null;
			Node targetNode = target as Node;
			Creature selectedSacrifice = card.Ability.chosenSacrifice as Creature;
			int distance = 0;
			if(targetCreature != null)
			{
				targetStats = targetCreature.GetActiveStats() as CreatureStats;
			}

			switch (card.Ability.targetType)
			{
				// The target must be targetable, at distance 1 from the card's host node, and
				// owned by the ability's target player.
				case Ability.TARGET.SINGLE_ADJACENT_FRIENDLY:
				case Ability.TARGET.SINGLE_ADJACENT_ENEMY:
					if(targetStats.canBeTargeted == false)
					{
						return false;
					}
					distance = game.Grid.GetDistanceBetweenNodes((card as Creature).HostNode, targetCreature.HostNode);
					if(distance != 1)
					{
						return false;
					}
					if(targetCreature.Owner != targetPlayer || targetPlayer == null)
					{
						return false;
					}
					return true;

				case Ability.TARGET.ANY_ADJACENT_UNIT:
					if(targetStats.canBeTargeted == false)
					{
						return false;
					}
					distance = game.Grid.GetDistanceBetweenNodes((card as Creature).HostNode, targetCreature.HostNode);
					if(distance != 1)
					{
						return false;
					}
					return true;

				// The node's active owner must be the target player, and the node must be empty.
				case Ability.TARGET.FRIENDLY_NODE:
				case Ability.TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD:
					if(targetNode == null)
					{
						return false;
					}
					if(NodeOwner(targetNode) != (Node.NodeOwner)targetPlayer)
					{
						return false;
					}
					if(targetNode.Card != null)
					{
						return false;
					}
					return true;
				
				// Strongholds are excluded. Occupied nodes are refused when onlyEmptyNodes is
				// true. The active owner must match the target player.
				case Ability.TARGET.NEUTRAL_NODE:
				case Ability.TARGET.ENEMY_NODE:
					if(targetNode == null)
					{
						return false;
					}
					if(targetNode as Stronghold != null)
					{
						return false;
					}
					if(card.Ability.nEffect.onlyEmptyNodes == true && targetNode.Card != null)
					{
						return false;
					}
					if(NodeOwner(targetNode) != (Node.NodeOwner)targetPlayer)
					{
						return false;
					}
					return true;

				case Ability.TARGET.ANY_ADJACENT_NODE:
					if(targetNode == null)
					{
						return false;
					}
					if(targetNode as Stronghold != null)
					{
						return false;
					}
					if(card.Ability.nEffect.onlyEmptyNodes == true && targetNode.Card != null)
					{
						return false;
					}
					// Adjacency is measured from the casting creature's host node.
					distance = game.Grid.GetDistanceBetweenNodes((card as Creature).HostNode, targetNode);
					if(distance != 1)
					{
						return false;
					}
					return true;
				
				case Ability.TARGET.ANY_NODE:
					if(targetNode == null)
					{
						return false;
					}
					if(targetNode as Stronghold != null)
					{
						return false;
					}
					if(card.Ability.nEffect.onlyEmptyNodes == true && targetNode.Card != null)
					{
						return false;
					}
					return true;
					
				// Checks, in order: stronghold exemption, minimum strength, maximum strength (only
				// when it is above 0), minimum damage, targetable, owner, survival of the damage,
				// damaged state, maximum base cost, and ability-specific needs. Null target stats
				// skip their own comparison. Example: maximumStrength 3 rejects strength 4, while
				// 0 means no cap.
				case Ability.TARGET.FRIENDLY_CREATURE:
				case Ability.TARGET.ENEMY_CREATURE:
				case Ability.TARGET.ANY_CREATURE:
				case Ability.TARGET.ANY_DAMAGED_CREATURE:

					if(targetCreature == null)
					{
						return false;
					}
					if((targetCreature.HostNode as Stronghold) != null && !card.Ability.cEffect.okIfInStronghold)
					{
						return false;
					}
					if(targetStats.strength != null && card.Ability.cEffect.minimumStrength > targetStats.strength)
					{
						return false;
					}
					if(card.Ability.cEffect.maximumStrength > 0)
					{
					    if(targetStats.strength != null && card.Ability.cEffect.maximumStrength < targetStats.strength)
					    {
						    return false;
					    }
					}
					if(targetStats.damageTaken != null && card.Ability.cEffect.minimumDamageTaken > targetStats.damageTaken)
					{
						return false;
					}
					if(targetStats.canBeTargeted == false)
					{
						return false;
					}
					if(targetPlayer != null)
					{
						if(targetCreature.Owner != targetPlayer || targetPlayer == null)
						{
							return false;
						}
					}
					// Rejects any target that the effect's damage would destroy.
					if(card.Ability.cEffect.damageTakenIfNotDestroyed == true)
					{
						CreatureStats effectStats = card.Ability.cEffect.effect as CreatureStats;
						if(effectStats.damageTaken != null && targetCreature.IsDestroyedIfTookDamage(effectStats.damageTaken.Value))
						{
							return false;
						}
					}
					if(card.Ability.targetType == Ability.TARGET.ANY_DAMAGED_CREATURE && targetCreature.DamageTaken == 0)
					{
						return false;
					}
					if(card.Ability.cEffect.maximumBaseCost > 0)
					{
						if(targetCreature.ResourceCost > card.Ability.cEffect.maximumBaseCost)
						{
							return false;
						}
					}
					// The replacement needs a creature on top of the target owner's graveyard.
					if(card.Ability as Ability_ReplaceTargetUnitWithDiscardedUnit != null)
					{
						if(game.PlayerWithID(targetCreature.Owner).GetTopCreatureFromGraveyard() == null)
						{
							return false;
						}
					}
					if(card.Ability as Ability_ChangeAbilityResourceCost != null)
					{
						if(targetCreature.Ability == null)
						{
							return false;
						}
					}
					return true;

				// The chosen sacrifice must be exhausted, where an explicit false rejects it. The
				// node must be empty and not a stronghold. It must be adjacent to the sacrifice's
				// host node, not to the casting card's.
				case Ability.TARGET.SINGLE_SACRIFICE_ADJACENT_NODE:
					
					if(selectedSacrifice == null)
					{
						return false;
					}

					if(card.Ability.targetType == Ability.TARGET.SINGLE_SACRIFICE_ADJACENT_NODE)
					{
						if((selectedSacrifice.GetActiveStats() as CreatureStats).exhausted == false)
						{
							return false;
						}
					}
					if(targetNode as Stronghold != null)
					{
						return false;
					}
					if(targetNode.Card != null)
					{
						return false;
					}
					if(!game.Grid.AdjacentNodesTo(selectedSacrifice.HostNode).Contains(targetNode))
					{
						return false;
					}
					return true;

				case Ability.TARGET.PLAYER:
				case Ability.TARGET.OPPONENT:
				case Ability.TARGET.ADJACENT_FRIENDLIES:
				case Ability.TARGET.ADJACENT_ENEMIES:
				case Ability.TARGET.ALL_FRIENDLIES:
				case Ability.TARGET.ALL_ENEMIES:
				case Ability.TARGET.ALL_CREATURES:
				case Ability.TARGET.PREVIOUS_DEPLOYED_UNIT:
				case Ability.TARGET.ALL_ADJACENT_UNITS:
				case Ability.TARGET.SACRIFICE_ADJACENT_UNITS:
					//These targets do not need to be chosen, so how did we get here?
					return false;
				
				default:
					break;
			}
			return true;
		}
		
		/// <summary>
		/// An ability that needs no sacrifice always passes. One that needs a sacrifice fails when
		/// none was chosen.
		/// </summary>
		public static bool ValidateAbilitySacrifice(Game game, Card card)
		{
			if(!card.Ability.requiresSacrifice)
			{
				return true;
			}
			//If there was none chosen, and there should have been, break out.
			if(card.Ability.chosenSacrifice == null)
			{
				return false;
			}
			return ValidateSacrificeTarget(game, card, card.Ability.chosenSacrifice);
		}
		
		/// <summary>
		/// A card cannot sacrifice itself, and the target must be targetable. With babaYagaHack
		/// set, being exhausted is the only other rule. Otherwise the target must match a CardID
		/// among the card owner's creatures on the grid.
		/// </summary>
		public static bool ValidateSacrificeTarget(Game game, Card card, Card target)
		{
			bool alwaysDoThis = true;
			if(card == target)
			{
				return false;
			}
			if(!CanCreatureBeTargeted((target as Creature).GetActiveStats()))
			{
				return false;
			}

			if(card.Ability.babaYagaHack)
			{
				Creature targetCreature = target as Creature;
				return (targetCreature.GetActiveStats() as CreatureStats).exhausted == alwaysDoThis;
			}

			List<Creature> creaturesOfPlayer = game.Grid.GetCreaturesForPlayer(card.Owner);
			foreach(Creature c in creaturesOfPlayer)
			{
				if(c.CardID == target.CardID)
				{
					return true;
				}
			}
			return false;
		}
	}
}
