using System;
using System.IO;
using GarbeRio.GameEngine;
using UnityEngine;
using P = GarbeRio.GameEngine.Player.PLAYER_ID;
using Progress = GarbeRio.GameEngine.TutorialManager.TutorialProgress;

// The tutorial: the first tutorial played through GridTest.StartTutorialGame to its end, and its checks.
[Collection("Unity host")]
public class TutorialTests
{
	/// <summary>
	/// Runs once for the class, before any test uses the card data.
	/// </summary>
	static TutorialTests()
	{
		// the boot loads the cards (StaticInitializer)
		CardManager.Initialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "cards.xml")));
	}

	public TutorialTests()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ExtraordinariesTutorialTests");
		// Clears the saved tutorial progress, so each test starts from the tutorial it sets and
		// not from an earlier run.
		PlayerPrefs.DeleteKey("TutorialsDone");
		PlayerPrefs.DeleteKey("TutorialSkipped");
		// Releases the singletons, so each test gets fresh instances.
		Game.Release();
		PlayController.Release();
		TutorialManager.Release();
		TutorialUIController.Release();
	}

	// The tutorial screen's tap starts RULES_1 (GridTest.StartTutorialGame); then what the match scene does with it:
	// GridTest.Awake and InitTutorialGame deal the board, GridTest.DelayedTutorialUI shows the first step.
	static TutorialUIController StartTutorial(Progress progress)
	{
		TutorialManager.Instance.CurrentTutorial = progress;
		TutorialUIController screen = TutorialUIController.Instance;
		screen.SetTutorialUI();
		Tap(screen);
		Assert.True(TutorialManager.GameStarted);
		Assert.IsType<TutorialOpponent>(Game.Instance.OpposingPlayer);

		// The next Instance call below gets a fresh controller for the match scene.
		TutorialUIController.Release();		// the tutorial screen is gone with its scene
		Game game = Game.Instance;
		// The play controller is set before the grid and game are set up.
		game.PlayController = PlayController.Instance;
		game.InitGrid(TutorialScenario.GetLayout(TutorialManager.Instance.chosenEnemy.scenarioType));
		game.InitGame();
		TutorialUIController tutorial = TutorialUIController.Instance;
		tutorial.SetTutorialUI();
		return tutorial;
	}

	// The bird's "continue", once the text has been up for a moment (DelayedAllowInput).
	static void Tap(TutorialUIController tutorial)
	{
		Assert.True(TutorialUIController.WaitForUserInput);
		// Called directly instead of waiting out the delay before the tap.
		tutorial.DelayedAllowInput();
		tutorial.UserTapped();
	}

	static string Step(TutorialUIController tutorial)
	{
		// A step such as "deploy 35 17" is the action, then the card class, then the node index.
		return string.Join(" ", tutorial.CurrentStep);
	}

	static Card InHand(int cardClass)
	{
		return Game.Instance.LocalPlayer.HandCards.cards.Find(c => c.CardClass == cardClass);
	}

	static Creature Unit(int cardClass)
	{
		return Game.Instance.Grid.GetCreaturesForPlayer(P.P1).Find(c => c.CardClass == cardClass);
	}

	// The opponent's turn, as MainGameUIController.TutorialPoller makes it.
	static void OpponentTurn(TutorialUIController tutorial)
	{
		int turn = Game.Instance.TurnNumber;
		TutorialOpponent.Instance.BeginTurn();
		// MakeMove returns true once the opponent is finished; 20 moves at most, so a stuck
		// opponent cannot hang the test.
		for (int i = 0; i < 20 && !TutorialOpponent.Instance.MakeMove(); i++)
		{
			if (TutorialOpponent.Instance.showTutorialText)
			{
				tutorial.SetTutorialUI();
				Tap(tutorial);
			}
		}
		// If the opponent's moves did not end its turn, the turn is ended for it.
		if (Game.Instance.TurnNumber == turn)
		{
			PlayController.Instance.EndTurn(P.P2);
		}
		tutorial.SetTutorialUI();
	}

	// What MainGameUIController.PlayCreatureTo does with a creature of the hand or of the board.
	static bool Play(TutorialUIController tutorial, Creature critter, Node node)
	{
		// A creature with no host node is still in the hand and is checked as a deployment;
		// otherwise it is checked as a move. PlayCard runs only if the tutorial allows it.
		bool asked = critter.HostNode == null ? tutorial.CanDeployToNode(P.P1, critter, node) : tutorial.IsValidMovementTargetForCreature(node);
		bool deployed;
		bool played = asked && PlayController.Instance.PlayCard(P.P1, critter, node, out deployed);
		tutorial.SetTutorialUI();
		return played;
	}

	[Fact]
	public void TheFirstTutorialIsPlayedToItsEnd()
	{
		TutorialUIController tutorial = StartTutorial(Progress.RULES_1);
		Game game = Game.Instance;
		Assert.Equal(2, game.LocalPlayer.HandCards.cards.Count);
		Tap(tutorial);
		Tap(tutorial);
		Assert.Equal("deploy 35 17", Step(tutorial));

		Creature guard = InHand(35) as Creature;
		Assert.True(Play(tutorial, guard, tutorial.NodeAt(17)));
		Tap(tutorial);
		Assert.True(Play(tutorial, guard, tutorial.NodeAt(12)));
		Tap(tutorial);
		Assert.True(tutorial.CanEndTurn());
		PlayController.Instance.EndTurn(P.P1);
		tutorial.SetTutorialUI();

		OpponentTurn(tutorial);
		// Turns count both players' turns: P1 plays turn 1, the opponent turn 2, so P1 is back on
		// turn 3.
		Assert.Equal(3, game.TurnNumber);
		Tap(tutorial);
		// From 17 to 12 to 7, the guard walks up the middle column one row per move.
		Assert.True(Play(tutorial, guard, tutorial.NodeAt(7)));
		Assert.True(game.IsGameOver());

		// IfGameOverScreen hands the end to the tutorial; the tap on the victory text goes on to the next tutorial
		tutorial.SetTutorialUI();
		Assert.True(TutorialManager.playerWon);
		Tap(tutorial);
		Assert.True(TutorialManager.Instance.IsTutorialDone(Progress.RULES_1));
		Assert.Equal(Progress.RULES_2, TutorialManager.Instance.CurrentTutorial);

		// the next run goes on from there
		TutorialManager.Release();
		Assert.Equal(Progress.RULES_2, TutorialManager.Instance.CurrentTutorial);
	}

	[Fact]
	public void QuittingFromTheMatchMenuSkipsTheTutorialForGood()
	{
		StartTutorial(Progress.RULES_1);
		// MainGameUIController.ForfeitConfirmation in a tutorial
		PlayController.Instance.Forfeit(P.P1);
		TutorialManager.Instance.UserSkippedTutorial();
		Assert.Equal(Progress.DONE, TutorialManager.Instance.CurrentTutorial);
		Assert.False(TutorialManager.Instance.IsTutorialDone(Progress.RULES_1));

		// A fresh manager reads the saved progress, so the skip holds for later runs.
		TutorialManager.Release();
		Assert.Equal(Progress.DONE, TutorialManager.Instance.CurrentTutorial);
		Assert.True(TutorialManager.Instance.IsTutorialDone(Progress.DONE));
	}

	[Fact]
	public void AMoveThatTheStepDoesNotAskForIsRefused()
	{
		TutorialUIController tutorial = StartTutorial(Progress.RULES_1);
		Tap(tutorial);
		Tap(tutorial);
		// the step asks for the Stone Guard on the stronghold: the rules would take the Iron Beast there, the tutorial not
		Creature beast = InHand(76) as Creature;
		Node stronghold = tutorial.NodeAt(17);
		Assert.True(Customization.CanDeployToNode(P.P1, beast, stronghold));
		Assert.False(Play(tutorial, beast, stronghold));
		// Nothing was placed, and the step is unchanged.
		Assert.Null(stronghold.Card);
		Assert.False(tutorial.CanEndTurn());
		Assert.Equal("deploy 35 17", Step(tutorial));
	}

	// Each scripted tutorial match is won by doing what its steps ask; in free play the unit walks on to the
	// enemy stronghold.
	[Theory]
	[InlineData(Progress.RULES_2)]
	[InlineData(Progress.RULES_3)]
	public void TheOtherRuleTutorialsArePlayedToTheirEnd(Progress progress)
	{
		TutorialUIController tutorial = StartTutorial(progress);
		Game game = Game.Instance;
		// Capped at 100 passes, so a tutorial that never ends fails instead of hanging.
		for (int i = 0; i < 100 && !game.IsGameOver(); i++)
		{
			string[] step = tutorial.CurrentStep;
			if (TutorialUIController.WaitForUserInput)
			{
				Tap(tutorial);
			}
			else if (game.PlayerIDWithTurn == P.P2)
			{
				OpponentTurn(tutorial);
			}
			else if (step[0] == "deploy" || step[0] == "move")
			{
				int cardClass = int.Parse(step[1]);
				Creature critter = step[0] == "deploy" ? InHand(cardClass) as Creature : Unit(cardClass);
				Assert.True(Play(tutorial, critter, tutorial.NodeAt(int.Parse(step[2]))), string.Join(" ", step));
			}
			else
			{
				Assert.Contains(step[0], new[] { "end", "play" });
				if (step[0] == "play")
				{
					// the unit on the board's middle column, nearest to the enemy stronghold (2)
					Creature critter = null;
					int y = 5;
					foreach (Creature c in game.Grid.GetCreaturesForPlayer(P.P1))
					{
						int cx, cy;
						game.Grid.GetIndexFromReference(c.HostNode, out cx, out cy);
						if (cx == 2 && cy < y)
						{
							critter = c;
							y = cy;
						}
					}
					// With 5 nodes per row, y * 5 - 3 is the middle-column node one row up: a unit
					// on row 3 goes to node 12.
					Play(tutorial, critter, tutorial.NodeAt(y * 5 - 3));
				}
				PlayController.Instance.EndTurn(P.P1);
				tutorial.SetTutorialUI();
			}
		}
		Assert.True(game.IsGameOver());
		tutorial.SetTutorialUI();
		Assert.True(TutorialManager.playerWon);
	}
}
