/*
 * Scores how worthwhile drawing cards is for the AI, and reports that game events may fire except
 * on the thread named "AI".
 */
using System.Threading;

using GarbeRio.GameEngine;

public static class AIExtensions
{
	public static int GetPriorityForCardDrawing(int amountToDraw, int cardsInHand, int cardsInDrawDeck)
	{
		// Example: draw 2, hand 3, deck 5. Then 3 <= 4 and 5 > 0, so the result is 90*5/8 = 56 by
		// integer division.
		int canDrawCards = (cardsInHand <= (8 - amountToDraw - 2)) && (cardsInDrawDeck > (amountToDraw - 2)) ? 90 * (8 - cardsInHand) / 8 : 0;
		return canDrawCards;
	}
	
	public static bool OkToFireEvents(){
		
		if(Thread.CurrentThread.Name == "AI"){
			return false;
		}else{
			return true;
		}
		
	}
}
