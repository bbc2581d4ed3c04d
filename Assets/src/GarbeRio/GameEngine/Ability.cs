/*
 * Models one card ability: its costs, usage limits, target type and optional creature, player and
 * node effects. Activate first raises SacrificeRequiredEvent or TargetingRequiredEvent and returns
 * false when user input is still needed. Otherwise it routes by targetType to gather targets and
 * apply the effect. Each application path finishes in AfterAbilityActivation, which pays costs,
 * fires triggers and events, destroys the sacrifice and any discarding card, and marks the ability
 * as used. The public ActivateCreatureAbility and ActivateNodeAbility also accept a target list
 * directly, and SwapOwner mirrors player-specific triggers when a card changes sides.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Ability
    {
        // is the ability for AI copy so log shouldn't be written
        public bool AI_COPY = false;

        public string description;
        /// <summary>
        /// resourceCost and increaseResourceCost are summed by TotalResourceCost.
        /// </summary>
        public int descriptionKey;
        public int resourceCost; //use TotalResourceCost() for display
        public int increaseResourceCost; //do NOT set this!
                                         //use this when you need to up the resource cost after the ability has been created
        public int dominationCost;
        public int dominationGain;
        public bool exhausts = false;
        public bool discards = false;
        public GameConstants.Trigger? trigger = null; //only having a trigger means it is for a passive ability
        public bool oncePerTurn = false;
        /// <summary>
        /// Set by AfterAbilityActivation; ActivatePlayerAbility is the only path that checks it
        /// against oncePerTurn.
        /// </summary>
        public bool usedThisTurn = false;
        public bool oncePerGame = false;
        public bool usedThisGame = false;
        public bool requiresSacrifice = false;
        public bool babaYagaHack = false;

        public enum TARGET
        { SELF = 1, FRIENDLY_CREATURE, ENEMY_CREATURE, FRIENDLY_NODE, NEUTRAL_NODE, ENEMY_NODE,
        PLAYER, OPPONENT, ENEMIES_NOT_ON_A_LOCATION, ADJACENT_FRIENDLIES, ADJACENT_ENEMIES,
        SINGLE_ADJACENT_FRIENDLY, SINGLE_ADJACENT_ENEMY, ALL_FRIENDLIES, ALL_ENEMIES,
        ADJACENT_NODES, ALL_CREATURES, PREVIOUS_DEPLOYED_UNIT,
        ANY_CREATURE, ANY_NODE, ANY_ADJACENT_UNIT, ALL_ADJACENT_UNITS, SACRIFICE_ADJACENT_UNITS,
          ADJACENT_ENEMY_NODES, SINGLE_SACRIFICE_ADJACENT_NODE, PREVIOUS_ATTACKED_UNIT,
        ALL_CREATURES_IN_PLAYERS_DISCARD,
        TOP_CREATURE_IN_PLAYERS_DISCARD, ANY_DAMAGED_CREATURE, ANY_ADJACENT_NODE,
        TOP_CREATURE_IN_OPPONENTS_DISCARD, ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD }

        public CreatureEffect cEffect;
        public PlayerEffect pEffect;
        public NodeEffect nEffect;

        /// <summary>
        /// Set before Activate for sacrifice abilities; destroyed and cleared in
        /// AfterAbilityActivation.
        /// </summary>
        public Card chosenSacrifice;
        public TARGET recommendedTargetType;
        public TARGET targetType;

        public Card card;

        public Ability(Card owner)
        {
            card = owner;
        }

        public Ability(Ability c) : this(c, false)
        {
        }

        /// <summary>
        /// Copies the configuration and deep-copies each effect that is present. card,
        /// increaseResourceCost, the usage flags and chosenSacrifice keep their defaults on the
        /// copy.
        /// </summary>
        public Ability(Ability c, bool AI_copy)
        {
            AI_COPY = AI_copy;
            description = c.description;
            descriptionKey = c.descriptionKey;
            resourceCost = c.resourceCost;
            dominationCost = c.dominationCost;
            exhausts = c.exhausts;
            discards = c.discards;
            targetType = c.targetType;
            recommendedTargetType = c.recommendedTargetType;
            trigger = c.trigger;
            oncePerTurn = c.oncePerTurn;
            oncePerGame = c.oncePerGame;
            requiresSacrifice = c.requiresSacrifice;
            dominationGain = c.dominationGain;
            babaYagaHack = c.babaYagaHack;
            if (c.cEffect != null)
            {
                cEffect = new CreatureEffect(c.cEffect);
            }
            if (c.pEffect != null)
            {
                pEffect = new PlayerEffect(c.pEffect);
            }
            if (c.nEffect != null)
            {
                nEffect = new NodeEffect(c.nEffect);
            }
        }

        /// <summary>
        /// Initialised with an empty delegate, so raising it works with no subscribers.
        /// </summary>
        public static event Action<Card, Player.PLAYER_ID> AbilityActivated = delegate { };

        public static event Action<Card> TargetingRequiredEvent;

        public static event Action<Card> SacrificeRequiredEvent;

        protected void FireSacrificeRequiredEvent()
        {
            SacrificeRequiredEvent(this.card);
        }

        public int TotalResourceCost()
        {
            // Example: a base cost of 3 with an increase of 2 gives 5.
            return resourceCost + increaseResourceCost;
        }

        public virtual bool Activate()
        {
            // The sacrifice check comes first, so SACRIFICE_ADJACENT_UNITS can later read the
            // chosen sacrifice's node.
            if (requiresSacrifice && chosenSacrifice == null)
            {
                SacrificeRequiredEvent(this.card);
                return false;
            }
            // A false return means the ability is waiting for input and has not been applied.
            if (RequiresTargeting())
            {
                TargetingRequiredEvent(this.card);
                return false;
            }
            // Multi-target and automatic creature targets gather their creatures from the grid.
            if (targetType == TARGET.ADJACENT_ENEMIES || targetType == TARGET.ADJACENT_FRIENDLIES ||
                targetType == TARGET.ALL_ADJACENT_UNITS ||
                targetType == TARGET.ALL_ENEMIES || targetType == TARGET.ALL_FRIENDLIES ||
                targetType == TARGET.ALL_CREATURES || targetType == TARGET.PREVIOUS_DEPLOYED_UNIT ||
                targetType == TARGET.SACRIFICE_ADJACENT_UNITS || targetType == TARGET.PREVIOUS_ATTACKED_UNIT
                || targetType == TARGET.ANY_DAMAGED_CREATURE)
            {
                ActivateCreatureTargetedAbility();
            }
            else if (targetType == TARGET.ADJACENT_NODES || targetType == TARGET.ADJACENT_ENEMY_NODES || targetType == TARGET.FRIENDLY_NODE
                || targetType == TARGET.ANY_ADJACENT_NODE || targetType == TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD)
            {
                ActivateNodeTargetedAbility();
            }
            else if (targetType == TARGET.ALL_CREATURES_IN_PLAYERS_DISCARD)
            {
                List<Creature> creaturesInDiscard = card.Game.PlayerWithID(card.Owner).GetAllCreaturesFromGraveyard();
                ActivateCreatureAbility(creaturesInDiscard);
            }
            else if (targetType == TARGET.TOP_CREATURE_IN_PLAYERS_DISCARD || targetType == TARGET.TOP_CREATURE_IN_OPPONENTS_DISCARD)
            {
                Creature topOfDiscard = null;
                if (this.card is Creature)
                {
                    topOfDiscard = this.card as Creature;
                }
                // Reads the owner's graveyard, or the opponent's for
                // TOP_CREATURE_IN_OPPONENTS_DISCARD, passing this card when it is a creature and
                // null otherwise.
                Player.PLAYER_ID pidOfDiscard = this.card.Owner;
                if (targetType == TARGET.TOP_CREATURE_IN_OPPONENTS_DISCARD)
                {
                    pidOfDiscard = Game.OpponentOfPlayerID(this.card.Owner);
                }
                Creature c = card.Game.PlayerWithID(pidOfDiscard).GetTopCreatureFromGraveyard(topOfDiscard);
                if (c != null)
                {
                    this.ActivateCreatureAbility(new List<Creature>() { c });
                }
            }
            else if (targetType == TARGET.SELF)
            {
                List<Creature> t = new List<Creature>();
                t.Add(this.card as Creature);

                ActivateCreatureAbility(t);
            }
            else if (targetType == TARGET.PLAYER || targetType == TARGET.OPPONENT)
            {
                ActivatePlayerAbility();
            }
            // Returns true once the routing is done, including target types that match no branch.
            return true;
        }

        // activate an ability that targets creature effects
        private bool ActivateCreatureTargetedAbility()
        {
            // A null target player means occupants of any owner are accepted, as with
            // ALL_CREATURES or ALL_ADJACENT_UNITS.
            System.Nullable<Player.PLAYER_ID> targetPlayer = GetTargetPlayer();
            List<Node> nodes = new List<Node>(4);
            if (targetType == TARGET.ADJACENT_ENEMIES || targetType == TARGET.ADJACENT_FRIENDLIES)
            {
                nodes = card.Game.Grid.AdjacentNodesTo((card as Creature).HostNode);
            }
            else if (targetType == TARGET.ALL_ADJACENT_UNITS)
            {
                nodes = card.Game.Grid.AdjacentNodesTo((card as Creature).HostNode);
            }
            else if (targetType == TARGET.SACRIFICE_ADJACENT_UNITS)
            {
                // Collects the neighbours of the sacrificed creature's node, not of this card's
                // node.
                nodes = card.Game.Grid.AdjacentNodesTo((chosenSacrifice as Creature).HostNode);
            }
            else if (targetType == TARGET.ALL_ENEMIES || targetType == TARGET.ALL_FRIENDLIES)
            {
                nodes = card.Game.Grid.GetAllNodes();
            }
            else if (targetType == TARGET.ALL_CREATURES)
            {
                nodes = card.Game.Grid.GetAllNodes();
            }
            else if (targetType == TARGET.PREVIOUS_DEPLOYED_UNIT)
            {
                nodes.Add(card.Game.PreviousUnitDeployed.HostNode);
            }
            else if (targetType == TARGET.PREVIOUS_ATTACKED_UNIT)
            {
                if (this.card is Creature)
                {
                    Creature creature = (this.card as Creature).previousAttackedUnit;
                    if (creature != null && creature.HostNode != null)
                    {
                        nodes.Add(creature.HostNode);
                    }
                }
            }
            List<Creature> targetObjects = new List<Creature>();

            foreach (Node n in nodes)
            {
                // Example: ADJACENT_ENEMIES on a card owned by one player keeps only adjacent
                // creatures owned by the other player.
                if (n.Card != null && ((n.Card.Owner == targetPlayer || targetPlayer == null)))
                {
                    targetObjects.Add(n.Card);
                }
            }
            ActivateCreatureAbility(targetObjects);

            return true;
        }

        public virtual bool ActivateCreatureAbility(List<Creature> targetObjects)
        {
            // With no targets the effect is skipped, but AfterAbilityActivation still runs, so
            // costs are paid and the usage flags are set.
            if (targetObjects == null || targetObjects.Count == 0)
            {
                AfterAbilityActivation();
                return true;
            }
            if (card is Spell)
            {
                // A spell with an active ability leaves the hand when it takes effect; passive
                // spells stay.
                if (trigger == null)
                    card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            BeforeAbilityActivation();

            Creature c = null;
            // SELF ignores the list passed in and targets this card.
            if (targetType == TARGET.SELF)
            {
                targetObjects = new List<Creature>();
                targetObjects.Add(this.card as Creature);
            }

            // Consumes the list from the front, so a caller's list is left empty, except with
            // SELF, which uses a new list.
            while (targetObjects.Count > 0)
            {
                c = targetObjects[0];
                targetObjects.RemoveAt(0);
                if (cEffect.lengthInTurns > 0)
                {
                    // Each target gets its own copy of the effect, so the turn counters are kept
                    // per target.
                    c.AddTimeLimitedEffect(new CreatureEffect(cEffect));
                }
                else
                {
                    if (cEffect.type == CreatureEffect.TYPE.ADDITIVE)
                    {
                        c.ApplyAbilityEffectAdditive(cEffect.effect);
                    }
                    else
                    {
                        c.ApplyAbilityEffectReplacing(cEffect.effect);
                    }
                    // Destruction happens only when Customization accepts the target's active
                    // stats; otherwise the node is flagged for refresh.
                    if (cEffect.destroysTarget && Customization.CanCreatureReceiveEffect(c.GetActiveStats()))
                    {
                        c.Destroyed();
                    }
                    else
                    {
                        if (c.HostNode != null)
                        {
                            c.HostNode.NeedsUpdate = true;
                            c.CheckData();
                        }
                    }
                    // The removal check runs after the destruction check, so a creature that is
                    // not destroyed can still be removed.
                    if (cEffect.removesTarget && Customization.CanCreatureReceiveEffect(c.GetActiveStats()))
                    {
                        c.Removed();
                    }
                    else
                    {
                        if (c.HostNode != null)
                        {
                            c.HostNode.NeedsUpdate = true;
                            c.CheckData();
                        }
                    }
                }
            }
            AfterAbilityActivation();

            return true;
        }

        // applies a player effect to the owner of the ability's card or to the opponent
        public virtual bool ActivatePlayerAbility()
        {
            // A once-per-turn ability already used returns true without applying anything or
            // paying again.
            if (oncePerTurn && usedThisTurn)
            {
                return true;
            }
            if (card is Spell)
            {
                if (trigger == null)
                    card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }
            Player.PLAYER_ID target = card.Owner;
            if (targetType == TARGET.OPPONENT)
            {
                // PLAYER targets the card's owner, and OPPONENT targets the other player.
                target = Game.OpponentOfPlayerID(card.Owner);
            }

            card.Game.PlayerWithID(target).ApplyPlayerEffect(pEffect, card, false);
            AfterAbilityActivation();
            return true;
        }

        // activate an ability that targets node effects
        private bool ActivateNodeTargetedAbility()
        {
            System.Nullable<Player.PLAYER_ID> targetPlayer = GetTargetPlayer();
            List<Node> targetObjects = new List<Node>();
            // Only the adjacent node types fill the list; for other types it stays empty, and only
            // the spell removal and post-activation steps run.
            if (targetType == TARGET.ADJACENT_NODES || targetType == TARGET.ADJACENT_ENEMY_NODES)
            {
                targetObjects = card.Game.Grid.AdjacentNodesTo((card as Creature).HostNode);
            }
            if (nEffect.onlyEmptyNodes)
            {
                // Iterates backwards so RemoveAt does not skip the element that shifts into the
                // freed index.
                for (int i = targetObjects.Count - 1; i >= 0; i--)
                {
                    if (targetObjects[i].Card != null)
                    {
                        targetObjects.RemoveAt(i);
                    }
                }
            }
            for (int i = targetObjects.Count - 1; i >= 0; i--)
            {
                NodeStats nStats = targetObjects[i].GetActiveStats() as NodeStats;
                if (targetPlayer != null)
                {
                    // With a target player set, nodes with no controller or another controller are
                    // dropped; the values are compared as ints.
                    if (!nStats.controlledBy.HasValue || (int)nStats.controlledBy.Value != (int)targetPlayer.Value)
                        targetObjects.RemoveAt(i);
                }
            }
            ActivateNodeAbility(targetObjects);
            return true;
        }

        /// <summary>
        /// Has no empty-list check: the spell leaves the hand and the post-activation steps run
        /// even with no nodes.
        /// </summary>
        public virtual bool ActivateNodeAbility(List<Node> targetObjects)
        {
            if (card is Spell)
            {
                if (trigger == null)
                    card.Game.PlayerWithID(card.Owner).RemoveCardFromHand(card);
            }

            foreach (Node n in targetObjects)
            {
                n.ApplyAbilityEffect(nEffect);
            }

            AfterAbilityActivation();

            return true;
        }

        public void BeforeAbilityActivation()
        {
            // Passive abilities (with a trigger) skip the BEFORE_PRIMARY_ABILITY_USED trigger.
            if (trigger == null)
            {
                card.Trigger(GameConstants.Trigger.BEFORE_PRIMARY_ABILITY_USED);
            }
        }

        public void AfterAbilityActivation()
        {
            // Reports hero ability use only when the turn is not the opposing player's and the
            // local player is not an AI opponent.
            if (card != null && card.Game.PlayerIDWithTurn != card.Game.OpposingPlayer.PlayerID
                && (!(card.Game.LocalPlayer is AIOpponent)) && (card is Hero))
            {
                Debug.Log("Used Hero Ability");
                EventReporter.ReportEvent("MATCH_USED_HERO_ABILITY", true, false, new string[] { "Hero Name", card.Name });
            }
            // Only active abilities pay their activation cost through Customization and fire
            // PRIMARY_ABILITY_USED.
            if (trigger == null)
            {
                Customization.PlayerUsesCardAbility(card);
                Customization.AbilityActivationCost(card.Game, card, card.Owner);
                //Trigger on effects here
                card.Trigger(GameConstants.Trigger.PRIMARY_ABILITY_USED);
            }
            if (dominationGain > 0)
            {
                // Domination is granted as a resource change with 0 for the first value.
                PlayerEffect p = Customization.CreateResourceChange(0, dominationGain);
                card.Game.PlayerWithID(card.Owner).ApplyPlayerEffect(p, card, false);
            }
            if (requiresSacrifice && chosenSacrifice != null)
            {
                // The sacrifice is destroyed only after the effect has been applied.
                chosenSacrifice.Destroyed();
            }
            if (trigger == null && AIExtensions.OkToFireEvents())
            {
                AbilityActivated(card, card.Owner);
            }
            // A discarding ability destroys its own card after everything else has run.
            if (discards)
            {
                card.Destroyed();
            }

            this.usedThisTurn = true;
            this.usedThisGame = true;
            // Clearing the sacrifice means the next activation must choose one again.
            chosenSacrifice = null;
        }

        public void SwapOwner()
        {
            // Exchanges each P1 trigger with its P2 counterpart and leaves any other trigger
            // unchanged.
            if (trigger == GameConstants.Trigger.START_OF_TURN_P1_EARLY)
            {
                trigger = GameConstants.Trigger.START_OF_TURN_P2_EARLY;
            }
            else if (trigger == GameConstants.Trigger.START_OF_TURN_P2_EARLY)
            {
                trigger = GameConstants.Trigger.START_OF_TURN_P1_EARLY;
            }
            else if (trigger == GameConstants.Trigger.START_OF_TURN_P1_LATE)
            {
                trigger = GameConstants.Trigger.START_OF_TURN_P2_LATE;
            }
            else if (trigger == GameConstants.Trigger.START_OF_TURN_P2_LATE)
            {
                trigger = GameConstants.Trigger.START_OF_TURN_P1_LATE;
            }
            else if (trigger == GameConstants.Trigger.P1_DEPLOYED_UNIT)
            {
                trigger = GameConstants.Trigger.P2_DEPLOYED_UNIT;
            }
            else if (trigger == GameConstants.Trigger.P2_DEPLOYED_UNIT)
            {
                trigger = GameConstants.Trigger.P1_DEPLOYED_UNIT;
            }
            else if (trigger == GameConstants.Trigger.P1_LOST_UNIT)
            {
                trigger = GameConstants.Trigger.P2_LOST_UNIT;
            }
            else if (trigger == GameConstants.Trigger.P2_LOST_UNIT)
            {
                trigger = GameConstants.Trigger.P1_LOST_UNIT;
            }
            if (nEffect != null)
            {
                nEffect.SwapOwner();
            }
        }

        /// <summary>
        /// Returns the owner for friendly types, the opponent for enemy types, and null (no owner
        /// filter) for all others.
        /// </summary>
        public System.Nullable<Player.PLAYER_ID> GetTargetPlayer()
        {
            System.Nullable<Player.PLAYER_ID> targetPlayer = null;
            if (targetType == TARGET.ADJACENT_FRIENDLIES || targetType == TARGET.ALL_FRIENDLIES
                || targetType == TARGET.PLAYER || targetType == TARGET.FRIENDLY_NODE
                || targetType == TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD || targetType == TARGET.FRIENDLY_CREATURE
                || targetType == TARGET.SINGLE_ADJACENT_FRIENDLY || targetType == TARGET.ALL_CREATURES_IN_PLAYERS_DISCARD)
            {
                targetPlayer = card.Owner;
            }
            else if (targetType == TARGET.ADJACENT_ENEMIES || targetType == TARGET.ALL_ENEMIES ||
                    targetType == TARGET.OPPONENT || targetType == TARGET.ENEMY_NODE || targetType == TARGET.ENEMY_CREATURE || targetType == TARGET.ADJACENT_ENEMY_NODES || targetType == TARGET.SINGLE_ADJACENT_ENEMY)
            {
                targetPlayer = Game.OpponentOfPlayerID(card.Owner);
            }
            return targetPlayer;
        }

        // True if this ability is expecting target input from the user.
        public bool RequiresTargeting()
        {
            return this.RequiresTargeting2() != TargetingType.None;
        }

        // True if the target passed in requires targeting from the user.
        public bool RequiresTargeting(TARGET target)
        {
            return RequiresTargeting2(target) != TargetingType.None;
        }

        public TargetingType RequiresTargeting2()
        {
            return RequiresTargeting2(this.targetType);
        }

        // Kind of targeting the target passed in requires from the user.
        public TargetingType RequiresTargeting2(TARGET target)
        {
            // Types that need the user to pick a single target map to Creature or Node; automatic
            // types map to None.
            if (target == TARGET.ANY_CREATURE || target == TARGET.FRIENDLY_CREATURE || target == TARGET.ENEMY_CREATURE ||
                target == TARGET.FRIENDLY_NODE || target == TARGET.SINGLE_ADJACENT_FRIENDLY || target == TARGET.SINGLE_ADJACENT_ENEMY || target == TARGET.SINGLE_SACRIFICE_ADJACENT_NODE
                || target == TARGET.ANY_ADJACENT_UNIT || target == TARGET.ANY_DAMAGED_CREATURE)
            {
                return TargetingType.Creature;
            }
            if (target == TARGET.ENEMY_NODE || target == TARGET.NEUTRAL_NODE || target == TARGET.ANY_NODE
                || target == TARGET.ANY_ADJACENT_NODE || target == TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD)
            {
                return TargetingType.Node;
            }
            return TargetingType.None;
        }

        /// <summary>
        /// Maps target types to a player separately from GetTargetPlayer; for example ALL_CREATURES
        /// returns the opponent here, while GetTargetPlayer returns null for it.
        /// </summary>
        public System.Nullable<Player.PLAYER_ID> TargetsPlayer()
        {
            if (targetType == TARGET.PLAYER || targetType == TARGET.ALL_FRIENDLIES)
            {
                return card.Owner;
            }
            if (targetType == TARGET.OPPONENT || targetType == TARGET.ENEMIES_NOT_ON_A_LOCATION ||
                targetType == TARGET.ALL_ENEMIES || targetType == TARGET.ALL_CREATURES)
            {
                return Game.OpponentOfPlayerID(card.Owner);
            }

            return null;
        }

        public virtual object Clone()
        {
            // Returns a base Ability copy made with AI_COPY false.
            return new Ability(this);
        }

        public enum TargetingType { None = 0, Creature, Node, }

        public void NotifyAbilityActivated(Card card)
        {
            // Raises AbilityActivated for the given card without the trigger and OkToFireEvents
            // checks used in AfterAbilityActivation.
            AbilityActivated(card, card.Owner);
        }
    }
}
