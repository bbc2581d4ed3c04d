/*
 * Runs the computer player's turn. BeginTurn starts a background thread that waits briefly, copies
 * the game and runs a depth-limited alpha-beta search over simulated moves, which leaves the best
 * root move in readyMoves and raises a ready flag. The caller polls IsAIMoveReady and then calls
 * MakeMove on its own thread. MakeMove maps the chosen move from the copy onto the live game's
 * cards and nodes, executes it through the PlayController and starts another search if the turn
 * goes on. Moves are generated from board creatures, hand cards and the hero ability, with targets
 * filtered through Customization and class-specific finders. Search depth, best score and start
 * time are static, so every AIOpponent shares them, including the players inside game copies.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The search reads the private availableMoves and CollectMovesSimple of each copy's maxPlayer, so
/// the collection methods below run on copies as well as on the live player.
/// </summary>
public class AIOpponent : Player
{
    /// <summary>
    /// Background thread that runs AILoop. StartAIthread refuses to start a new one while this
    /// thread is alive.
    /// </summary>
    public Thread AIThread;
    /// <summary>
    /// Set when the search throws or when MakeMoveSimple ends the turn. StartAIthread clears it.
    /// </summary>
    private bool AIfinishTurn;
    /// <summary>
    /// Assigned only by the PLAYER_ID constructor, so players built with the copying constructor
    /// leave it unchanged.
    /// </summary>
    public static AIOpponent Instance;

    /// <summary>
    /// Candidate moves appended by the Collect methods through AddMove and cleared at each thread
    /// start. In game copies these are the branches the search expands.
    /// </summary>
    private List<AIMove> availableMoves = new List<AIMove>(8);
    /// <summary>
    /// Holds at most one move, the best root move of the last search. MakeMoveComplex executes it
    /// and removes it from the end.
    /// </summary>
    public List<AIMove> readyMoves = new List<AIMove>(1);
    /// <summary>
    /// Starts true so no search is pending before the first turn. It is cleared when a thread
    /// starts and set again when AILoop finishes, including after an exception.
    /// </summary>
    private bool AImoveReady = true;

    // alpha-beta vars
    private static int AISearchDepth;
    /// <summary>
    /// Best root score of the running search. CollectMoves resets it to int.MinValue and only
    /// AddBestMove raises it.
    /// </summary>
    private static int bestScore = int.MinValue;
    /// <summary>
    /// Maximum search time measured from startTime. It is checked only between children, so a
    /// search can overrun by one subtree.
    /// </summary>
    private static TimeSpan TIMELIMIT = AIConfig.AI_TIMELIMIT;
    private static DateTime startTime;

    /// <summary>
    /// Builds a player from an existing one, as used for game copies. Unlike the other constructor,
    /// it does not assign Instance.
    /// </summary>
    public AIOpponent(Player player, Game aGame, PlayController playController, bool AI_copy)
        : base(player, aGame, playController, AI_copy)
    {
    }

    public AIOpponent(PLAYER_ID id, Game aGame, PlayController playController)
        : base(id, aGame, playController)
    {
        Instance = this;
    }

    #region public interface

    /// <summary>
    /// A level below 10, or advanced AI switched off in saved settings, gives depth 1; otherwise
    /// depth 2. Depth also decides whether a DoNothing option is generated, which happens only
    /// above 1.
    /// </summary>
    public void SetLevel(int level)
    {
        if (level < 10 || !SaveManager.GetUseAdvancedAI())
        {
            AISearchDepth = 1;
        }
        else
        {
            AISearchDepth = 2;
        }

        Debug.Log("AI Level set to: " + AISearchDepth);
    }

    /// <summary>
    /// Returns at once while the search runs in the background, so the caller must poll
    /// IsAIMoveReady before calling MakeMove.
    /// </summary>
    public void BeginTurn()
    {
        StartAIthread();
    }

    private void StartAIthread()
    {
        // Throws instead of waiting, so a new turn or next move must not be requested while a
        // search is still running.
        if (AIThread != null && AIThread.IsAlive)
        {
            throw new Exception("AI thread is already running!");
        }

        // Flags and candidates are reset before the thread starts so a poller cannot pick up the
        // previous search's state.
        AImoveReady = false;
        AIfinishTurn = false;
        availableMoves.Clear();
        if (MainGameUIController.Instance != null)
        {
            // Player input handlers are detached while the AI thinks. MakeMoveSimple reattaches
            // them.
            MainGameUIController.Instance.UnregisterEventHandlers(true);
        }

        AIThread = new Thread(AILoop);
        AIThread.Name = "AI";
        AIThread.Start();
    }

    public bool IsAIMoveReady()
    {
        return AImoveReady;
    }


    /// <summary>
    /// Delegates to the search-based path. MakeMoveSimple is the priority-based alternative.
    /// </summary>
    public bool MakeMove()
    {
        return MakeMoveComplex();
    }

    public bool MakeMoveComplex()
    {
        // A null readyMoves is treated as nothing left to play and returns true.
        if (readyMoves == null)
        {
            return true;
        }

        bool AIturnNotOver = false;
        if (readyMoves.Count > 0)
        {
            DebugSupport.PrintMoves(readyMoves);
            // Takes the last entry. AddBestMove keeps the list to one move, so this is the
            // search's choice.
            AIMove bestMove = readyMoves[readyMoves.Count-1];
            // The stored move still points at cards and nodes of a game copy. TransformMove swaps
            // them for the live game's instances before the move is executed.
            TransformMove(bestMove);
            // If the live game rejects the move, it stays in readyMoves and true is returned
            // without a retry.
            if (!ExecuteMove(bestMove, playController))
            {
                return true;
            }
            
            // A DoNothing move means the AI chose to stop, so no further search follows it.
            AIturnNotOver = bestMove.moveType != AIMove.MoveType.DoNothing;
            readyMoves.RemoveAt(readyMoves.Count-1);
        }
        // Example: a Deploy succeeds, the list empties and the game is not over, so a new thread
        // starts and false tells the caller to keep polling. A list that was empty from the start
        // leaves AIturnNotOver false and returns true.
        if (readyMoves.Count == 0)
        {
            if (AIturnNotOver && !game.IsGameOver())
            {
                StartAIthread();
                return false;
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Priority-based path. It picks from availableMoves by priority instead of using the search
    /// result, and ends the turn itself through the PlayController when nothing can be played.
    /// </summary>
    public bool MakeMoveSimple()
    {
        bool turnOver = false;
        if (MainGameUIController.Instance != null)
        {
            // Reattaches the handlers that StartAIthread detached.
            MainGameUIController.Instance.RegisterEventHandlers(true);
        }
        // Set by a failed search in AILoop or by an earlier end of turn, so no move is attempted.
        if (AIfinishTurn)
        {
            Debug.Log("- AI: end turn");
            turnOver = true;
        }
        else
        {
            // GetHighestPriorityMove returns null for an empty list or when every priority is
            // below 1, and that ends the turn just as a rejected move does.
            AIMove bestMove = GetHighestPriorityMove(availableMoves);
            if (bestMove != null)
            {
                turnOver = !ExecuteMove(bestMove, playController);
            }
            else
            {
                turnOver = true;
            }
        }

        if (turnOver)
        {
            AIfinishTurn = true;
            playController.EndTurn(game.OpposingPlayer.PlayerID);
        }
        else
        {
            // After a successful move the AI searches again for the next one.
            StartAIthread();
        }

        return turnOver;
    }

    #endregion

    #region move execution

    private bool ExecuteMove(AIMove move, PlayController pc)
    {
        return ExecuteMove(move, pc, false);
    }

    /// <summary>
    /// Falls back to this player's own PlayController when pc is null. The search passes each
    /// copy's controller, so simulated moves act on that copy. Returns the controller's success
    /// flag, true for DoNothing and false for any other type.
    /// </summary>
    private bool ExecuteMove(AIMove move, PlayController pc, bool failedOnce)
    {
        PlayController p = null;
        if (pc != null)
        {
            p = pc;
        }
        else
        {
            p = playController;
        }
        bool result = false;
        switch (move.moveType)
        {
            case  AIMove.MoveType.Deploy:
                result = p.DeployCreature(PlayerID, move.card as Creature, move.targetNode);
                break;
            
            case AIMove.MoveType.Move:
                result = p.MoveCreature(PlayerID, move.card as Creature, move.targetNode);
                break;
            
            // A target creature takes precedence over a target node. With neither, the ability is
            // used without a target.
            case AIMove.MoveType.ActivateAbility:
                if (move.targetCard != null)
                {
                    result = p.ActivateAbilityWithTargetCreature(PlayerID, move.card, move.targetCard as Creature);
                }
                else if (move.targetNode != null)
                {
                    result = p.ActivateAbilityWithTargetNode(PlayerID, move.card, move.targetNode);
                }
                else
                {
                    result = p.ActivateAbility(PlayerID, move.card);
                }
                break;

            // No target is passed here. AddAbilityMove or TransformMove has already stored the
            // sacrifice in the ability's chosenSacrifice.
            case AIMove.MoveType.ActivateSacrificeAbility:
                result = p.ActivateAbility(PlayerID, move.card);
                break;

            // Uses the same target order as ActivateAbility, but casts the card to Hero for the
            // creature-target and untargeted overloads.
            case AIMove.MoveType.ActivateHeroAbility:
                if (move.targetCard != null)
                {
                    result = p.ActivateAbilityWithTargetCreature(PlayerID, move.card as Hero, move.targetCard as Creature);
                }
                else if (move.targetNode != null)
                {
                    result = p.ActivateAbilityWithTargetNode(PlayerID, move.card, move.targetNode);
                }
                else
                {
                    result = p.ActivateAbility(PlayerID, move.card as Hero);
                }
                break;

            case AIMove.MoveType.DoNothing:
                result = true;
                break;

            default:
                break;
        }
        return result;
    }

    #endregion

    #region Main AI loop

    /// <summary>
    /// Body of the AI thread. The half-second sleep happens before any collection starts.
    /// </summary>
    private void AILoop()
    {
        try
        {
            Thread.Sleep(500);
            CollectMoves();
        }
        catch (Exception e)
        {
            // Any exception drops the candidate moves and marks the turn finished. The ready flag
            // below is still raised, and MakeMoveSimple then ends the turn.
            Debug.LogError("--------- AI Exception -------" + e.Message + e.Source);
            availableMoves.Clear();
            AIfinishTurn = true;
        }

        // Raised whether the search succeeded or threw.
        AImoveReady = true;
    }

    /// <summary>
    /// Searches a copy whose maximizing player is this player. Alpha and beta start fully open, and
    /// bestScore is reset so the root can record any score.
    /// </summary>
    private void CollectMoves()
    {
        AIGameCopy gameNode = MakeGameCopy(game, playerID);
        // The time limit is measured from here, after the first copy has been built.
        startTime = DateTime.Now;
        int alpha = Int32.MinValue;
        int beta = Int32.MaxValue;
        bestScore = alpha;

        SimulateMoves(gameNode, AISearchDepth, alpha, beta);
    }

    /// <summary>
    /// Alpha-beta search over game copies, where the copy's maxPlayer is the side to act, P2
    /// maximizes and P1 minimizes. For each candidate move, a fresh child copy applies it, may
    /// continue the same side's turn one level deeper, then switches sides, ends the turn and is
    /// scored at depth - 1. Returns alpha on P2 nodes and beta on P1 nodes.
    /// </summary>
    private int SimulateMoves(AIGameCopy gameNode, int depth, int alpha, int beta)
    {
        // Leaf node, scored by the copy's own evaluation. Depth counts same-side continuations as
        // well as turn switches.
        if (depth == 0)
        {
            return gameNode.EvaluationFunction();
        }
        // Fills the copy player's availableMoves with the full AI set, including hero abilities
        // and, above depth 1, DoNothing.
        gameNode.maxPlayer.CollectMovesSimple(true);
        int movesCount = gameNode.maxPlayer.availableMoves.Count;
        // With no moves, the node is evaluated as it stands instead of ending the turn.
        if (movesCount == 0)
        {
            DebugSupport.Print("No available moves for AI at depth " + depth + " ------ ");
            return gameNode.EvaluationFunction();
        }

        // One copy per move, all taken before any move is applied, so every branch starts from the
        // same state.
        AIGameCopy[] childNodes = new AIGameCopy[movesCount];
        for (int i = 0; i < movesCount; i++)
        {
            childNodes[i] = MakeGameCopy(gameNode, gameNode.maxPlayer.PlayerID);

        }

        AIMove curMove = null;
        // The branch is chosen by comparing against PLAYER_ID P2, not by which player is this AI.
        if (gameNode.maxPlayer.PlayerID == Player.PLAYER_ID.P2)
        {
            for (int i = 0; i < movesCount; i++)
            {
                curMove = gameNode.maxPlayer.availableMoves[i];
                // The move was generated against gameNode's objects, and this remaps its card,
                // targets and node onto the child copy's instances. The AIMove object itself is
                // changed, so afterwards it points into the child copy.
                childNodes[i].maxPlayer.TransformMove(curMove);

                SimulateMove(childNodes[i], curMove);
                // A real move lets the same side keep acting, so the child is searched again
                // without a turn switch, and that score alone can raise alpha.
                if (curMove.moveType != AIMove.MoveType.DoNothing)
                {
                    int score_max = SimulateMoves(childNodes[i], depth - 1, alpha, beta);
                    if (score_max > alpha)
                    {
                        alpha = score_max;
                    }
                    // Forces a garbage collection after every second child that recursed, to limit
                    // the memory held by the many copies.
                    if (i%2 == 0)
                    {
                        GC.Collect();
                    }
                }
                // Then the turn passes: maxPlayer is swapped, P2's turn is ended on the child's
                // controller and the opponent's reply is scored.
                childNodes[i].SwapMaxPlayer();
                childNodes[i].PlayController.EndTurn(Player.PLAYER_ID.P2);
                int score = SimulateMoves(childNodes[i], depth - 1, alpha, beta);
                // Records the child, its move and its score on the parent, with a label such as "
                // : 12>5".
                gameNode.AddChild(childNodes[i], curMove, score, true, " : " + score + ">" + alpha);
                if (score > alpha)
                {
                    alpha = score;
                }

                // Only the root records best moves, because depth equals AISearchDepth only there.
                if (depth == AISearchDepth)
                {
                    // Passes the running alpha, so a move is kept only when it raised the best
                    // score so far. Example: scores 4, 9 and 6 record the first move, then the
                    // second, and the third leaves 9 in place.
                    AddBestMove(curMove, alpha);
                }

                // Cut-off, because the minimizing caller never accepts a value at or above beta.
                if (alpha >= beta)
                {
                    break;
                }

                // Checked only after a child completes, so a started branch always finishes.
                if (isTimeLimitReached())
                {
                    break;
                }
            }
            return alpha;
        }
        else
        {
            for (int i = 0; i < movesCount; i++)
            {
                curMove = gameNode.maxPlayer.availableMoves[i];
                // Moves searched for the P1 side are tagged with P1 as their player.
                curMove.playerID = Player.PLAYER_ID.P1;
                childNodes[i].maxPlayer.TransformMove(curMove);

                SimulateMove(childNodes[i], curMove); 
                // Mirrors the maximizing branch: a same-side continuation alone can lower beta.
                if (curMove.moveType != AIMove.MoveType.DoNothing)
                {
                    int score_min = SimulateMoves(childNodes[i], depth - 1, alpha, beta);
                    if (score_min < beta)
                    {
                        beta = score_min;
                    }
                }
                // The turn passes from P1 to the other side before the reply is scored.
                childNodes[i].SwapMaxPlayer();
                childNodes[i].PlayController.EndTurn(Player.PLAYER_ID.P1);
                int score = SimulateMoves(childNodes[i], depth - 1, alpha, beta);
                gameNode.AddChild(childNodes[i], curMove, score, false, " : " + score + "<" + beta);

                if (score < beta)
                {
                    beta = score;
                }

                // Cut-off, because the maximizing caller already holds an alpha at least this
                // large.
                if (beta <= alpha)
                {
                    break;
                }

                if (isTimeLimitReached())
                {
                    break;
                }
            }
            return beta;
        }
    }

    /// <summary>
    /// Keeps a single move. readyMoves is cleared and replaced only on a strictly higher score, so
    /// a tie keeps the earlier move.
    /// </summary>
    private void AddBestMove(AIMove move, int score)
    {
        if (score > bestScore)
        {
            readyMoves.Clear();
            readyMoves.Add(move);
            bestScore = score;
        }
    }

    private bool isTimeLimitReached()
    {
        if (DateTime.Now - startTime > TIMELIMIT)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies the move on the copy through the copy's own PlayController rather than the live one.
    /// </summary>
    private static void SimulateMove(AIGameCopy game, AIMove move)
    {
        game.maxPlayer.ExecuteMove(move, game.PlayController);
    }

    #endregion

    #region Movement

    private void CollectMovesSimple()
    {
        CollectMovesSimple(false);
    }
    /// <summary>
    /// With AI true, as the search uses it, hero ability moves are also added, and above depth 1 a
    /// DoNothing move. Otherwise only creature and hand card moves are collected. Moves are
    /// appended without clearing the list.
    /// </summary>
    private void CollectMovesSimple(bool AI)
    {
        if (AI)
        {
            CollectCreatureMoveAttackAndAbilitiesMoves();
            CollectHandCardMoves();
            CollectHeroAbilityMoves();
            if (AISearchDepth > 1)
            {
                // DoNothing lets the search weigh stopping the turn. At depth 1 it is never
                // offered.
                AddMove(AIMove.MoveType.DoNothing, null, null, null, null);
                Debug.Log("Added DoNothing move");
            }
        }
        else
        {
            CollectCreatureMoveAttackAndAbilitiesMoves();
            CollectHandCardMoves();
        }
    }

    /// <summary>
    /// Spells and creatures in hand produce moves. A hero in hand throws, which AILoop catches as a
    /// failed search.
    /// </summary>
    private void CollectHandCardMoves()
    {
        foreach (var card in HandCards.cards)
        {
            if (card is Spell)
            {
                CollectHandSpellMoves(card as Spell);
            }
            else if (card is Creature)
            {
                CollectDeployMoves(card as Creature);
            }
            else if (card is Hero)
            {
                throw new Exception("AI has hero card in hand - check decks for errors. card id = " + card.CardClass);
            }
        }
    }

    /// <summary>
    /// Resources are checked once per card, then every empty node that Customization allows gets a
    /// move, so one creature card can yield many Deploy moves.
    /// </summary>
    private void CollectDeployMoves(Creature card)
    {
        bool possibleToDeploy = Customization.PlayerDeploysCreature(game, PlayerID, card, true);
        if (!possibleToDeploy)
        {
            //no resources to deploy (creature in hand - spell can still be deployed, if resources are available)
            return;
        }

        List<Node> allNodes = game.Grid.GetAllNodes();
        foreach (Node node in allNodes)
        {
            bool canDeploy = Customization.CanDeployToNode(PlayerID, card, node);
            if (canDeploy && node.Card == null)
            {
                AddMove(AIMove.MoveType.Deploy, card, null, node, game.Grid);
            }
        }
    }

    /// <summary>
    /// Targets are tried in this order: creature targets, node targets, sacrifice of a friendly
    /// creature, and otherwise one untargeted move. A spell without an ability, or one that fails
    /// the resource check, yields no moves.
    /// </summary>
    private void CollectHandSpellMoves(Spell card)
    {
        if (card.Ability == null)
        {
            return;
        }

        bool needsResources = Customization.CanActivateSpell(game, PlayerID, card);
        // AICheckShouldUseSpell returns true for every spell, so only the resource check filters
        // here.
        if (!needsResources || !AICheckShouldUseSpell(card))
        {
            return;
        }

        if (card.Ability.RequiresTargeting2() == Ability.TargetingType.Creature)
        {
            List<Creature> creatures = FindAbilityCreatureTargets(card);
            foreach (Creature targetCard in creatures)
            {
                if (Customization.ValidateAbilityTarget(game, PlayerID, card, targetCard))
                {
                    AddAbilityMove(AIMove.MoveType.ActivateAbility, card, targetCard);
                }
            }
        }
        else if (card.Ability.RequiresTargeting2() == Ability.TargetingType.Node)
        {
            List<Node> nodes = FindAbilityNodeTargets(card);
            foreach (Node node in nodes)
            {
                if (Customization.ValidateAbilityTarget(game, PlayerID, card, node))
                {
                    AddAbilityMove(AIMove.MoveType.ActivateAbility, card, null, node, game.Grid);
                }
            }
        }
        else if (card.Ability.requiresSacrifice)
        {
            List<Creature> creatures = FindFriendlyCreatureTargets();
            foreach (Creature targetCard in creatures)
            {
                if (Customization.ValidateAbilityTarget(game, PlayerID, card, targetCard))
                {
                    AddAbilityMove(AIMove.MoveType.ActivateSacrificeAbility, card, targetCard);
                }
            }
        }
        else
        {
            AddAbilityMove(AIMove.MoveType.ActivateAbility, card);
        }
    }

    /// <summary>
    /// Each friendly creature on the grid contributes both movement moves and ability moves.
    /// </summary>
    private void CollectCreatureMoveAttackAndAbilitiesMoves()
    {
        List<Creature> creatures = game.Grid.GetCreaturesForPlayer(PlayerID);
        foreach (Creature card in creatures)
        {
            CollectMovesForCreature(card);
            CollectAbilityMovesForCreature(card);
        }
    }

    /// <summary>
    /// Exhausted creatures are skipped. Others get one Move per adjacent node they can enter, since
    /// AICheckShouldMove accepts every node.
    /// </summary>
    private void CollectMovesForCreature(Creature card)
    {
        bool isCreatureExhausted = true;

        if ((card.GetActiveStats() as CreatureStats).exhausted == isCreatureExhausted)
        {
            return;
        }

        List<Node> possibleNodes = game.Grid.AdjacentNodesTo(card.HostNode);

        foreach (Node possibleNode in possibleNodes)
        {
            bool canEnter = Customization.CanEnterNode(card, possibleNode);

            if (canEnter && AICheckShouldMove(card, possibleNode))
            {
                AddMove(AIMove.MoveType.Move, card, null, possibleNode, game.Grid);
            }
        }
    }

    /// <summary>
    /// First adds a priority-100 move onto a stronghold the creature can conquer. Failing that, it
    /// adds a fight move against the first adjacent creature owned by the local player. Failing
    /// both, it reorders possibleNodes in place toward a goal and adds no move. Returns true when a
    /// move was added, when the creature already stands on a resource target (possibleNodes is
    /// emptied) or when no such target remains, and false after sorting.
    /// </summary>
    private bool ChooseMovementTarget(Creature card, 
        List<Node> possibleNodes)
    {
        bool finishedLoop = false;
        bool emergencyMove = false;
        bool forceGoingBackInEmergency = false;
        //go win
        foreach (Node node in possibleNodes)
        {
            if (node is Stronghold && card.CanConquerStrongholdNode(node) &&
                Customization.CanEnterNode(card, node))
            {
                AIMove move = AddMove(AIMove.MoveType.Move, card, null, node, game.Grid);
                move.priority = 100;
                finishedLoop = true;
                break;
            }
        }
        if (!finishedLoop)
        {
            //may kill something
            foreach (Node node in possibleNodes)
            {
                if (node.Card != null && node.Card.Owner == game.LocalPlayerID)
                {
                    Creature enemyCard = node.Card;
                    Customization.FightEventHelper helper = default;
                    Customization.FightEventHelper AIfightHelper = default;
                    // The predicted fight result sets the priority: 80 if the attacker wins, 75 if
                    // nobody dies or it is a tie, 30 if the defender wins.
                    Customization.FIGHT_RESULT res = Customization.CheckFightResult(card, enemyCard,
                        out helper, out AIfightHelper, true);
                    AIMove move = AddMove(AIMove.MoveType.Move, card, null, node, game.Grid);
                    if (res == Customization.FIGHT_RESULT.ATTACKER_WINS)
                    {
                        move.priority = 80;
                    }
                    else if (res == Customization.FIGHT_RESULT.NOT_OVER)
                    {
                        move.priority = 75; //nobody dies
                    }
                    else if (res == Customization.FIGHT_RESULT.TIE)
                    {
                        move.priority = 75;
                    }
                    else if (res == Customization.FIGHT_RESULT.DEFENDER_WINS)
                    {
                        move.priority = 30;
                    }
                    finishedLoop = true;
                    break;
                }
            }
        }
        // The body runs once and returns. The exception is when no resource node is found, which
        // sets emergencyMove and loops again to head for the local player's stronghold.
        while (!finishedLoop)
        {
            // A creature that cannot conquer heads for the enemy creature nearest to it. Going
            // back is allowed when ranking those targets.
            if ((card.GetActiveStats() as CreatureStats).canConquer == false)
            {
                List<Creature> targets = FindEnemyCreatureTargets();
                List<Node> targetNodes = new List<Node>();
                foreach (Creature target in targets)
                {
                    targetNodes.Add(target.HostNode);
                }
                SortMovementOptions(card, targetNodes, card.HostNode, true);
                if (targetNodes.Count == 0)
                {
                    return false;
                }
                SortMovementOptions(card, possibleNodes, targetNodes[0], forceGoingBackInEmergency);
            }
            else
            {
                // Creatures whose ability grants resources are sent to four fixed nodes around
                // their own stronghold, picked by the stronghold's row. Example: a stronghold at
                // (4, 0) gives (2, 2), (6, 2), (3, 1) and (5, 1).
                if (card.Ability != null && card.Ability.pEffect != null)
                {
                    int? resourceGain = (card.Ability.pEffect.pEffect as PlayerStats).resources;
                    if (resourceGain != null && resourceGain > 0)
                    {
                        List<Node> targetNodes = new List<Node>(4);
                        int sX = 0;
                        int sY = 0;
                        game.Grid.GetIndexFromReference(Stronghold, out sX, out sY);
                        if (sY == 0)
                        {
                            targetNodes.Add(game.Grid.GetNode(sX-2, 2));
                            targetNodes.Add(game.Grid.GetNode(sX+2, 2));
                            targetNodes.Add(game.Grid.GetNode(sX-1, 1));
                            targetNodes.Add(game.Grid.GetNode(sX+1, 1));
                        }
                        else
                        {
                            targetNodes.Add(game.Grid.GetNode(sX-2, 3));
                            targetNodes.Add(game.Grid.GetNode(sX+2, 3));
                            targetNodes.Add(game.Grid.GetNode(sX-1, 4));
                            targetNodes.Add(game.Grid.GetNode(sX+1, 4));
                        }

                        // Walks backwards so RemoveAt does not skip entries. Standing on any
                        // target already counts as done, and targets held by the opposing player
                        // are dropped.
                        for (int i = targetNodes.Count - 1; i >= 0; i--)
                        {
                            if (targetNodes[i].Card == card)
                            {
                                possibleNodes.Clear();
                                return true;
                            }
                            if (targetNodes[i].Card != null && targetNodes[i].Card.Owner == game.OpposingPlayer.PlayerID)
                            {
                                targetNodes.RemoveAt(i);
                            }
                        }

                        SortMovementOptions(card, targetNodes, card.HostNode, true);
                        if (targetNodes.Count == 0)
                        {
                            return true;
                        }
                        SortMovementOptions(card, possibleNodes, targetNodes[0], forceGoingBackInEmergency);
                        return false;
                    }
                }
                int? strength = (card.GetActiveStats() as CreatureStats).strength;
                // A strength above 2 (a null strength compares false) or an emergency sends the
                // creature toward the local player's stronghold.
                if (strength > 2 || emergencyMove)
                {
                    //go conquer opponent stronghold
                    SortMovementOptions(card, possibleNodes, game.LocalPlayer.Stronghold, forceGoingBackInEmergency);
                }
                else
                {
                    // Otherwise the creature heads for the nearest resource node not controlled by
                    // this player. The starting distance of 99 means nodes 99 or more away are
                    // never chosen.
                    List<Node> targetNodes = game.Grid.GetAllNodesWithCondition(node =>
                    {
                        NodeStats nStats = node.GetActiveStats() as NodeStats;
                        if ((nStats.type == NodeStats.NODE_TYPE.RESOURCE_1
                             || nStats.type == NodeStats.NODE_TYPE.RESOURCE_2)
                            && (!nStats.controlledBy.HasValue || (int)nStats.controlledBy.Value != (int)PlayerID))
                        {
                            return true;
                        }
                        return false;
                    });
                    Node closest = null;
                    int dist = 99;
                    foreach (Node node in targetNodes)
                    {
                        int curDist = game.Grid.GetDistanceBetweenNodes(node, card.HostNode);
                        if (curDist < dist)
                        {
                            closest = node;
                            dist = curDist;
                        }

                    }
                    if (closest == null)
                    {
                        emergencyMove = true;
                        continue;
                    }
                    SortMovementOptions(card, possibleNodes, closest, forceGoingBackInEmergency);
                }
            }
            return finishedLoop;
        }
        return finishedLoop;
    }

    /// <summary>
    /// Reorders possibleNodes in place by ascending distance to target. Unless allowGoingBack is
    /// set, nodes farther from target than the creature's current node are removed. Strict
    /// less-than insertion over a backward walk puts ties in reverse of their original order.
    /// Example: current distance 3 and distances [2, 4, 2], without going back, give [third,
    /// first].
    /// </summary>
    private void SortMovementOptions(Creature card, List<Node> possibleNodes, Node target, bool allowGoingBack)
    {
        //default sorting is by distance from target, in ascending order
        int curDistance = game.Grid.GetDistanceBetweenNodes(card.HostNode, target);
        List<KeyValuePair<int,Node>> distances = new List<KeyValuePair<int, Node>>(4);
        for (int i = possibleNodes.Count - 1; i >= 0; i--)
        {
            Node curNode = possibleNodes[i];
            int distance = game.Grid.GetDistanceBetweenNodes(curNode, target);
            if (distance > curDistance && !allowGoingBack)
            {
                possibleNodes.RemoveAt(i);
                continue;
            }
            KeyValuePair<int, Node> keyPair = new KeyValuePair<int, Node>(distance, curNode);
            bool inserted = false;
            for (int j = 0; j < distances.Count; j++)
            {
                KeyValuePair<int, Node> curPair = distances[j];
                if (keyPair.Key < curPair.Key)
                {
                    distances.Insert(j, keyPair);
                    inserted = true;
                    break;
                }
            }
            if (!inserted)
            {
                distances.Add(keyPair);
            }
        }

        possibleNodes.Clear();
        foreach (var curPair in distances)
        {
            possibleNodes.Add(curPair.Value);
        }
    }

    /// <summary>
    /// Uses the same targeting order as spells but has no sacrifice branch. AddAbilityMove still
    /// switches to a sacrifice move when the ability requires one.
    /// </summary>
    private void CollectAbilityMovesForCreature(Card card)
    {
        if (card.Ability == null || !Customization.CanActivateAbility(game, PlayerID, card) || 
            !AICheckShouldUseCreatureAbility(card as Creature))
        {
            return;
        }

        if (card.Ability.RequiresTargeting2() == Ability.TargetingType.Creature)
        {
            List<Creature> creatures = FindAbilityCreatureTargets(card);
            foreach (Creature targetCard in creatures)
            {
                if (Customization.ValidateAbilityTarget(game, PlayerID, card, targetCard))
                {
                    AddAbilityMove(AIMove.MoveType.ActivateAbility, card, targetCard);
                }
            }
        }
        else if (card.Ability.RequiresTargeting2() == Ability.TargetingType.Node)
        {
            List<Node> nodes = FindAbilityNodeTargets(card);
            foreach (Node node in nodes)
            {
                if (Customization.ValidateAbilityTarget(game, PlayerID, card, node))
                {
                    AddAbilityMove(AIMove.MoveType.ActivateAbility, card, null, node, game.Grid);
                }
            }
        }
        else
        {
            AddAbilityMove(AIMove.MoveType.ActivateAbility, card);
        }
    }

    /// <summary>
    /// Hero ability moves pass the AI veto first, then the hero and resource checks. Node targets
    /// use the overload that leaves targetCard null.
    /// </summary>
    private void CollectHeroAbilityMoves()
    {
        if (!AICheckShouldUseHeroAbility(heroCard))
        {
            return;
        }

        Ability ability = heroCard.Ability;

        if (!Customization.HeroCanActivateAbility(heroCard) || !Customization.CanActivateAbility(game, PlayerID, heroCard))
        {
            return;
        }

        if (ability.RequiresTargeting2() == Ability.TargetingType.Creature)
        {
            var creatures = FindAbilityCreatureTargets(heroCard);
            foreach (var targetCard in creatures)
            {
                if (Customization.ValidateAbilityTarget(game, PlayerID, heroCard, targetCard))
                {
                    if (Customization.HeroCanActivateAbility(heroCard)) //yes, twice
                    {
                        AddAbilityMove(AIMove.MoveType.ActivateHeroAbility, heroCard, targetCard);
                    }
                }
            }
        }
        else if (ability.RequiresTargeting2() == Ability.TargetingType.Node)
        {
            var nodes = FindAbilityNodeTargets(heroCard);
            foreach (var targetNode in nodes)
            {
                if (Customization.ValidateAbilityTarget(game, PlayerID, heroCard, targetNode))
                {
                    if (Customization.HeroCanActivateAbility(heroCard)) //yes, twice
                    {
                        AddAbilityMove(AIMove.MoveType.ActivateHeroAbility, heroCard, targetNode, game.Grid);
                    }
                }
            }
        }
        else if (ability.requiresSacrifice)
        {
            List<Creature> creatures = FindFriendlyCreatureTargets();
            foreach (Creature targetCard in creatures)
            {
                if (Customization.ValidateAbilityTarget(game, PlayerID, heroCard, targetCard))
                {
                    AddAbilityMove(AIMove.MoveType.ActivateSacrificeAbility, heroCard, targetCard);
                }
            }
        }
        else
        {
            AddAbilityMove(AIMove.MoveType.ActivateHeroAbility, heroCard);
        }
    }

    #endregion

    #region targeting

    /// <summary>
    /// Some card classes, matched with Card.AreSameClass, get dedicated target finders, and all
    /// others use the ability's recommended target type. Unsupported types are logged and return an
    /// empty list, so no move is generated.
    /// </summary>
    private List<Creature> FindAbilityCreatureTargets(Card card)
    {
        if (Card.AreSameClass(card.CardClass, 7))
        {
            return FindTargetsForFeralShaman();
        }
        else if (Card.AreSameClass(card.CardClass, 53))
        {
            return FindTargetsForTrephination();
        }
        else if (Card.AreSameClass(card.CardClass, 49) || Card.AreSameClass(card.CardClass, 78))
        {
            return FindEnemyCreatureTargets();
        }
        else if (Card.AreSameClass(card.CardClass, 74) || Card.AreSameClass(card.CardClass, 90))
        {
            return FindTargetsForUnderworldStroke();
        }

        switch (card.Ability.recommendedTargetType)
        {
            case Ability.TARGET.SINGLE_ADJACENT_ENEMY:
                return FindAdjacentCreatureTarget(card as Creature, false);
            case Ability.TARGET.SINGLE_ADJACENT_FRIENDLY:
                return FindAdjacentCreatureTarget(card as Creature, true);
            case Ability.TARGET.FRIENDLY_CREATURE:
            case Ability.TARGET.SACRIFICE_ADJACENT_UNITS:
                return FindFriendlyCreatureTargets();
            case Ability.TARGET.ENEMY_CREATURE:
                return FindEnemyCreatureTargets();
            case Ability.TARGET.ANY_CREATURE:
                return FindAnyCreatureTargets();
            case Ability.TARGET.ANY_DAMAGED_CREATURE:
                return FindAnyDamagedCreatureTargets();
            default:
                //ability secondary move, invalid target types and the rest
                DebugSupport.TNE("Creature targeting method " + card.Ability.recommendedTargetType 
                                                              + " not implemented for card " + card.Name);
                break;
        }
        return new List<Creature>(0);
    }

    /// <summary>
    /// Two classes use FindTargetsForSidth, and the rest follow the recommended target type.
    /// Unsupported types return an empty list.
    /// </summary>
    private List<Node> FindAbilityNodeTargets(Card card)
    {
        if (Card.AreSameClass(card.CardClass, 32) || Card.AreSameClass(card.CardClass, 92))
        {
            return FindTargetsForSidth();
        }

        switch (card.Ability.recommendedTargetType)
        {
            case Ability.TARGET.ANY_NODE:
                return FindAnyNode();
            case Ability.TARGET.ALL_FRIENDLY_NODES_INCLUDING_STRONGHOLD:
                return FindAnyFriendlyNode();
            case Ability.TARGET.ANY_ADJACENT_NODE:
                return FindAnyEmptyAdjacentNode(card as Creature);
            default:
                //ability secondary move, invalid target types and the rest
                DebugSupport.TNE("Node targeting method " + card.Ability.recommendedTargetType 
                                                          + " not implemented for card " + card.Name);
                break;
        }
        return new List<Node>(0);
    }

    /// <summary>
    /// P2's creatures qualify with more than 1 HP left, and any other creature only at exactly 1
    /// HP.
    /// </summary>
    private List<Creature> FindTargetsForTrephination()
    {
        return game.Grid.GetAllCreaturesWithCondition(creature =>
        {
            if (creature.Owner == Player.PLAYER_ID.P2)
            {
                return creature.HPLeft > 1;
            }
            return (creature.HPLeft == 1);
        });
    }

    /// <summary>
    /// Only P2's creatures with exactly 1 HP left qualify.
    /// </summary>
    private List<Creature> FindTargetsForFeralShaman()
    {
        return game.Grid.GetAllCreaturesWithCondition(creature =>
        {
            if (creature.Owner == Player.PLAYER_ID.P2)
            {
                return (creature.HPLeft == 1);
            }
            return false;
        });
    }

    /// <summary>
    /// Selects non-stronghold nodes that are not of the normal type and not controlled by P2.
    /// Uncontrolled nodes qualify.
    /// </summary>
    private List<Node> FindTargetsForSidth()
    {
        return game.Grid.GetAllNodesWithCondition(node =>
        {
            if (node is Stronghold)
            {
                return false;
            }
            NodeStats stats = node.GetActiveStats() as NodeStats;
            bool ownedByUs = stats.controlledBy == Node.NodeOwner.P2;
            bool isNormalNode = stats.type == NodeStats.NODE_TYPE.NORMAL;
            if (!ownedByUs && !isNormalNode)
            {
                return true;
            }
            return false;
        });
    }

    /// <summary>
    /// Returns creatures on nodes adjacent to card, split by whether their owner equals this
    /// player's ID. card must be a Creature, because HostNode is read from it.
    /// </summary>
    private List<Creature> FindAdjacentCreatureTarget(Creature card, bool friendly)
    {
        List<Node> adjacents = game.Grid.AdjacentNodesTo(card.HostNode);
        List<Creature> targets = new List<Creature>(4);
        foreach (Node node in adjacents)
        {
            if (node.Card != null)
            {
                if (friendly && node.Card.Owner == PlayerID)
                {
                    targets.Add(node.Card);
                }
                else if (!friendly && node.Card.Owner != PlayerID)
                {
                    targets.Add(node.Card);
                }
            }
        }
        return targets;
    }

    /// <summary>
    /// P1's creatures that still have movement points.
    /// </summary>
    private List<Creature> FindTargetsForUnderworldStroke()
    {
        return game.Grid.GetAllCreaturesWithCondition(creature =>
        {
            if (creature.Owner == Player.PLAYER_ID.P1)
            {
                CreatureStats stats = creature.GetActiveStats() as CreatureStats;
                return stats.movementPoints > 0;
            }
            return false;
        });
    }

    private List<Node> FindAnyNode()
    {
        return game.Grid.GetAllNodes();
    }

    /// <summary>
    /// Nodes whose controller matches this player's ID, compared as integers across the NodeOwner
    /// and PLAYER_ID enums. Uncontrolled nodes are skipped.
    /// </summary>
    private List<Node> FindAnyFriendlyNode()
    {
        return game.Grid.GetAllNodesWithCondition(node =>
        {
            Node.NodeOwner? owner = (node.GetActiveStats() as NodeStats).controlledBy;
            if (owner.HasValue && (int)owner.Value == (int)PlayerID)
            {
                return true;
            }
            return false;
        });
    }

    private List<Node> FindAnyEmptyAdjacentNode(Creature card)
    {
        List<Node> targets = new List<Node>();
        List<Node> adjacents = game.Grid.AdjacentNodesTo(card.HostNode);
        foreach (Node node in adjacents)
        {
            if (node.Card == null)
            {
                targets.Add(node);
            }
        }
        return targets;
    }

    private List<Creature> FindAnyCreatureTargets()
    {
        return game.Grid.GetAllCreatures();
    }

    /// <summary>
    /// Always returns P1's creatures regardless of this player's ID, whereas friendly targets use
    /// PlayerID.
    /// </summary>
    private List<Creature> FindEnemyCreatureTargets()
    {
        return game.Grid.GetCreaturesForPlayer(Player.PLAYER_ID.P1);
    }

    private List<Creature> FindFriendlyCreatureTargets()
    {
        return game.Grid.GetCreaturesForPlayer(PlayerID);
    }

    /// <summary>
    /// Creatures of either owner with a positive DamageTaken.
    /// </summary>
    private List<Creature> FindAnyDamagedCreatureTargets()
    {
        List<Creature> targets = game.Grid.GetAllCreaturesWithCondition(creature =>
        {
            if (creature.DamageTaken > 0)
            {
                return true;
            }
            return false;
        });
        return targets;
    }

    private List<AIMove> FindAllFreeMoves(List<AIMove> moves)
    {
        return FindAllResourceRelatedMoves(moves, false);
    }

    private List<AIMove> FindAllResourceMoves(List<AIMove> moves)
    {
        return FindAllResourceRelatedMoves(moves, true);
    }

    /// <summary>
    /// Splits moves by RequiresResources: true keeps only moves that need resources, false only
    /// free ones. The input order is kept.
    /// </summary>
    private List<AIMove> FindAllResourceRelatedMoves(List<AIMove> moves, bool resourcesNeeded)
    {
        List<AIMove> resourceMoves = new List<AIMove>(8);
        foreach (var move in moves)
        {
            var needsResource = move.RequiresResources();
            if (needsResource && resourcesNeeded)
            {
                resourceMoves.Add(move);
            }
            else if (!needsResource && !resourcesNeeded)
            {
                resourceMoves.Add(move);
            }
        }
        return resourceMoves;
    }

    #endregion

    #region AI logic

    /// <summary>
    /// Accepts every move. AICheckShouldUseCreatureAbility below likewise accepts every ability.
    /// </summary>
    private bool AICheckShouldMove(Creature card, Node targetNode)
    {
        bool result = true;
        return result;
    }

    private bool AICheckShouldUseCreatureAbility(Creature card)
    {
        bool result = true;
        return result;
    }

    /// <summary>
    /// Refuses only the hero class that Card.AreSameClass matches with 2.
    /// </summary>
    private bool AICheckShouldUseHeroAbility(Hero card)
    {
        if (Card.AreSameClass(card.CardClass, 2))
        {
            return false;
        }

        return true;
    }

    private bool AICheckShouldUseSpell(Spell card)
    {
        return true;
    }

    /// <summary>
    /// Default priority is 50. Spells and heroes take class-specific priorities, and one creature
    /// class gets 0 for its ability, so GetHighestPriorityMove never picks it.
    /// </summary>
    private void SetPriorityForMove(AIMove move)
    {
        int priority = 50; //default
        if (move.card is Spell)
        {
            priority = GetSpellPriority(move.card as Spell);
        }
        else if (move.card is Hero)
        {
            priority = GetHeroMovePriority(move.card as Hero);
        }
        else if (move.card is Creature)
        {
            if (move.moveType == AIMove.MoveType.ActivateAbility)
            {
                if (Card.AreSameClass(move.card.CardClass, 36))
                {
                    priority = 0;
                }
            }
        }
        move.priority = priority;
    }

    /// <summary>
    /// Class 13 gets 45. Class 47 asks AIExtensions, passing 2 with the hand size and deck count.
    /// All others get 50.
    /// </summary>
    private int GetHeroMovePriority(Hero hero)
    {
        int p = hero.CardClass;
        switch (p)
        {
            case 13:
                return 45;
            case 47:
                return AIExtensions.GetPriorityForCardDrawing(2, HandSize, deck.cards.Count);
            default:
                return 50;
        }
    }

    /// <summary>
    /// Class 26 asks AIExtensions, passing 3 with the hand size and deck count. Class 52 gets 0,
    /// and all others get 50.
    /// </summary>
    private int GetSpellPriority(Spell spell)
    {
        int p = spell.CardClass;
        switch (p)
        {
            case 26:
                int prio = AIExtensions.GetPriorityForCardDrawing(3, HandSize, deck.cards.Count);
                return prio;
            case 52:
                return 0;
            default:
                return 50;
        }
    }

    /// <summary>
    /// The threshold starts at 1 and uses &gt;=, so moves below priority 1 or without a priority
    /// are never picked, and among equal priorities the last in the list wins. A null or empty list
    /// returns null.
    /// </summary>
    private AIMove GetHighestPriorityMove(List<AIMove> moveList)
    {
        if (moveList == null)
        {
            return null;
        }
        int? highestPriority = 1;
        AIMove bestMove = null;
        foreach (var move in moveList)
        {
            if (move.priority >= highestPriority)
            {
                highestPriority = move.priority;
                bestMove = move;
            }
        }
        return bestMove;
    }

    #endregion

    #region move transformation

    /// <summary>
    /// Each copy gets a new PlayController constructed with true and linked back to that copy, so
    /// moves simulated through it act on the copy.
    /// </summary>
    private AIGameCopy MakeGameCopy(Game game, Player.PLAYER_ID maxPlayerID)
    {
        PlayController aiPlayController = new PlayController(true);
        AIGameCopy gameCopy = new AIGameCopy(game, aiPlayController, maxPlayerID);
        aiPlayController.game = gameCopy;
        
        return gameCopy;
    }

    /// <summary>
    /// Rebinds a move built on another game's objects to this player's game by CardID: card, grid,
    /// target creature, sacrifice choice and target node. The search uses it to carry a move into a
    /// child copy, and MakeMoveComplex uses it to carry the chosen move into the live game.
    /// </summary>
    private void TransformMove(AIMove move)
    {
        // Hero moves always use this player's own hero card.
        if (move.card is Hero)
        {
            move.card = HeroCard;
        }
        move.grid = game.Grid;
        var localCreatures = FindFriendlyCreatureTargets();
        var opponentCreatures = FindEnemyCreatureTargets();
        //transform move card by finding correct instance from players hand
        if (move.moveType == AIMove.MoveType.Deploy || move.moveType == AIMove.MoveType.ActivateAbility ||
            move.moveType == AIMove.MoveType.ActivateSacrificeAbility)
        {
            // Deploy and ability moves look in the hand first. If no hand card matches, the
            // existing reference is kept.
            if (HandCards.cards != null)
            {
                Card correctCard = null;
                foreach (var card in HandCards.cards)
                {
                    if (card.CardID == move.card.CardID)
                    {
                        correctCard = card;
                        break;
                    }
                }
                if (correctCard != null)
                {
                    move.card = correctCard;
                }
            }
        }
        //transform creature move and ability by finding correct instance from available units
        if (move.moveType == AIMove.MoveType.Move || move.moveType == AIMove.MoveType.ActivateAbility)
        {
            // Board creatures are checked afterwards, so for ActivateAbility a creature found on
            // the board replaces any hand match.
            if (localCreatures != null)
            {
                foreach (var localCard in localCreatures)
                {
                    if (localCard.CardID == move.card.CardID)
                    {
                        move.card = localCard;
                        break;
                    }
                }
            }
        }
        

        // Opponent creatures are searched first and friendly ones second, so a CardID found on
        // both sides resolves to the friendly creature.
        if (move.targetCard != null)
        {
            //transform targetCard from ability
            foreach (var opponentCard in opponentCreatures)
            {
                if (opponentCard.CardID == move.targetCard.CardID)
                {
                    move.targetCard = opponentCard;
                    break;
                }
            }
            foreach (var localCard in localCreatures)
            {
                if (localCard.CardID == move.targetCard.CardID)
                {
                    move.targetCard = localCard;
                    break;
                }
            }

            // For sacrifice abilities, the chosen sacrifice is reset to the matching friendly
            // creature in this game.
            if (move.card.Ability != null && move.card.Ability.requiresSacrifice)
            {
                foreach (var localCard in localCreatures)
                {
                    if (localCard.CardID == move.targetCard.CardID)
                    {
                        move.card.Ability.chosenSacrifice = localCard;
                        break;
                    }
                }
            }
        } 
        if (move.targetNode != null)
        {
            //move coordinates
            KeyValuePair<int, int> targetIndex = move.targetNode.Grid.GetIndexFromReference(move.targetNode);
            move.targetNode = game.Grid.GetNode(targetIndex.Key, targetIndex.Value);
        }
    }

    #endregion

    #region AImove creation

    /// <summary>
    /// Each generated move is appended to availableMoves and returned so callers such as
    /// ChooseMovementTarget can set its priority.
    /// </summary>
    private AIMove AddMove(AIMove.MoveType moveType, Card card, Card targetCard, Node targetNode, NodeGrid grid)
    {
        AIMove move = new AIMove
        {
            moveType = moveType,
            card = card,
            targetCard = targetCard,
            targetNode = targetNode,
            grid = grid,
        };
        availableMoves.Add(move);
        return move;
    }

    private AIMove AddMove(AIMove.MoveType moveType, Card card)
    {
        return AddMove(moveType, card, null);
    }

    private AIMove AddMove(AIMove.MoveType moveType, Card card, Card targetCard)
    {
        return AddMove(moveType, card, targetCard, null, null);
    }

    private AIMove AddAbilityMove(AIMove.MoveType moveType, Card card)
    {
        return AddAbilityMove(moveType, card, null, null, null);
    }

    private AIMove AddAbilityMove(AIMove.MoveType moveType, Card card, Card targetCard)
    {
        return AddAbilityMove(moveType, card, targetCard, null, null);
    }

    private AIMove AddAbilityMove(AIMove.MoveType moveType, Card card, Node node, NodeGrid grid)
    {
        return AddAbilityMove(moveType, card, null, node, grid);
    }

    /// <summary>
    /// For sacrifice abilities, the target is stored as chosenSacrifice on the card's ability,
    /// which keeps only the latest target set here. The move type is forced to
    /// ActivateSacrificeAbility whatever the caller passed.
    /// </summary>
    private AIMove AddAbilityMove(AIMove.MoveType moveType, Card card, Card targetCard, Node node, NodeGrid grid)
    {
        if (card.Ability.requiresSacrifice)
        {
            card.Ability.chosenSacrifice = targetCard;
            moveType = AIMove.MoveType.ActivateSacrificeAbility;
        }

        return AddMove(moveType, card, targetCard, node, grid);
    }

    #endregion
}
