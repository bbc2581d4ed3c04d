using System;

namespace GarbeRio.Extraordinaries.Server
{
	/// <summary>
	/// Glicko-style rating update in which each deck's RD is added to its player's RD for the match
	/// calculation.
	/// </summary>
	public static class RatingCalculatorTest
	{
		public struct RatingsResult
		{
			public double p1Rating;
			public double p2Rating;
			public double p1RD;
			public double p2RD;
		}
	
		/// <summary>
		/// q = ln(10) / 400 ≈ 0.0057565. G's constant is 3q² and D2's constant is q².
		/// </summary>
		const double q = 0.0057565;

		const double PLAYER_MAX_RATING_CHANGE = 150d;
		const double PLAYER_MIN_RATING_CHANGE = 1d;

		const double PLAYER_MIN_RD = 30.0d;
		const double PLAYER_MAX_RD = 300.0d;
		
		const double DECK_MAX_RD = 50.0d;
		const double DECK_MIN_RD = 0.0d;

		const double AI_RATING = 1300d;
		const double AI_RD = 100d;



		/// <summary>
		/// Updates the ratings.
		/// </summary>
		/// <returns><c>true</c>, if ratings was updated, <c>false</c> otherwise.</returns>
		/// <param name="winnerRating">Winner rating.</param>
		/// <param name="winnerRD">Winner rd.</param>
		/// <param name="winnerDeckRD">Winner deck rd.</param>
		/// <param name="loserRating">Loser rating.</param>
		/// <param name="loserRD">Loser rd.</param>
		/// <param name="loserDeckRD">Loser deck rd.</param>
		public static bool UpdateRatings(ref double winnerRating, ref double winnerRD, ref double winnerDeckRD, ref double loserRating, ref double loserRD, ref double loserDeckRD)
		{
			double newWinnerRating;
			double newLoserRating;
			double newWinnerRD;
			double newLoserRD;
			double newWinnerDeckRD;
			double newLoserDeckRD;
			// All outputs are computed from the old values before any ref argument is written. The
			// loser's update therefore still sees the winner's pre-match rating.
			CalculateNewRatings(winnerRating, winnerRD, winnerDeckRD, loserRating, loserRD, loserDeckRD, out newWinnerRating, out newWinnerRD, out newWinnerDeckRD, 
			                    out newLoserRating, out newLoserRD, out newLoserDeckRD);
			
			UnityEngine.Debug.Log("Winner rating was: " + winnerRating + " is now: " + newWinnerRating);
			UnityEngine.Debug.Log("Loser rating was: " + loserRating + " is now: " + newLoserRating);
			
			UnityEngine.Debug.Log("Winner RD was: " + winnerRD + " is now: " + newWinnerRD);
			UnityEngine.Debug.Log("Loser RD was: " + loserRD + " is now: " + newLoserRD);
			
			UnityEngine.Debug.Log("Winner deck RD was: " + winnerDeckRD + " is now: " + newWinnerDeckRD);
			UnityEngine.Debug.Log("Loser deck RD was: " + loserDeckRD + " is now: " + newLoserDeckRD);

			winnerRating = newWinnerRating;
			winnerRD = newWinnerRD;
			winnerDeckRD = newWinnerDeckRD;

			loserRating = newLoserRating;
			loserRD = newLoserRD;
			loserDeckRD = newLoserDeckRD;

			return true;
		}

		/// <summary>
		/// Gets the real rating. Real rating is what the players see after 
		/// Glicko calculations. This is rated so they improve slowly.
		/// </summary>
		/// <returns>The real rating.</returns>
		/// <param name="rawRating">Raw rating.</param>
		/// <param name="ratingsDeviation">Ratings deviation.</param>
		public static int GetRealRating(double rawRating, double ratingsDeviation)
		{
			// The shown rating is raw minus RD, floored. For example, 1500 with RD 120 shows 1380.
			// A shrinking RD raises the shown rating even when the raw rating does not move.
			return (int) Math.Floor(rawRating - ratingsDeviation);
		}
		
		/// <summary>
		/// Gets the potential ratings, where P1 won and where P2 won
		/// </summary>
		/// <param name="p1Rating">P1 rating.</param>
		/// <param name="p1RD">P1 RD.</param>
		/// <param name="p1DeckRD">P1 deck RD.</param>
		/// <param name="p2Rating">P2 rating.</param>
		/// <param name="p2RD">P2 RD.</param>
		/// <param name="p2DeckRD">P2 deck RD.</param>
		/// <param name="p1Won">P1 won.</param>
		/// <param name="p2Won">P2 won.</param>
		public static void GetPotentialRatings(double p1Rating, double p1RD, double p1DeckRD, double p2Rating, double p2RD, double p2DeckRD,
		                                       out RatingsResult p1Won, out RatingsResult p2Won)
		{
			p1Won = new RatingsResult();
			p2Won = new RatingsResult();

			double temp;
			double temp2;

			// Deck RD outputs are thrown away here. The second call swaps roles, so its winner
			// outputs land in the p2 fields.
			CalculateNewRatings(p1Rating, p1RD, p1DeckRD,
			                    p2Rating, p2RD, p2DeckRD,
			                    out p1Won.p1Rating, out p1Won.p1RD, out temp,
			                    out p1Won.p2Rating, out p1Won.p2RD, out temp2);

			CalculateNewRatings(p2Rating, p2RD, p2DeckRD, 
			                    p1Rating, p1RD, p1DeckRD,
			                    out p2Won.p2Rating, out p2Won.p2RD, out temp,
			                    out p2Won.p1Rating, out p2Won.p1RD, out temp2);


		}

		static void CalculateNewRatings(double winnerRating, double winnerRD, double winnerDeckRD, double loserRating, double loserRD, double loserDeckRD, 
		                                 out double newWinnerRating, out double newWinnerRD, out double newWinnerDeckRD, 
		                                 out double newLoserRating, out double newLoserRD, out double newLoserDeckRD)
		{
			//get the effective RD:
			winnerRD += winnerDeckRD;
			// Effective RD is player plus deck. For example, 80 + 20 gives 100, which the rating
			// and RD maths below use.
			loserRD += loserDeckRD;

			//new ratings:
			newWinnerRating = newRating(winnerRating, winnerRD, loserRating, loserRD, 1);			
			// Both ratings come from pre-match values, with result 1 for the winner and 0 for the
			// loser.
			newLoserRating = newRating(loserRating, loserRD, winnerRating, winnerRD, 0);


			//Rating deviations:
			double newWinnerTotalRD = newRD(winnerRating, winnerRD, loserRating, loserRD);
			double newLoserTotalRD = newRD(loserRating, loserRD, winnerRating, winnerRD);

			//get back the separate rating deviations
			newWinnerRD = newWinnerTotalRD - winnerDeckRD;
			// Subtracting the deck RD back off leaves the player's share of the combined new RD.
			// Clamping below then keeps it within 30..300.
			newLoserRD = newLoserTotalRD - loserDeckRD;


			//the deck rating deviation change:
			newWinnerDeckRD = newRD(winnerRating, winnerDeckRD, loserRating, loserDeckRD);
			// Deck RD is updated from the two deck RDs alone, not from the combined values.
			newLoserDeckRD = newRD(loserRating, loserDeckRD, winnerRating, winnerDeckRD);


			//keeping to our limits
			Clamp(ref newWinnerRD, PLAYER_MAX_RD, PLAYER_MIN_RD);
			Clamp(ref newLoserRD, PLAYER_MAX_RD, PLAYER_MIN_RD);
			
			Clamp(ref newWinnerDeckRD, DECK_MAX_RD, DECK_MIN_RD);
			Clamp(ref newLoserDeckRD, DECK_MAX_RD, DECK_MIN_RD);


			//check the rating change we want to do
			double ratingChangeWinner = newWinnerRating - winnerRating;
			double ratingChangeLoser = newLoserRating - loserRating;

			// Each change keeps its sign while its size is clamped to 1..150. A change of 0.3
			// becomes 1, and 200 becomes 150. A change of exactly 0 counts as positive and becomes
			// +1.
			int signWinner = ratingChangeWinner < 0 ? -1 : 1;
			int signLoser = ratingChangeLoser < 0 ? -1 : 1;

			ratingChangeWinner = Math.Abs(ratingChangeWinner);
			ratingChangeLoser = Math.Abs(ratingChangeLoser);
			
			Clamp(ref ratingChangeWinner, PLAYER_MAX_RATING_CHANGE, PLAYER_MIN_RATING_CHANGE);
			Clamp(ref ratingChangeLoser, PLAYER_MAX_RATING_CHANGE, PLAYER_MIN_RATING_CHANGE);

			ratingChangeWinner *= signWinner;
			ratingChangeLoser *= signLoser;
			
			newWinnerRating = winnerRating + ratingChangeWinner;
			newLoserRating = loserRating + ratingChangeLoser;

		}


		/// <summary>
		/// New rating.
		/// </summary>
		/// <returns>The rating.</returns>
		/// <param name="r">The rating.</param>
		/// <param name="RD">RD.</param>
		/// <param name="oR">O r.</param>
		/// <param name="oRD">O RD.</param>
		/// <param name="result">Result.</param>
		static double newRating(double r, double RD, double oR, double oRD, double result)
		{
			double d2 = D2(r, RD, oR, oRD);
			double g = G(oRD);
			double e = E(r, oR, oRD);


			// Rating moves by q·g·(result − E) / (1/RD² + 1/d²).
			double rv = q/((1d/(RD*RD)) + (1d/d2));
			
			return r + (rv * g * (result - e));
		}

		/// <summary>
		/// New rd.
		/// </summary>
		/// <returns>The RD.</returns>
		/// <param name="r">The rating.</param>
		/// <param name="RD">RD.</param>
		/// <param name="oR">O r.</param>
		/// <param name="oRD">O RD.</param>
		static double newRD(double r, double RD, double oR, double oRD)
		{
			double d2 = D2(r, RD, oR, oRD);
			
			// newRD = sqrt(1 / (1/RD² + 1/d²)). Since 1/d² > 0, the result is always below the RD
			// passed in.
			double rv = (1d/(RD * RD)) + (1.0d / d2); // = 1 / (RD^2) + 1 / d2
 			
			rv = 1.0d / rv;

			rv = Math.Sqrt(rv);

			return rv;
		}

		/// <summary>
		/// The g function.
		/// </summary>
		/// <returns>The g.</returns>
		/// <param name="RD">RD.</param>
		static double G(double RD)
		{
			// g = 1 / sqrt(1 + 3q²·RD²/π²). An RD of 0 gives 1, and larger opponent RD shrinks the
			// weight of the result.
			double m = 0.00009941187675d;

			double g = m * RD * RD;
			g /= 9.869604401089358d; //= Math.PI * Math.PI;
			g = 1.0 + g;
			g = Math.Sqrt(g);
			g = 1.0 / g;
			return g;
		}

		/// <summary>
		/// The E function, returns the expected win value in relation to OR and ORD
		/// </summary>
		/// <returns>The e.</returns>
		/// <param name="r">The rating.</param>
		/// <param name="oR">O r.</param>
		/// <param name="oRD">O RD.</param>
		static double E(double r, double oR, double oRD)
		{
			// E = 1 / (1 + 10^(−g·(r − oR)/400)). Equal ratings give 0.5.
			double ex = -(G(oRD) * ((r - oR)/400));
			double pow = 1 + (Math.Pow(10d, ex));
			double rv = 1 / pow;
			
			return rv;
		}

		/// <summary>
		/// The D function, inverse rating change variance
		/// Returns the effect on the players rating
		/// </summary>
		/// <returns>The d2.</returns>
		/// <param name="r">The rating.</param>
		/// <param name="RD">RD.</param>
		/// <param name="oR">O r.</param>
		/// <param name="oRD">O RD.</param>
		static double D2(double r, double RD, double oR, double oRD)
		{			
			double g = G(oRD);
			double e = E(r, oR, oRD);
			
			double d2 = 0.00003313729225d;
			
			// d² = 1 / (q²·g²·E·(1 − E)).
			d2 *= (g*g) * e * (1.0 - e);
			d2 = 1.0 / d2;
			
			return d2;
		}

		/// <summary>
		/// Clamp the specified value between max and min.
		/// </summary>
		/// <param name="clampee">Clampee.</param>
		/// <param name="MAX">Max.</param>
		/// <param name="MIN">Minimum.</param>
		static void Clamp(ref double clampee, double MAX, double MIN)
		{
			// MAX is applied before MIN, so MIN wins if the bounds are ever swapped.
			clampee = (clampee > MAX) ? MAX : clampee;
			clampee = (clampee < MIN) ? MIN : clampee;
		}
	}
}
