using System.Linq;
using Extraordinaries.Host;
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

// The developer tools (job 24): RatingTest's "Calculate", the Glicko rating update of RatingCalculatorTest; RatingTest on the host (--tool).
[Collection("Unity host")]
public class ToolsTests
{
	[Fact]
	public void RatingTestsCalculationIsGlickoWithTheGamesLimits()
	{
		// RatingTest's starting values (Reset), left player wins: one Glicko game with RD 300 + deck RD 50 would move
		// the ratings by 162.21; the game allows 150 at most. The new RD is Glicko's 290.23 less the deck RD.
		double p1 = 1500, p1RD = 300, p1DeckRD = 50, p2 = 1500, p2RD = 300, p2DeckRD = 50;
		RatingCalculatorTest.UpdateRatings(ref p1, ref p1RD, ref p1DeckRD, ref p2, ref p2RD, ref p2DeckRD);
		Assert.Equal(1650, p1, 6);
		Assert.Equal(1350, p2, 6);
		// Glicko's new RD less the deck RD: 290.23 - 50 = 240.23.
		Assert.Equal(240.23, p1RD, 2);
		// Both sides start with the same RDs, so both get the same new RD.
		Assert.Equal(p1RD, p2RD, 6);
		Assert.InRange(p1DeckRD, 0, 50);

		// a sure win moves the ratings by the least change, 1, and the RDs stay at their floor, 30
		double w = 2500, wRD = 30, wDeck = 0, l = 1000, lRD = 30, lDeck = 0;
		RatingCalculatorTest.UpdateRatings(ref w, ref wRD, ref wDeck, ref l, ref lRD, ref lDeck);
		Assert.Equal(2501, w, 6);
		Assert.Equal(999, l, 6);
		Assert.Equal(30, wRD, 6);
		// The shown rating is the rating less one RD: 2501 - 30 = 2471.
		Assert.Equal(2471, RatingCalculatorTest.GetRealRating(w, wRD));
	}

	[Fact]
	public void RatingTestOnTheHostTakesTypedRatingsAndShowsTheNewOnes()
	{
		// Stops any running host, so Start below boots the tool and not a game left from another
		// test.
		UnityEngine.Host.Quit();
		Scenes.Tool = "RatingTest";
		try
		{
			HostTests.Start();
			// its OnGUI: ratings typed into its fields, the right player chosen as the winner, Calculate pressed
			Program.Run("enter P1 Rating=1700");
			// Field 4 is the fifth text field, P2 RD, as the last assertion checks.
			Program.Run("enter 4=250");
			Program.Run("press Right");
			Program.Run("press Calculate");
			double p1 = 1700, p1RD = 300, p1DeckRD = 50, p2 = 1500, p2RD = 250, p2DeckRD = 50;
			// The winner's values go first, so the right player's values come before the left
			// player's.
			RatingCalculatorTest.UpdateRatings(ref p2, ref p2RD, ref p2DeckRD, ref p1, ref p1RD, ref p1DeckRD);
			GUI.Drawn[] fields = GUI.LastFrame.FindAll(d => d.kind == "text field").ToArray();
			Assert.Equal(new[] { p1, p1RD, p1DeckRD, p2, p2RD, p2DeckRD }, fields.Select(f => double.Parse(f.text)));
			Assert.Equal("P2 RD", fields[4].label);
		}
		finally
		{
			// Reset here, so later tests start the game and not the tool.
			Scenes.Tool = null;
			UnityEngine.Host.Quit();
		}
	}
}
