/*
 * Provides an immediate-mode GUI for trying the rating calculator on two players by hand. The six
 * values are edited as text on each GUI pass and fed by reference into
 * RatingCalculatorTest.UpdateRatings, so each Calculate press builds on the previous result until
 * Reset restores the starting values. A separate button logs how much p1's rating would move after
 * a win or after a loss.
 */
using System;
using GarbeRio.Extraordinaries.Server;
using UnityEngine;

public class RatingTest : MonoBehaviour
{
    private double p1Rating;
    private double p1RD;
    private double p1DeckRD;

    private double p2Rating;
    private double p2RD;
    private double p2DeckRD;
    private void Start()
    {
        Reset();
    }

    int selectedWinner = 0;
    void OnGUI()
    {
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        GUILayout.Label("P1 Rating");
        // double.Parse runs on every GUI event, so an empty or non-numeric entry throws
        // FormatException.
        p1Rating = double.Parse(GUILayout.TextField(p1Rating.ToString()));
        GUILayout.Label("P1 RD");
        p1RD = double.Parse(GUILayout.TextField(p1RD.ToString()));
        GUILayout.Label("P1 Deck RD");
        p1DeckRD = double.Parse(GUILayout.TextField(p1DeckRD.ToString()));
        GUILayout.EndVertical();
        
        GUILayout.BeginVertical();
        GUILayout.Label("P2 Rating");
        p2Rating = double.Parse(GUILayout.TextField(p2Rating.ToString()));
        GUILayout.Label("P2 RD");
        p2RD = double.Parse(GUILayout.TextField(p2RD.ToString()));
        GUILayout.Label("P2 Deck RD");
        p2DeckRD = double.Parse(GUILayout.TextField(p2DeckRD.ToString()));
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.BeginVertical();
        GUILayout.Label("Winner in next match");
        // 0 means Left (p1) wins and 1 means Right (p2) wins; CalculateRatings reads this.
        selectedWinner = GUILayout.SelectionGrid(selectedWinner,new[] {"Left", "Right"},2);
        GUILayout.EndVertical();
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Calculate"))
        {
            CalculateRatings();
        }
        if (GUILayout.Button("10X"))
        {
            RepeatCalculation(10);
        }
        GUILayout.EndHorizontal();
        if (GUILayout.Button("Reset"))
        {
            Reset();
        }
        if (GUILayout.Button("How much will p1 rating change?"))
        {
            RatingCalculatorTest.RatingsResult win;
            RatingCalculatorTest.RatingsResult loss;
            RatingCalculatorTest.GetPotentialRatings(p1Rating,p1RD,p1DeckRD,p2Rating,p2RD,p2DeckRD, out win, out loss);

            // Taken from the raw win result before GetRealRating overwrites it below.
            int real = (int) (win.p1Rating - win.p1RD);
            win.p1Rating = RatingCalculatorTest.GetRealRating(win.p1Rating, win.p1RD);
            loss.p1Rating = RatingCalculatorTest.GetRealRating(loss.p1Rating, loss.p1RD);
            
            // Subtracting p1's current rating minus RD turns the post-match values into changes.
            // Example: 1500 and 300 give a base of 1200; if GetRealRating returns 1230.7 after a
            // win, the first log shows 30, and Math.Floor turns a loss of -12.3 into -13.
            win.p1Rating = win.p1Rating - (p1Rating - p1RD);
            loss.p1Rating = loss.p1Rating - (p1Rating - p1RD);

            Debug.Log("P1 Rank will change by: " + (int) Math.Floor(win.p1Rating));
            Debug.Log("P1 Rank will change by: " + (int) Math.Floor(loss.p1Rating));

            Debug.Log("Real rating is: " + real);
        }
    }

    private void RepeatCalculation(int times)
    {
        for (var i = 0; i < times; i++)
        {
            CalculateRatings();
        }
    }

    private void CalculateRatings()
    {
        // The winner's three values always go in the first three arguments, so swapping the
        // argument order is how the other side is made the winner.
        if (selectedWinner == 0)
        {
            RatingCalculatorTest.UpdateRatings(ref p1Rating, ref p1RD, ref p1DeckRD, ref p2Rating,
                ref p2RD, ref p2DeckRD);
        }
        else
        {
            RatingCalculatorTest.UpdateRatings(ref p2Rating, ref p2RD, ref p2DeckRD, ref p1Rating,
                ref p1RD, ref p1DeckRD);
        }
    }

    private void Reset()
    {
        p1Rating = 1500;
        p1RD = 300;
        p1DeckRD = 50;

        p2Rating = 1500;
        p2RD = 300;
        p2DeckRD = 50;
    }
}
