/*
 * Describes one candidate AI action: its kind, the acting player (P2 unless set), the source and
 * target card or node on a grid, the resource cost, and a priority clamped to the range 0–100.
 * DoNothing, AlphaPruned and BetaPruned carry no card and print as their type name alone.
 */
using System;
using System.Linq;

using GarbeRio.GameEngine;

public class AIMove
{
	public enum MoveType{
		DoNothing,
		Deploy,
		Move,
		Attack,
		ActivateAbility,
		ActivateSacrificeAbility,
		ActivateHeroAbility,
		
		AlphaPruned,
		BetaPruned,
	}
	
	public const int AI_MOVE_DEFAULT_PRIORITY = 50;
	
	public const int AI_MOVE_PRIORITY_MAX = 100;
	
	public const int AI_MOVE_PRIORITY_MIN = 0;
	
	/*
	 * Location where the action is being taken
	 */
	public NodeGrid grid;
	
	public MoveType moveType;
	
	public Player.PLAYER_ID playerID = Player.PLAYER_ID.P2;
	
	public Card card;
	public Card targetCard;
	
	public Node targetNode;
	
	public int resourcesRequired;

	
	private int _priority = AI_MOVE_DEFAULT_PRIORITY;
	/*
	 * represents priority of the move, should be in the range of 0 to 100 (0 lowest priority, 100 highest priority), default is 50
	 */
	public int priority {
		get{
			return _priority;
		}
		// Out-of-range values are clamped rather than rejected: 150 is stored as 100, and -5 is
		// stored as 0.
		set{ 
			// clamp value between 0 and 100
				_priority = Math.Min(Math.Max(value,AI_MOVE_PRIORITY_MIN),AI_MOVE_PRIORITY_MAX);
		}
	}
	
	
	public AIMove()
	{
	}
	
	/// <summary>
	/// Only Deploy, ActivateAbility and ActivateHeroAbility cost resources.
	/// ActivateSacrificeAbility, Move and Attack do not.
	/// </summary>
	public bool RequiresResources(){
		if(moveType == MoveType.Deploy || moveType == MoveType.ActivateAbility || moveType == MoveType.ActivateHeroAbility){
			return true;
		}
		
		return false;
	}
	
	public override string ToString(){
		
		if(moveType == MoveType.DoNothing || moveType == MoveType.AlphaPruned || moveType == MoveType.BetaPruned){
			return moveType.ToString();
		}
		
	    // Every move type except the three above needs card set. The target node is printed as its
	    // index on grid, so grid must be set whenever targetNode is.
	    return playerID.ToString() + " " + moveType.ToString() + " " + card.Name +	"(id" + card.CardClass +"-"+ card.CardID+") " + 
			(targetCard != null ? " target : " + targetCard.Name+ "(id" + targetCard.CardClass+")" : string.Empty) + 
			(targetNode != null ? " node: " + grid.GetIndexFromReference(targetNode).ToString() : string.Empty);
	}
}
