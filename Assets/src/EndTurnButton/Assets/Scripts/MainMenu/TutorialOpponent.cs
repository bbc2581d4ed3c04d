using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The opponent of the first three tutorials: it makes the moves that TutorialSteps script for it, one per
/// MakeMove (MainGameUIController's TutorialPoller calls it as it calls AIOpponent).
/// </summary>
public class TutorialOpponent : Player
{
	public static TutorialOpponent Instance;

	/// A text of the tutorial follows the move: the poller shows it and waits for the player's tap.
	public bool showTutorialText;

	public TutorialOpponent(PLAYER_ID id, Game aGame, PlayController playController)
		: base(id, aGame, playController)
	{
		// The last opponent constructed becomes Instance.
		Instance = this;
	}

	public void BeginTurn()
	{
		showTutorialText = false;
		UnregisterEventHandlers();
	}

	// As AIOpponent.StartAIthread: the poller registers MainGameUIController's handlers again before each move.
	private static void UnregisterEventHandlers()
	{
		if (MainGameUIController.Instance != null)
		{
			MainGameUIController.Instance.UnregisterEventHandlers(true);
		}
	}

	/// Makes the next scripted move; true when the opponent has no more moves this turn.
	public bool MakeMove()
	{
		TutorialUIController tutorial = TutorialUIController.Instance;
		string[] step = tutorial.CurrentStep;
		// On a "say" step no move is made; false keeps the turn open while the text waits.
		if (step != null && step[0] == "say")
		{
			UnregisterEventHandlers();
			return false;	// the player reads the tutorial's text first
		}
		// Any other step, or the end of the steps, means the opponent has nothing scripted this
		// turn.
		if (step == null || (step[0] != "foe-deploy" && step[0] != "foe-move"))
		{
			// The poller leaves the turns that the tutorial holds for its texts to be ended here.
			if (IsHeldTurn())
			{
				playController.EndTurn(PlayerID);
			}
			return true;
		}
		// "foe-deploy C N" / "foe-move C N": step[1] is the card class, step[2] the board index; a
		// malformed number throws here.
		int cardClass = int.Parse(step[1]);
		Node node = tutorial.NodeAt(int.Parse(step[2]));
		bool made;
		if (step[0] == "foe-deploy")
		{
			Creature critter = HandCards.cards.Find(c => c.CardClass == cardClass) as Creature;
			made = critter != null && playController.DeployCreature(PlayerID, critter, node);
		}
		else
		{
			Creature critter = game.Grid.GetCreaturesForPlayer(PlayerID).Find(c => c.CardClass == cardClass);
			made = critter != null && playController.MoveCreature(PlayerID, critter, node);
		}
		// The step is passed even when the move failed, so a failed scripted move is logged rather
		// than stalling the tutorial.
		if (!made)
		{
			Debug.LogWarning("Tutorial opponent could not make its move: " + string.Join(" ", step));
		}
		tutorial.StepDone();
		step = tutorial.CurrentStep;
		// After the move, a following "say" asks the poller to show that text.
		showTutorialText = step != null && step[0] == "say";
		UnregisterEventHandlers();
		return false;
	}

	// The turns on which MainGameUIController.TutorialPoller does not end the opponent's turn.
	private bool IsHeldTurn()
	{
		// Only these turns of the first three tutorials are held; on every other turn the poller
		// ends the turn itself.
		int turn = game.TurnNumber;
		switch (TutorialManager.Instance.CurrentTutorial)
		{
		case TutorialManager.TutorialProgress.RULES_1: return turn == 2 || turn == 4;
		case TutorialManager.TutorialProgress.RULES_2: return turn == 2 || turn == 4 || turn == 8;
		case TutorialManager.TutorialProgress.RULES_3: return turn == 2 || turn == 6;
		default: return false;
		}
	}
}
