/*
 * Applies player actions to the current Game: playing a card, deploying, moving or attacking with
 * a creature, ending the turn, forfeiting, activating abilities and moving cards between deck,
 * hand and graveyard. Turn-bound actions first check that the card belongs to the acting player
 * and that the player has the turn. They then hand rule checks and effects to Customization and
 * pass their result through RevertToLastSaveIf, which reports success to
 * Customization.PlayerMadeMove. The Game-taking constructor registers a static instance, and
 * LocalInstance hands out copies sharing its game and event handlers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GarbeRio.GameEngine
{
public class PlayController
{
    public Game game;

    public bool AI_COPY;

    /// <summary>
    /// Each event starts with an empty handler, so raising it needs no null check.
    /// </summary>
    public event Action FightStartingEvent = () => { };
    public event Action FightOverEvent = () => { };
    public event Action<Player.PLAYER_ID, Card> CreatureDeployed = (a, b) => { };
    public event Action<Player.PLAYER_ID, Node> PlayerDeployedCreatureToNodeEvent = (a, b) => { };
    public event Action<Player.PLAYER_ID> PlayerForfeitEvent = (a) => { };

    static PlayController instance = null;

    /// <summary>
    /// Only this constructor sets the static instance, and a later call replaces it.
    /// </summary>
    public PlayController(Game aGame)
    {
        game = aGame;
        PlayController.instance = this;
    }

    /// <summary>
    /// Sets only AI_COPY; game stays null and the static instance is left untouched.
    /// </summary>
    public PlayController(bool isAI)
    {
        AI_COPY = isAI;
    }

    /// <summary>
    /// Copies the game reference and the current event delegates. Delegates are immutable, so
    /// handlers added to either object afterwards do not reach the other. AI_COPY is not copied and
    /// stays false.
    /// </summary>
    public PlayController(PlayController c)
    {
        game = c.game;
        FightStartingEvent = c.FightStartingEvent;
        FightOverEvent = c.FightOverEvent;
        PlayerDeployedCreatureToNodeEvent = c.PlayerDeployedCreatureToNodeEvent;
        PlayerForfeitEvent = c.PlayerForfeitEvent;
        CreatureDeployed = c.CreatureDeployed;
    }

    public static bool InstanceExists()
    {
        return instance != null;
    }

    public static PlayController Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// After this, InstanceExists returns false and LocalInstance throws until the Game-taking
    /// constructor runs again.
    /// </summary>
    public static void Release()
    {
        instance = null;
    }

    /// <summary>
    /// Returns a fresh copy on every read, not the registered object itself.
    /// </summary>
    public static PlayController LocalInstance
    {
        get
        {
            if (instance == null)
            {
                throw new InvalidOperationException("PlayController instance not created.");
            }

            return new PlayController(instance);
        }
    }

    /// <summary>
    /// Dispatches by card kind: a creature already on a node moves, one without a node deploys, and
    /// a spell activates its ability. deployed is set true before DeployCreature runs, so it
    /// reports an attempted deploy, not a successful one. Any other kind of card returns true with
    /// no action and no PlayerMadeMove call.
    /// </summary>
    public bool PlayCard(Player.PLAYER_ID playerID, Card card, Node toNode, out bool deployed)
    {
        deployed = false;
        if (card.Owner != playerID || playerID != this.game.PlayerIDWithTurn)
        {
            return false;
        }
        if (card is Creature)
        {
            Creature c = card as Creature;

            if(c.HostNode != null)
            {
               return MoveCreature(playerID, c, toNode);
            }

            deployed = true;
            return DeployCreature(playerID, c, toNode);
        }

        if (card is Spell)
        {
            return ActivateAbility(playerID, card);
        }

        return true;
    }

    // deploy actions

    public virtual bool DeployCreature(Player.PLAYER_ID playerID, Creature critter, Node toNode)
    {

        // Deploys only onto an empty node; an occupied node falls through to the final false.
        // CanDeployToNode must pass first. Then PlayerDeploysCreature must return true with its
        // flag true before it is called again with false, and only that second call's success
        // removes the card from hand and places it.
        if (critter.Owner != playerID || playerID != game.PlayerIDWithTurn)
        {
            return RevertToLastSaveIf(false);
        }

        if (toNode.Card == null)
        {
            Customization.DEPLOYABLE_REASON deployableReason;
            bool canDeploy = Customization.CanDeployToNode(playerID, critter, toNode, out deployableReason);
            if (!canDeploy)
            {
                return RevertToLastSaveIf(false);
            }

            canDeploy = Customization.PlayerDeploysCreature(game, playerID, critter, true);
            if(canDeploy == false)
            {
                return RevertToLastSaveIf(false);
            }
            else
            {
                bool didDeploy = Customization.PlayerDeploysCreature(game, playerID, critter, false);

                Debug.Log("Deploying creature: " + didDeploy);

                if (didDeploy)
                {
                    //finish the deploy
                    game.PlayerWithID(playerID).RemoveCardFromHand(critter);
                    // The placing overload ends with its own RevertToLastSaveIf(true), so together
                    // with the return below, a successful deploy reaches PlayerMadeMove twice.
                    DeployCreature(critter, toNode, playerID, deployableReason);

                    Player p = game.PlayerWithID(playerID);
                    PlayerStats pStats = p.GetPlayerStats() as PlayerStats;
                    // deployUnitsForFree is a nullable count. Each deploy lowers it by one, and it
                    // becomes null once it reaches zero or less: 2 goes to 1, then 1 goes to 0 and
                    // is cleared.
                    if (pStats.deployUnitsForFree != null)
                    {
						pStats.deployUnitsForFree-=1;
						if (pStats.deployUnitsForFree <= 0) 
						{
							pStats.deployUnitsForFree = null;
						}
                    }
                    return RevertToLastSaveIf(true);
                }
            }
        }

        return RevertToLastSaveIf(false);
    }

	/// <summary>
	/// Places the creature without checking turn, ownership or deploy rules, which callers must do
	/// first. HostNode is set before CreatureDeployedToNode and the triggers, so their handlers see
	/// the creature on its node.
	/// </summary>
	public virtual bool DeployCreature(Creature critter, Node toNode, Player.PLAYER_ID playerID, Customization.DEPLOYABLE_REASON reason)
	{
        critter.WasDeployed = true;
		critter.HostNode = toNode;

		Customization.CreatureDeployedToNode(critter, toNode);

		critter.Trigger(GameConstants.Trigger.DEPLOYED);

        if (AIExtensions.OkToFireEvents())
        {
            PlayerDeployedCreatureToNodeEvent(playerID, toNode);
        }

        game.PreviousUnitDeployed = critter;
        GameConstants.Trigger triggerCall =
            playerID == Player.PLAYER_ID.P1 ? GameConstants.Trigger.P1_DEPLOYED_UNIT : GameConstants.Trigger.P2_DEPLOYED_UNIT;

        // Every card on the grid gets the deploying player's DEPLOYED_UNIT trigger, after
        // PreviousUnitDeployed has been set.
        game.Grid.RelayTriggerToAllCards(triggerCall);

        // The creature is exhausted only when reason carries neither the DEPLOYMENT_STYLE nor the
        // DEPLOYMENT_POINT flag; either flag spares it.
        if ((reason & Customization.DEPLOYABLE_REASON.DEPLOYMENT_STYLE) != Customization.DEPLOYABLE_REASON.DEPLOYMENT_STYLE
            && (reason & Customization.DEPLOYABLE_REASON.DEPLOYMENT_POINT) != Customization.DEPLOYABLE_REASON.DEPLOYMENT_POINT)
        {
            Customization.ExhaustCreature(critter);
        }

        Debug.Log("About to call CreatureDeployed");
        // Unlike the other events, this one is raised without the OkToFireEvents check.
        CreatureDeployed(playerID, critter);

        return RevertToLastSaveIf(true);
	}

    // fight actions

    public virtual bool MoveCreature(Player.PLAYER_ID playerID, Creature critter, Node toNode)
    {
        // Moves the creature, or attacks when the node holds an enemy; entering a node held by one
        // of the mover's own creatures fails.
        if (critter.Owner != playerID || playerID != game.PlayerIDWithTurn)
        {
            return RevertToLastSaveIf(false);
        }

        bool canEnter = Customization.CanEnterNode(critter, toNode);

        if (!canEnter)
        {
            return RevertToLastSaveIf(false);
        }

        Creature cardInNode = toNode.Card;
        if (cardInNode != null && cardInNode.Owner == playerID)
        {
            return RevertToLastSaveIf(false);
        }

        if (cardInNode != null)
        {
            // The ATTACKS and ATTACKED triggers run before the fight and may destroy or remove
            // either creature, which the following check detects.
            critter.previousAttackedUnit = cardInNode;
            critter.Trigger(GameConstants.Trigger.ATTACKS);
            cardInNode.Trigger(GameConstants.Trigger.ATTACKED);
            critter.CheckData();
            cardInNode.CheckData();

            // check if both units are still alive and on the board
            if ((critter.IsDestroyed == false) && (cardInNode.IsDestroyed == false) && (critter.HostNode!= null) && (cardInNode.HostNode != null))
            {
                if (AIExtensions.OkToFireEvents())
                {
                    FightStartingEvent();
                }

                // ResolveFight takes the defender first and the attacker second.
                Customization.FIGHT_RESULT result = Customization.ResolveFight(cardInNode, critter);
                critter.CheckData();
                cardInNode.CheckData();
                // Only ATTACKER_WINS falls through to the move below. NOT_OVER, DEFENDER_WINS and
                // any other result return here, so FightOverEvent is not raised on those paths.
                // The last branch gives both creatures KILLED_ENEMY.
                if (result == Customization.FIGHT_RESULT.ATTACKER_WINS)
                {
                    critter.Trigger(GameConstants.Trigger.KILLED_ENEMY);
                    critter.Trigger(GameConstants.Trigger.FIGHT_OVER);
                    critter.CheckData();
                }
                else if (result == Customization.FIGHT_RESULT.NOT_OVER)
                {
                    critter.Trigger(GameConstants.Trigger.FIGHT_OVER);
                    cardInNode.Trigger(GameConstants.Trigger.FIGHT_OVER);

                    Customization.CreatureFinishedAttack(critter);

                    return RevertToLastSaveIf(true);
                }
                else if (result == Customization.FIGHT_RESULT.DEFENDER_WINS)
                {
                    cardInNode.Trigger(GameConstants.Trigger.KILLED_ENEMY);
                    cardInNode.Trigger(GameConstants.Trigger.FIGHT_OVER);

                    return RevertToLastSaveIf(true);
                }
                else
                {
                    critter.Trigger(GameConstants.Trigger.KILLED_ENEMY);
                    cardInNode.Trigger(GameConstants.Trigger.KILLED_ENEMY);

                    return RevertToLastSaveIf(true);
                }
            }
        }
        else
        {
            critter.CheckData();
        }
        
        // Reached after a won fight, an empty target, or a fight skipped because a trigger removed
        // a creature. The creature takes the node only if it is now empty; otherwise
        // CreatureMovedToNodeEffect runs instead.
        if (toNode.Card == null)
        {
            critter.HostNode = toNode;
            Customization.CreatureMovedToNode(game, critter, toNode);
            critter.Trigger(GameConstants.Trigger.MOVED);
        }
        else
        {
            Customization.CreatureMovedToNodeEffect(critter, toNode);
        }

        if(AIExtensions.OkToFireEvents())
        {
            FightOverEvent();
		}
        // WasDeployed, set when the creature was deployed, is cleared whenever a move reaches this
        // point.
        critter.WasDeployed = false;
        return RevertToLastSaveIf(true);
	}

    public virtual bool EndTurn(Player.PLAYER_ID playerID)
    {
        if (game.PlayerIDWithTurn != playerID)
        {
            return RevertToLastSaveIf(false);
        }

        // END_TURN is relayed before ChangeTurn, so cards handle it while the ending player still
        // holds the turn.
        game.Grid.RelayTriggerToAllCards(GameConstants.Trigger.END_TURN);
        game.ChangeTurn();

        return RevertToLastSaveIf(true);
    }

    /// <summary>
    /// Has no turn check, so either player may forfeit at any time. The opponent wins with
    /// VictoryType.Forfeit, and PlayerMadeMove is not called.
    /// </summary>
    public virtual void Forfeit(Player.PLAYER_ID player)
    {
        if (AIExtensions.OkToFireEvents())
        {
            PlayerForfeitEvent(player);
        }

        game.GameOver(Game.OpponentOfPlayerID(player), Game.VictoryType.Forfeit);
    }

    // ability actions

    public virtual bool ActivateAbility(Player.PLAYER_ID playerID, Card card)
    {
        if (card.Owner != playerID || playerID != game.PlayerIDWithTurn)
        {
            return RevertToLastSaveIf(false);
        }

        bool ok = Customization.CanActivateAbility(this.game, playerID, card);
        if (!ok)
        {
            return RevertToLastSaveIf(false);
        }

        // Preparation runs only after CanActivateAbility passes, and the ability's own result
        // becomes the return value.
        if(!card.PrepareForAbilityActivation())
        {
            return RevertToLastSaveIf(false);
        }

        return RevertToLastSaveIf(card.Ability.Activate());
    }

    /// <summary>
    /// Activates a card's ability against a single target node.
    /// </summary>
    /// <returns><c>true</c>, if ability with target node was activated, <c>false</c> otherwise.</returns>
    /// <param name="playerID">Player ID.</param>
    /// <param name="card">Card.</param>
    /// <param name="target">Node target.</param>
    public virtual bool ActivateAbilityWithTargetNode(Player.PLAYER_ID playerID, Card card, Node target)
    {
        if (card.Owner != playerID || playerID != game.PlayerIDWithTurn)
        {
            return RevertToLastSaveIf(false);
        }

        bool ok = Customization.CanActivateAbility(this.game, playerID, card);
        if (!ok)
        {
            return RevertToLastSaveIf(false);
        }

        ok = Customization.ValidateAbilityTarget(this.game, playerID, card, target);
        if (!ok)
        {
            return RevertToLastSaveIf(false);
        }

        // The ability takes a list of targets, so the single node is wrapped in one. Preparation
        // comes after validation, so a rejected target never reaches it.
        List<Node> t = new List<Node>();
        t.Add(target);

        if (!card.PrepareForAbilityActivation())
        {
            return RevertToLastSaveIf(false);
        }

        return RevertToLastSaveIf(card.Ability.ActivateNodeAbility(t));
    }

    public virtual bool ActivateAbilityWithTargetCreature(Player.PLAYER_ID playerID, Card card, Creature target)
    {
        if (card.Owner != playerID || playerID != game.PlayerIDWithTurn)
        {
            return RevertToLastSaveIf(false);
        }

        bool ok = Customization.CanActivateAbility(this.game, playerID, card);
        if (!ok)
        {
            return RevertToLastSaveIf(false);
        }

        ok = Customization.ValidateAbilityTarget(this.game, playerID, card, target);
        if (!ok)
        {
            return RevertToLastSaveIf(false);
        }

        // Follows the same order as the node version: ownership and turn, CanActivateAbility,
        // target validation, preparation, then activation with a one-element creature list.
        List<Creature> t = new List<Creature>();
        t.Add(target);
        
        if (!card.PrepareForAbilityActivation())
        {
            return RevertToLastSaveIf(false);
        }

        return RevertToLastSaveIf(card.Ability.ActivateCreatureAbility(t));
    }

    // card movement actions

    public virtual bool DrawCards(Player.PLAYER_ID playerID, int howMany, bool abilityRelated = false)
    {
        // The card movement methods skip turn and ownership checks, never call PlayerMadeMove and
        // always return true. A howMany of zero or less moves nothing.
        for (int i = 0; i < howMany; i++)
        {
            game.PlayerWithID(playerID).MoveCardFromDeckToHand();
        }

        return true;
    }

    public virtual bool DrawCardsFromGraveyard(Player.PLAYER_ID playerID, int howMany)
    {
        for (int i = 0; i < howMany; i++)
        {
            game.PlayerWithID(playerID).MoveCardFromGraveyardToHand();
        }

        return true;
    }

    public virtual bool DiscardCards(Player.PLAYER_ID playerID, int howMany)
    {
        // Unlike the others, the count goes to a single DiscardFromHand call rather than a loop.
        game.PlayerWithID(playerID).DiscardFromHand(howMany);

        return true;
    }

    public virtual bool DiscardFromDeck(Player.PLAYER_ID playerID, int howMany)
    {
        for (int i = 0; i < howMany; i++)
        {
            game.PlayerWithID(playerID).MoveCardFromDeckToGraveyard();
        }

        return true;
    }

    public virtual bool RemoveCardsFromGraveyard(Player.PLAYER_ID playerID, int howMany)
    {
        for (int i = 0; i < howMany; i++)
        {
            game.PlayerWithID(playerID).RemoveCardFromGraveyard();
        }

        return true;
    }

    public virtual bool MoveCardsFromGraveyardToDeck(Player.PLAYER_ID playerID, int howMany)
    {
        for (int i = 0; i < howMany; i++)
        {
            game.PlayerWithID(playerID).MoveCardFromGraveyardToDeck();
        }

        return true;
    }

    public virtual bool ShuffleCardsFromGraveyardToDeck(Player.PLAYER_ID playerID, int howMany)
    {
        for (int i = 0; i < howMany; i++)
        {
            game.PlayerWithID(playerID).MoveCardFromGraveyardToDeckShuffle();
        }

        return true;
    }

    /// <summary>
    /// Returns returnValue unchanged. On true it first calls Customization.PlayerMadeMove(game),
    /// and on false it does nothing else.
    /// </summary>
    public bool RevertToLastSaveIf(bool returnValue)
    {
        if(returnValue)
        {
            Customization.PlayerMadeMove(game);
        }

        return returnValue;
    }
}

}
