/*
 * Builds a standalone game for AI search from a live Game. It holds a copied grid, both players
 * rebuilt as AIOpponent, and the original's turn, game-over, randomizer and deployment state, and
 * it is flagged as an AI copy. Each copy can keep child copies together with the move, score and
 * max/min flag that led to them, and StringTree prints that tree as indented text. SetMaxPlayer
 * chooses the maximizing side once all players exist, and SwapMaxPlayer flips it.
 */
using System;
using System.Collections.Generic;

using GarbeRio.GameEngine;

public class AIGameCopy : Game
{
	public List<AIGameCopy> children = new List<AIGameCopy>(8);
	public AIOpponent maxPlayer = null;
	public AIOpponent AIPlayer = null;
	
	public AIMove move = null;
	
	public int score = 0;
	public bool max = false;
	
	public string message = null;
	
	public AIGameCopy(Game originalGame, PlayController copyPlayController, Player.PLAYER_ID maxPlayerID)
	{
		this.AI_COPY = true;
		this.playController = copyPlayController;
		// The grid is built from the original first, then its nodes are copied with this copy
		// passed in as their game.
		this.grid = new NodeGrid(originalGame.Grid, true);
		this.grid.CopyGridNodesFrom(originalGame.Grid, this);
		
		// Slot 0 holds P1 and slot 1 holds P2, which is the mapping SetMaxPlayer relies on.
		players = new Player[2];
		Players[0] = new AIOpponent(originalGame.Players[0], this, copyPlayController, true);
		// The second player is also kept in AIPlayer, so both fields point to the same object.
		AIPlayer = new AIOpponent(originalGame.Players[1], this, copyPlayController, true);
		Players[1] = AIPlayer;
		
		playerWithTurn = originalGame.PlayerIDWithTurn;
		turnNumber = originalGame.TurnNumber;
		gameOver = originalGame.IsGameOver();
		localPlayerID = originalGame.LocalPlayerID;
		
		randomizer = originalGame.Randomizer;
		randomSeed = originalGame.RandomSeed;
		
		type = originalGame.Type;
		previousUnitDeployed = originalGame.PreviousUnitDeployed;
		
		// Must run after Players is filled, or maxPlayer would be set to null.
		SetMaxPlayer(maxPlayerID);
	}
	
	private void SetMaxPlayer(Player.PLAYER_ID maxPlayerID){
		if(maxPlayerID == Player.PLAYER_ID.P1){
			maxPlayer = Players[0] as AIOpponent;
		}else{
			maxPlayer = Players[1] as AIOpponent;
		}
	}
	
	/// <summary>
	/// Both slots hold AIOpponent instances built in the constructor, so the cast never yields null
	/// here.
	/// </summary>
	public void SwapMaxPlayer(){
		if(maxPlayer.PlayerID == Player.PLAYER_ID.P1){
			maxPlayer = Players[1] as AIOpponent;
		}else{
			maxPlayer = Players[0] as AIOpponent;
		}
	}
	
	public void AddChild(AIGameCopy child, AIMove move, int score, bool max, string message){
	}
	
	public void ClearChildren()
	{
		children.Clear();
	}
	
	public string StringTree()
	{
		return StringTree(0);
	}
	
	/// <summary>
	/// Walks the tree depth-first in preorder and indents each level by one "|    ". Example: depth
	/// 1, score 12, max true, no move and no children gives "|    12 : max:  childs:0\n".
	/// </summary>
	public string StringTree(int depth){
		
		string prefix = string.Empty;
		for(int i = 0; i < depth; i++){
			prefix += "|    ";
		}
		
		string output = prefix + score +" : "+ (max ? "max: " : "min : ") + (move != null ? move.ToString() : string.Empty) + " childs:" +children.Count +"\n";
		depth++;
		foreach(AIGameCopy child in children){
			output += child.StringTree(depth);
		}
		
		return output;
	}
	
	public static void PrintMoveList(List<AIMove> moveList)
	{
		foreach(AIMove move in moveList){
			DebugSupport.Print(move.ToString()+" ");
		}
	}
}
