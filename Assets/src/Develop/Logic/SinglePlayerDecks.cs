 /*
  * Builds fixed card lists for computer opponents and tutorial matches. GetSingleplayerAIDeck maps
  * a deck id and a star rating to one of thirty private filler methods. GetTutorialPlayerDeck and
  * GetTutorialAIDeck map a small id to a tutorial filler. Each entry point allocates a fresh
  * List<CardInfo>, passes it to exactly one filler that appends CardInfo objects built from
  * integer card ids, and returns it, so no state is shared between calls. Unknown ids or ratings
  * throw rather than returning an empty list.
  */
 using UnityEngine;
using System.Collections.Generic;
using static GarbeRio.GameEngine.Deck;

/// <summary>
/// Eri punkkien voiton mukaan pelikortit
/// </summary>

public static class SinglePlayerDecks
{
	/// <summary>
	/// Serves only as the initial capacity of the lists created below; it does not cap their
	/// length, because List&lt;T&gt; grows past its capacity. Every filler reached through
	/// GetSingleplayerAIDeck, and both tutorial starter fillers, add 30 cards, so those lists stay
	/// within 34 without reallocating.
	/// </summary>
	const int MAX_DECK_SIZE = 34;


#region Sinkkun Deckit

	/// <summary>
	/// Palauttaa halutun vastustajan pakan
	/// reittausten mukaan
	/// </summary>
	public static List<CardInfo> GetSingleplayerAIDeck(int deckId, int starRating)
	{
		// A new list is made on each call, so filling it never touches a list handed out earlier.
		List<CardInfo> cards = new List<CardInfo>(MAX_DECK_SIZE);

		// Branches are tested in order and the first match fills the list. Every opponent except
		// 62 is reached under two ids: 2 and 13, 47 and 50, 65 and 79, 141 and 152, and 151 and
		// 142 share fillers, so both ids of a pair get identical decks. Any starRating of 5 or
		// more uses the rating 5 list; for example, deckId 50 with starRating 9 skips the deck 13
		// branches and lands on SetDeck47Rating5. Ratings 1 to 4 must match exactly.
		if((deckId == 13 || deckId == 2) && starRating >= 5)
		{
			SetDeck13Rating5(cards);
		}
		else if((deckId == 13 || deckId == 2) && starRating == 4)
		{
			SetDeck13Rating4(cards);
		}
		else if((deckId == 13 || deckId == 2) && starRating == 3)
		{
			SetDeck13Rating3(cards);
		}
		else if((deckId == 13 || deckId == 2) && starRating == 2)
		{
			SetDeck13Rating2(cards);
		}
		else if((deckId == 13 || deckId == 2) && starRating == 1)
		{
			SetDeck13Rating1(cards);
		}
		else if((deckId == 47 || deckId == 50) && starRating >= 5)
		{
			SetDeck47Rating5(cards);
		}
		else if((deckId == 47 || deckId == 50) && starRating == 4)
		{
			SetDeck47Rating4(cards);
		}
		else if((deckId == 47 || deckId == 50) && starRating == 3)
		{
			SetDeck47Rating3(cards);
		}
		else if((deckId == 47 || deckId == 50) && starRating == 2)
		{
			SetDeck47Rating2(cards);
		}
		else if((deckId == 47 || deckId == 50) && starRating == 1)
		{	
			SetDeck47Rating1(cards);
		}
		else if(deckId == 62 && starRating >= 5)
		{
			SetDeck62Rating5(cards);
		}
		else if(deckId == 62 && starRating == 4)
		{
			SetDeck62Rating4(cards);
		}
		else if(deckId == 62 && starRating == 3)
		{
			SetDeck62Rating3(cards);
		}
		else if(deckId == 62 && starRating == 2)
		{
			SetDeck62Rating2(cards);
		}
		else if(deckId == 62 && starRating == 1)
		{
			SetDeck62Rating1(cards);
		}
		else if((deckId == 65 || deckId == 79) && starRating >= 5)
		{
			SetDeck65Rating5(cards);
		}
		else if((deckId == 65 || deckId == 79) && starRating == 4)
		{
			SetDeck65Rating4(cards);
		}
		else if((deckId == 65 || deckId == 79) && starRating == 3)
		{
			SetDeck65Rating3(cards);
		}
		else if((deckId == 65 || deckId == 79) && starRating == 2)
		{
			SetDeck65Rating2(cards);
		}
		else if((deckId == 65 || deckId == 79) && starRating == 1)
		{
			SetDeck65Rating1(cards);
		}
		else if((deckId == 141 || deckId == 152) && starRating >= 5)
		{
			SetDeck141Rating5(cards);
		}
		else if((deckId == 141 || deckId == 152) && starRating == 4)
		{
			SetDeck141Rating4(cards);
		}
		else if((deckId == 141 || deckId == 152) && starRating == 3)
		{
			SetDeck141Rating3(cards);
		}
		else if((deckId == 141 || deckId == 152) && starRating == 2)
		{
			SetDeck141Rating2(cards);
		}
		else if((deckId == 141 || deckId == 152) && starRating == 1)
		{
			SetDeck141Rating1(cards);
		}
		else if((deckId == 151 || deckId == 142) && starRating >= 5)
		{
			SetDeck151Rating5(cards);
		}
		else if((deckId == 151 || deckId == 142) && starRating == 4)
		{
			SetDeck151Rating4(cards);
		}
		else if((deckId == 151 || deckId == 142) && starRating == 3)
		{
			SetDeck151Rating3(cards);
		}
		else if((deckId == 151 || deckId == 142) && starRating == 2)
		{
			SetDeck151Rating2(cards);
		}
		else if((deckId == 151 || deckId == 142) && starRating == 1)
		{
			SetDeck151Rating1(cards);
		}

		else
		{
			// Reached for any id outside the sets above and for a starRating of 0 or below; for
			// example, deckId 13 with starRating 0 matches none of its five branches. No filler
			// has run at this point, and the exception replaces the return, so callers never
			// receive a partial or empty deck.
			throw new System.NotImplementedException("Deck " + deckId + " rating " + starRating + " isn't in use");
		}

		// Returns the same list instance that the chosen filler appended to.
		return cards;
	}


	/// <summary>
	/// Appends count separate CardInfo objects, each constructed from the same id, to the end of
	/// cards. A count of 0 or less skips the loop and adds nothing. For example, id 4 with count 3
	/// appends three CardInfo(4) entries. The list is changed in place, so the order of a filler's
	/// calls sets the order of cards in the list.
	/// </summary>
	static void addMultipleCards(List<CardInfo> cards, int id, int count)
	{
		for(int i = 0; i < count; ++i)
		{
			cards.Add(new CardInfo(id));
		}
	}

#region Loki(Deck 2)

	/// <summary>
	/// Isot, päivitetty kiertueen paikoille 1-11
	/// </summary>
	static void SetDeck13Rating5(List<CardInfo> cards)
	{
		// Status punkkeja 
		// 16 
		addMultipleCards(cards, 4, 3);
		// This method adds 30 cards in total: 24 from the ten calls starting with id 4, and 6 from
		// ids 18 and 3. Compared with SetDeck13Rating4, it has one fewer 7 and one fewer 15 but
		// one more 46 and one more 3, so both lists keep the same length.
		addMultipleCards(cards, 7, 1);
		addMultipleCards(cards, 12, 2);
		addMultipleCards(cards, 15, 2);
		addMultipleCards(cards, 16, 3);
		addMultipleCards(cards, 17, 3);
		addMultipleCards(cards, 31, 3);
		addMultipleCards(cards, 46, 2);
		addMultipleCards(cards, 67, 2);
		addMultipleCards(cards, 74, 3);

		// hyökkäys 
		// 9 
		addMultipleCards(cards, 18, 3);
		addMultipleCards(cards, 3, 3);
	}
	

	/// <summary>
	/// Reached for ids 2 and 13 at exactly four stars. The calls add 25 cards before the 18 and 3
	/// entries and 5 after them, 30 in total.
	/// </summary>
	static void SetDeck13Rating4(List<CardInfo> cards)
	{
		// Status punkkeja 
		// 16 
		addMultipleCards(cards, 4, 3);
		addMultipleCards(cards, 7, 2);
		addMultipleCards(cards, 12, 2);
		addMultipleCards(cards, 15, 3);
		addMultipleCards(cards, 16, 3);
		addMultipleCards(cards, 17, 3);
		addMultipleCards(cards, 31, 3);
		addMultipleCards(cards, 46, 1);
		addMultipleCards(cards, 67, 2);
		addMultipleCards(cards, 74, 3);
		

		// hyökkäys 
		// 9 
		addMultipleCards(cards, 18, 3);
		addMultipleCards(cards, 3, 2);
	}

	/// <summary>
	/// From this rating down, most lists use one Add per copy instead of addMultipleCards; the
	/// result equals calling the helper with matching counts. This list adds 18 cards before the
	/// second group and 12 in it, 30 in total. It brings in ids 72, 9, 69, 51, 59, 63 and 70, which
	/// the rating 4 and 5 lists of this deck do not use.
	/// </summary>
	static void SetDeck13Rating3(List<CardInfo> cards)
	{
		// Status punkkeja 
		// 16 
		cards.Add(new CardInfo(4));
		cards.Add(new CardInfo(4));
		cards.Add(new CardInfo(7));
		cards.Add(new CardInfo(12));
		cards.Add(new CardInfo(12));
		cards.Add(new CardInfo(15));
		cards.Add(new CardInfo(15));
		cards.Add(new CardInfo(16));
		cards.Add(new CardInfo(16));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(31));
		cards.Add(new CardInfo(31));
		cards.Add(new CardInfo(31));
		cards.Add(new CardInfo(46));
		cards.Add(new CardInfo(67));
		cards.Add(new CardInfo(74));
		cards.Add(new CardInfo(74));

		// hyökkäys 
		// 9 
		cards.Add(new CardInfo(18));
		cards.Add(new CardInfo(18));
		cards.Add(new CardInfo(18));
		cards.Add(new CardInfo(3));
		cards.Add(new CardInfo(72));
		cards.Add(new CardInfo(9));
		cards.Add(new CardInfo(69));
		cards.Add(new CardInfo(69));
		cards.Add(new CardInfo(51));
		cards.Add(new CardInfo(59));
		cards.Add(new CardInfo(63));
		cards.Add(new CardInfo(70));
	}

	/// <summary>
	/// Differs from SetDeck13Rating3 by dropping one 16, one 18 and the single 3, and by adding 37,
	/// 48 and 55, so the total stays at 30 (17 plus 13).
	/// </summary>
	static void SetDeck13Rating2(List<CardInfo> cards)
	{
		// Status punkkeja 
		// 16 
		cards.Add(new CardInfo(4));
		cards.Add(new CardInfo(4));
		cards.Add(new CardInfo(7));
		cards.Add(new CardInfo(12));
		cards.Add(new CardInfo(12));
		cards.Add(new CardInfo(15));
		cards.Add(new CardInfo(15));
		cards.Add(new CardInfo(16));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(31));
		cards.Add(new CardInfo(31));
		cards.Add(new CardInfo(31));
		cards.Add(new CardInfo(46));
		cards.Add(new CardInfo(67));
		cards.Add(new CardInfo(74));
		cards.Add(new CardInfo(74));

		// hyökkäys 
		// 9 
		cards.Add(new CardInfo(18));
		cards.Add(new CardInfo(18));
		cards.Add(new CardInfo(72));
		cards.Add(new CardInfo(9));
		cards.Add(new CardInfo(69));
		cards.Add(new CardInfo(69));
		cards.Add(new CardInfo(37));
		cards.Add(new CardInfo(48));
		cards.Add(new CardInfo(51));
		cards.Add(new CardInfo(55));
		cards.Add(new CardInfo(59));
		cards.Add(new CardInfo(63));
		cards.Add(new CardInfo(70));
	}
	
	/// <summary>
	/// Keeps 30 cards, 19 before the second group and 11 in it. It is the only deck 13 list with
	/// ids 11 and 34, and it places 18, 69 and 72 in the first group, where the other ratings list
	/// them in the second.
	/// </summary>
	static void SetDeck13Rating1(List<CardInfo> cards)
	{
		// Status punkkeja 
		// 16 
		cards.Add(new CardInfo(4));
		cards.Add(new CardInfo(11));
		cards.Add(new CardInfo(11));
		cards.Add(new CardInfo(12));
		cards.Add(new CardInfo(16));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(31));
		cards.Add(new CardInfo(31));
		cards.Add(new CardInfo(31));
		cards.Add(new CardInfo(46));
		cards.Add(new CardInfo(69));
		cards.Add(new CardInfo(18));
		cards.Add(new CardInfo(18));
		cards.Add(new CardInfo(72));
		cards.Add(new CardInfo(72));
		cards.Add(new CardInfo(72));
		cards.Add(new CardInfo(34));

		// hyökkäys 
		// 9 
		cards.Add(new CardInfo(37));
		cards.Add(new CardInfo(55));
		cards.Add(new CardInfo(55));
		cards.Add(new CardInfo(59));
		cards.Add(new CardInfo(59));
		cards.Add(new CardInfo(63));
		cards.Add(new CardInfo(63));
		cards.Add(new CardInfo(63));
		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(70));
	}

#endregion // Loki 


#region Blueleaf (Deck 47)

	/// <summary>
	/// Isot, päivitetty kiertueen paikoille 1-11
	/// </summary>
	static void SetDeck47Rating5(List<CardInfo> cards)
	{
		// Puolustus 
		// 14 
		addMultipleCards(cards, 20, 1);
		// Reached for ids 47 and 50 at five stars or more. The ten calls up to id 75 add 26 cards
		// and the last two add 4, 30 in total.
		addMultipleCards(cards, 21, 3);
		addMultipleCards(cards, 22, 3);

		addMultipleCards(cards, 26, 1);
		addMultipleCards(cards, 56, 3);
		addMultipleCards(cards, 28, 3);
		addMultipleCards(cards, 49, 3);
		addMultipleCards(cards, 54, 3);
		addMultipleCards(cards, 57, 3);
		addMultipleCards(cards, 75, 3);


		// hyökkäys 
		// 10 
		addMultipleCards(cards, 24, 2);
		addMultipleCards(cards, 97, 2);
	}

	/// <summary>
	/// Sijoitus 1-5
	/// </summary>
	static void SetDeck47Rating4(List<CardInfo> cards)
	{
		// Puolustus 
		// 14 
		addMultipleCards(cards, 20, 1);
		// Compared with SetDeck47Rating5, one 22 and one 54 give way to a single 53 and a third
		// 97, which keeps the count at 30.
		addMultipleCards(cards, 21, 3);
		addMultipleCards(cards, 22, 2);

		addMultipleCards(cards, 26, 1);
		addMultipleCards(cards, 56, 3);
		addMultipleCards(cards, 28, 3);
		addMultipleCards(cards, 49, 3);
		addMultipleCards(cards, 53, 1);
		addMultipleCards(cards, 54, 2);
		addMultipleCards(cards, 57, 3);
		addMultipleCards(cards, 75, 3);


		// hyökkäys 
		// 10 
		addMultipleCards(cards, 24, 2);
		addMultipleCards(cards, 97, 3);
	}


	/// <summary>
	/// Status punkkeja 
	/// 28 
	/// </summary>
	static void SetDeck47Rating3(List<CardInfo> cards)
	{
		// Puolustus 
		// 15 
		cards.Add(new CardInfo(21));
		// Adds 23 cards before the second group and 7 in it, 30 in total. Compared with
		// SetDeck47Rating4, it drops the 20 and one each of 22, 24 and 97, and adds 42, 68, 40 and
		// 95.
		cards.Add(new CardInfo(21));
		cards.Add(new CardInfo(21));

		cards.Add(new CardInfo(22));
		cards.Add(new CardInfo(26));
		cards.Add(new CardInfo(56));
		cards.Add(new CardInfo(56));
		cards.Add(new CardInfo(56));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(49));
		cards.Add(new CardInfo(49));
		cards.Add(new CardInfo(49));
		cards.Add(new CardInfo(53));
		cards.Add(new CardInfo(54));
		cards.Add(new CardInfo(54));
		cards.Add(new CardInfo(57));
		cards.Add(new CardInfo(57));
		cards.Add(new CardInfo(57));
		cards.Add(new CardInfo(75));
		cards.Add(new CardInfo(75));
		cards.Add(new CardInfo(75));

		// hyökkäys 
		// 13 
		cards.Add(new CardInfo(24));
		cards.Add(new CardInfo(97));
		cards.Add(new CardInfo(97));
		cards.Add(new CardInfo(42));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(40));
		cards.Add(new CardInfo(95));
	}
	

	static void SetDeck47Rating2(List<CardInfo> cards)
	{
		// Status punkkeja 
		// 28 
		// Puolustus 
		// 15 
		cards.Add(new CardInfo(21));
		// Compared with SetDeck47Rating3, it drops the single 22, one 54 and one 97, and adds 38,
		// 89 and 45; 21 cards plus 9 keep the total at 30.
		cards.Add(new CardInfo(21));
		cards.Add(new CardInfo(21));

		cards.Add(new CardInfo(26));
		cards.Add(new CardInfo(56));
		cards.Add(new CardInfo(56));
		cards.Add(new CardInfo(56));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(49));
		cards.Add(new CardInfo(49));
		cards.Add(new CardInfo(49));
		cards.Add(new CardInfo(53));
		cards.Add(new CardInfo(54));
		cards.Add(new CardInfo(57));
		cards.Add(new CardInfo(57));
		cards.Add(new CardInfo(57));
		cards.Add(new CardInfo(75));
		cards.Add(new CardInfo(75));
		cards.Add(new CardInfo(75));

		// hyökkäys 
		// 13 
		cards.Add(new CardInfo(24));
		cards.Add(new CardInfo(97));
		cards.Add(new CardInfo(42));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(40));
		cards.Add(new CardInfo(38));
		cards.Add(new CardInfo(95));
		cards.Add(new CardInfo(89));
		cards.Add(new CardInfo(45));
	}


	static void SetDeck47Rating1(List<CardInfo> cards)
	{
		// Puolustus 
		// 12 
		cards.Add(new CardInfo(19));
		// Holds 17 cards before the second group and 13 in it, 30 in total. It is the only deck 47
		// list with 19, 27, 60 and 39, and it leaves out 26, 49, 53 and 54.
		cards.Add(new CardInfo(19));
		cards.Add(new CardInfo(21));
		cards.Add(new CardInfo(21));
		cards.Add(new CardInfo(56));
		cards.Add(new CardInfo(56));
		cards.Add(new CardInfo(56));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(27));
		cards.Add(new CardInfo(27));
		cards.Add(new CardInfo(27));
		cards.Add(new CardInfo(57));
		cards.Add(new CardInfo(57));
		cards.Add(new CardInfo(75));
		cards.Add(new CardInfo(75));

		// hyökkäys 
		// 16 
		cards.Add(new CardInfo(24));
		cards.Add(new CardInfo(97));
		cards.Add(new CardInfo(60));
		cards.Add(new CardInfo(60));
		cards.Add(new CardInfo(42));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(40));
		cards.Add(new CardInfo(39));
		cards.Add(new CardInfo(38));
		cards.Add(new CardInfo(45));
		cards.Add(new CardInfo(45));
		cards.Add(new CardInfo(45));
	}

#endregion // Blueleaf


#region Pixie (Deck 62)

	/// <summary>
	/// Isot, päivitetty kiertueen paikoille 1-11
	/// </summary>
	static void SetDeck62Rating5(List<CardInfo> cards)
	{
		// Puolustus 
		// 14 
		addMultipleCards(cards, 35, 3);
		// Reached only for id 62 at five stars or more. The first seven calls add 19 cards and the
		// last four add 11, 30 in total.
		addMultipleCards(cards, 37, 2);
		addMultipleCards(cards, 77, 3);
		addMultipleCards(cards, 51, 2);
		addMultipleCards(cards, 59, 3);
		addMultipleCards(cards, 63, 3);
		addMultipleCards(cards, 70, 3);

		// hyökkäys 
		// 10 
		addMultipleCards(cards, 58, 3);
		addMultipleCards(cards, 85, 2);
		addMultipleCards(cards, 83, 3);
		addMultipleCards(cards, 33, 3);
	}


	/// <summary>
	/// Sijoitus 1-5
	/// </summary>
	static void SetDeck62Rating4(List<CardInfo> cards)
	{
		// Puolustus 
		// 14 
		addMultipleCards(cards, 35, 2);
		// Relative to SetDeck62Rating5, one copy moves from 35 to 37 and one from 33 to 85. The
		// call for 33 also comes before 85 here, so the entries sit in a different order while the
		// total stays 30.
		addMultipleCards(cards, 37, 3);
		addMultipleCards(cards, 77, 3);
		addMultipleCards(cards, 51, 2);
		addMultipleCards(cards, 59, 3);
		addMultipleCards(cards, 63, 3);
		addMultipleCards(cards, 70, 3);


		// hyökkäys 
		// 10 
		addMultipleCards(cards, 58, 3);
		addMultipleCards(cards, 33, 2);
		addMultipleCards(cards, 85, 3);
		addMultipleCards(cards, 83, 3);
	}

	static void SetDeck62Rating3(List<CardInfo> cards)
	{
		// Puolustus 
		// 15 
		cards.Add(new CardInfo(35));
		// Adds 17 cards, then 13, for 30. Next to SetDeck62Rating4, it swaps one each of 37, 77,
		// 51, 33 and 85 for 36, 4, 17, 18 and 9.
		cards.Add(new CardInfo(35));
		cards.Add(new CardInfo(36));
		cards.Add(new CardInfo(37));
		cards.Add(new CardInfo(37));
		cards.Add(new CardInfo(77));
		cards.Add(new CardInfo(77));
		cards.Add(new CardInfo(51));
		cards.Add(new CardInfo(59));
		cards.Add(new CardInfo(59));
		cards.Add(new CardInfo(59));
		cards.Add(new CardInfo(63));
		cards.Add(new CardInfo(63));
		cards.Add(new CardInfo(63));
		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(70));

		// hyökkäys 
		// 12
		cards.Add(new CardInfo(58));
		cards.Add(new CardInfo(58));
		cards.Add(new CardInfo(58));
		cards.Add(new CardInfo(33));
		cards.Add(new CardInfo(85));
		cards.Add(new CardInfo(85));
		cards.Add(new CardInfo(83));
		cards.Add(new CardInfo(83));
		cards.Add(new CardInfo(83));
		cards.Add(new CardInfo(4));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(18));
		cards.Add(new CardInfo(9));
	}

	static void SetDeck62Rating2(List<CardInfo> cards)
	{
		// Puolustus 
		// 15 
		cards.Add(new CardInfo(35));
		cards.Add(new CardInfo(37));
		cards.Add(new CardInfo(37));
		cards.Add(new CardInfo(77));
		cards.Add(new CardInfo(77));
		cards.Add(new CardInfo(51));
		cards.Add(new CardInfo(59));
		cards.Add(new CardInfo(59));
		cards.Add(new CardInfo(59));
		cards.Add(new CardInfo(63));
		cards.Add(new CardInfo(63));
		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(70));

		// hyökkäys 
		// 12
		cards.Add(new CardInfo(58));
		cards.Add(new CardInfo(58));
		cards.Add(new CardInfo(58));
		cards.Add(new CardInfo(33));
		cards.Add(new CardInfo(85));
		cards.Add(new CardInfo(85));
		cards.Add(new CardInfo(83));
		cards.Add(new CardInfo(83));
		cards.Add(new CardInfo(83));
		cards.Add(new CardInfo(4));
		cards.Add(new CardInfo(7));
		cards.Add(new CardInfo(12));
		cards.Add(new CardInfo(16));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(18));
		cards.Add(new CardInfo(9));
	}

	static void SetDeck62Rating1(List<CardInfo> cards)
	{
		// Puolustus 
		// 14 
		cards.Add(new CardInfo(34));
		cards.Add(new CardInfo(34));
		cards.Add(new CardInfo(37));
		cards.Add(new CardInfo(77));
		cards.Add(new CardInfo(77));
		cards.Add(new CardInfo(77));
		cards.Add(new CardInfo(59));
		cards.Add(new CardInfo(59));
		cards.Add(new CardInfo(63));
		cards.Add(new CardInfo(63));
		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(85));
		cards.Add(new CardInfo(85));
		cards.Add(new CardInfo(85));

		// hyökkäys 
		// 16 
		cards.Add(new CardInfo(4));
		cards.Add(new CardInfo(7));
		cards.Add(new CardInfo(11));
		cards.Add(new CardInfo(16));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(31));
		cards.Add(new CardInfo(31));
		cards.Add(new CardInfo(18));
		cards.Add(new CardInfo(72));
		cards.Add(new CardInfo(72));
		cards.Add(new CardInfo(72));
		cards.Add(new CardInfo(69));
		cards.Add(new CardInfo(69));
	}

#endregion // Pixie


#region Tüxi (Deck 65)

	/// <summary>
	/// Isot, päivitetty kiertueen paikoille 1-11
	/// </summary>
	static void SetDeck65Rating5(List<CardInfo> cards)
	{
		// Puolustus 
		// 15 
		addMultipleCards(cards, 96, 2);
		// Reached for ids 65 and 79 at five stars or more. The first seven calls add 17 cards and
		// the last six add 13, 30 in total.
		addMultipleCards(cards, 60, 3);
		addMultipleCards(cards, 42, 3);
		addMultipleCards(cards, 68, 3);
		addMultipleCards(cards, 66, 1);
		addMultipleCards(cards, 40, 3);
		addMultipleCards(cards, 41, 2);

		// hyökkäys 
		// 11 
		addMultipleCards(cards, 38, 1);
		addMultipleCards(cards, 95, 3);
		addMultipleCards(cards, 78, 3);
		addMultipleCards(cards, 89, 2);
		addMultipleCards(cards, 64, 1);
		addMultipleCards(cards, 45, 3);
	}


	/// <summary>
	/// Sijoitus 1-5
	/// </summary>
	static void SetDeck65Rating4(List<CardInfo> cards)
	{
		// Puolustus 
		// 15 
		addMultipleCards(cards, 96, 1);
		// Relative to SetDeck65Rating5, one 96 and one 78 are traded for a second 38 and a second
		// 64, so the count stays at 30.
		addMultipleCards(cards, 60, 3);
		addMultipleCards(cards, 42, 3);
		addMultipleCards(cards, 68, 3);
		addMultipleCards(cards, 66, 1);
		addMultipleCards(cards, 40, 3);
		addMultipleCards(cards, 41, 2);

		// hyökkäys 
		// 11 
		addMultipleCards(cards, 38, 2);
		addMultipleCards(cards, 95, 3);
		addMultipleCards(cards, 78, 2);
		addMultipleCards(cards, 89, 2);
		addMultipleCards(cards, 64, 2);
		addMultipleCards(cards, 45, 3);
	}


	/// <summary>
	/// Status punkkeja 
	/// 22 
	/// </summary>
	static void SetDeck65Rating3(List<CardInfo> cards)
	{
		// Puolustus 
		// 13 
		cards.Add(new CardInfo(96));
		// Built in three groups of 16, 10 and 4 cards, 30 in total. Compared with
		// SetDeck65Rating4, it drops one each of 95, 89, 64 and 45, and adds 28, 57, 75 and 97;
		// all four of these also appear in SetDeck47Rating5.
		cards.Add(new CardInfo(60));
		cards.Add(new CardInfo(60));
		cards.Add(new CardInfo(60));
		cards.Add(new CardInfo(42));
		cards.Add(new CardInfo(42));
		cards.Add(new CardInfo(42));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(66));
		cards.Add(new CardInfo(40));
		cards.Add(new CardInfo(40));
		cards.Add(new CardInfo(40));
		cards.Add(new CardInfo(41));
		cards.Add(new CardInfo(41));

		// hyökkäys 
		// 13 
		cards.Add(new CardInfo(38));
		cards.Add(new CardInfo(38));
		cards.Add(new CardInfo(95));
		cards.Add(new CardInfo(95));
		cards.Add(new CardInfo(78));
		cards.Add(new CardInfo(78));
		cards.Add(new CardInfo(89));
		cards.Add(new CardInfo(64));
		cards.Add(new CardInfo(45));
		cards.Add(new CardInfo(45));

		// 10 (BASIC!)
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(57));
		cards.Add(new CardInfo(75));
		cards.Add(new CardInfo(97));
	}


	static void SetDeck65Rating2(List<CardInfo> cards)
	{
		// Puolustus 
		// 13 
		cards.Add(new CardInfo(60));
		cards.Add(new CardInfo(60));
		cards.Add(new CardInfo(60));
		cards.Add(new CardInfo(42));
		cards.Add(new CardInfo(42));
		cards.Add(new CardInfo(42));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(66));
		cards.Add(new CardInfo(40));
		cards.Add(new CardInfo(40));
		cards.Add(new CardInfo(40));
		cards.Add(new CardInfo(41));
		cards.Add(new CardInfo(41));

		// hyökkäys 
		// 15
		cards.Add(new CardInfo(38));
		cards.Add(new CardInfo(38));
		cards.Add(new CardInfo(95));
		cards.Add(new CardInfo(78));
		cards.Add(new CardInfo(78));
		cards.Add(new CardInfo(89));
		cards.Add(new CardInfo(64));
		cards.Add(new CardInfo(45));
		cards.Add(new CardInfo(45));
		cards.Add(new CardInfo(21));

		// 10 (BASIC!)
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(57));
		cards.Add(new CardInfo(75));
		cards.Add(new CardInfo(24));
		cards.Add(new CardInfo(97));
		cards.Add(new CardInfo(97));
	}

	static void SetDeck65Rating1(List<CardInfo> cards)
	{
		// Puolustus 
		// 11 
		cards.Add(new CardInfo(60));
		cards.Add(new CardInfo(60));
		cards.Add(new CardInfo(60));
		cards.Add(new CardInfo(42));
		cards.Add(new CardInfo(42));
		cards.Add(new CardInfo(44));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(40));
		cards.Add(new CardInfo(40));

		// hyökkäys 
		// 12 
		cards.Add(new CardInfo(39));
		cards.Add(new CardInfo(39));
		cards.Add(new CardInfo(38));
		cards.Add(new CardInfo(38));
		cards.Add(new CardInfo(45));
		cards.Add(new CardInfo(45));
		cards.Add(new CardInfo(45));
		cards.Add(new CardInfo(19));
		cards.Add(new CardInfo(21));
		cards.Add(new CardInfo(21));
		cards.Add(new CardInfo(56));

		// 11 (Basic) 
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(27));
		cards.Add(new CardInfo(27));
		cards.Add(new CardInfo(27));
		cards.Add(new CardInfo(75));
		cards.Add(new CardInfo(75));
		cards.Add(new CardInfo(97));
	}

#endregion // Tüxi

#region Zio(Deck 152)

	/// <summary>
	/// Isot, päivitetty kiertueen paikoille 1-11
	/// </summary>
	static void SetDeck141Rating5(List<CardInfo> cards)
	{
		// Puolustus 14, 17 
		addMultipleCards(cards, 106, 3); // 7 
		// Reached for ids 141 and 152 at five stars or more. The thirteen calls add 30 cards. The
		// trailing numbers in the comments are not read by the code; only the third argument sets
		// how many copies are added.
		addMultipleCards(cards, 119, 3); // 6 
		addMultipleCards(cards, 116, 2); // 4 
		addMultipleCards(cards, 131, 1); // 3 
		addMultipleCards(cards, 132, 1); // 3 
		addMultipleCards(cards, 118, 1); // 2 
		addMultipleCards(cards, 110, 3); // 5 
		addMultipleCards(cards, 107, 2); // 2 
		addMultipleCards(cards, 114, 3); // 4
		addMultipleCards(cards, 115, 3); // 5
		addMultipleCards(cards, 104, 3);
		addMultipleCards(cards, 103, 2);
		addMultipleCards(cards, 117, 3); // 6
	}

	/// <summary>
	/// Sijoitus 1-5
	/// </summary>
	static void SetDeck141Rating4(List<CardInfo> cards)
	{
		// Puolustus 
		// 15 13 
		addMultipleCards(cards, 106, 3); // 7
		// Differs from SetDeck141Rating5 only by a second 132 and one fewer 115, keeping 30 cards.
		addMultipleCards(cards, 119, 3); // 6
		addMultipleCards(cards, 116, 2);// 4
		addMultipleCards(cards, 131, 1); // 3 
		addMultipleCards(cards, 132, 2);//3
		addMultipleCards(cards, 118, 1); // 2
		addMultipleCards(cards, 110, 3); // 5
		addMultipleCards(cards, 107, 2);// 2 
		addMultipleCards(cards, 114, 3);// 4
		addMultipleCards(cards, 115, 2);// 4
		addMultipleCards(cards, 104, 3);
		addMultipleCards(cards, 103, 2);
		addMultipleCards(cards, 117, 3); // 6
	}

	static void SetDeck141Rating3(List<CardInfo> cards)
	{
		// basic 7 kpl 20 

		// 11- 112 
		addMultipleCards(cards, 106, 3); // 7
		// Adds 30 cards. Relative to SetDeck141Rating4, it removes one each of 116, 132, 115 and
		// 117, and adds one each of 123, 133, 136 and 128.
		addMultipleCards(cards, 119, 3); // 6
		addMultipleCards(cards, 116, 1);// 4
		addMultipleCards(cards, 131, 1);
		addMultipleCards(cards, 132, 1);
		addMultipleCards(cards, 118, 1);
		addMultipleCards(cards, 110, 3);
		addMultipleCards(cards, 107, 2);// 2
		addMultipleCards(cards, 114, 3); // 4
		addMultipleCards(cards, 115, 1);// 4
		addMultipleCards(cards, 104, 3);
		addMultipleCards(cards, 103, 2);
		addMultipleCards(cards, 117, 2); // 6
		addMultipleCards(cards, 123, 1); // 1
		addMultipleCards(cards, 133, 1); // 6
		addMultipleCards(cards, 136, 1); // 7
		addMultipleCards(cards, 128, 1); // 1
	}


	static void SetDeck141Rating2(List<CardInfo> cards)
	{
		// Keeps 30 cards. Against SetDeck141Rating3, it has two fewer 110, one fewer 114 and no
		// 115, and it adds 112, a second 123, 135 and 124.
		addMultipleCards(cards, 106, 3); // 7
		addMultipleCards(cards, 119, 3); // 6
		addMultipleCards(cards, 116, 1); // 4
		addMultipleCards(cards, 131, 1);
		addMultipleCards(cards, 132, 1);
		addMultipleCards(cards, 118, 1);
		addMultipleCards(cards, 110, 1); // 5
		addMultipleCards(cards, 107, 2); // 2
		addMultipleCards(cards, 114, 2); // 4
		addMultipleCards(cards, 104, 3);
		addMultipleCards(cards, 103, 2);
		addMultipleCards(cards, 117, 2); // 6
		addMultipleCards(cards, 112, 1); // 5
		addMultipleCards(cards, 123, 2); // 1
		addMultipleCards(cards, 133, 1);
		addMultipleCards(cards, 136, 1);
		addMultipleCards(cards, 128, 1); // 4
		addMultipleCards(cards, 135, 1);
		addMultipleCards(cards, 124, 1); // 1
	}

	static void SetDeck141Rating1(List<CardInfo> cards)
	{
		// basic 7 kpl 20 
		addMultipleCards(cards, 106, 3); // 7
		// Adds 30 cards and is the only deck 141 list with 105 and 122. It has no 116, 131, 132,
		// 114, 117, 133 or 135, and it raises 118, 123, 136 and 128 to three copies each.
		addMultipleCards(cards, 119, 3); // 6
		addMultipleCards(cards, 118, 3);

		addMultipleCards(cards, 110, 1); // 5
		addMultipleCards(cards, 107, 2); // 2
		addMultipleCards(cards, 104, 3); 
		addMultipleCards(cards, 103, 1);
		addMultipleCards(cards, 112, 1); // 5
		addMultipleCards(cards, 105, 2);
		addMultipleCards(cards, 123, 3); // 1
		addMultipleCards(cards, 136, 3); // 7
		addMultipleCards(cards, 128, 3); // 4
		addMultipleCards(cards, 124, 1); // 1
		addMultipleCards(cards, 122, 1); // 2
	}

#endregion // Zio

#region Lumi(Deck 151)

	/// <summary>
	/// Isot, päivitetty kiertueen paikoille 1-10
	/// </summary>
	static void SetDeck151Rating5(List<CardInfo> cards)
	{
		// Basicit 3 kpl / 30 
		addMultipleCards(cards, 123, 3); // 7 
		// Reached for ids 151 and 142 at five stars or more: ten ids at three copies each make 30
		// cards.
		addMultipleCards(cards, 135, 3); // 7 
		addMultipleCards(cards, 122, 3); // 4 
		addMultipleCards(cards, 128, 3); // 3 
		addMultipleCards(cards, 136, 3); // 3 
		addMultipleCards(cards, 129, 3); // 2 
		addMultipleCards(cards, 124, 3); // 5 
		addMultipleCards(cards, 133, 3); // 2 
		addMultipleCards(cards, 125, 3); // 4
		addMultipleCards(cards, 127, 3); // 5
	}

	/// <summary>
	/// Sijoitus 1-5
	/// </summary>
	static void SetDeck151Rating4(List<CardInfo> cards)
	{
		// basic 7 kpl 23 
		addMultipleCards(cards, 123, 3); // 7 
		// Replaces one 133 with a single 103 relative to SetDeck151Rating5, so the list again
		// holds 30 cards.
		addMultipleCards(cards, 135, 3); // 7 
		addMultipleCards(cards, 122, 3); // 4 
		addMultipleCards(cards, 128, 3); // 3 
		addMultipleCards(cards, 136, 3); // 3 
		addMultipleCards(cards, 129, 3); // 2 
		addMultipleCards(cards, 124, 3); // 5 
		addMultipleCards(cards, 133, 2); // 2 
		addMultipleCards(cards, 125, 3); // 4
		addMultipleCards(cards, 127, 3); // 5
		addMultipleCards(cards, 103, 1);
	}

	static void SetDeck151Rating3(List<CardInfo> cards)
	{
		// basic 7 kpl 21 
		addMultipleCards(cards, 123, 3); // 7 
		// Still 30 cards. Against SetDeck151Rating4, it has one fewer 122 and two fewer 127, and
		// it adds one each of 106, 118 and 110.
		addMultipleCards(cards, 135, 3); // 7 
		addMultipleCards(cards, 122, 2); // 4 
		addMultipleCards(cards, 128, 3); // 3 
		addMultipleCards(cards, 136, 3); // 3 
		addMultipleCards(cards, 129, 3); // 2 
		addMultipleCards(cards, 124, 3); // 5 
		addMultipleCards(cards, 133, 2); // 2 
		addMultipleCards(cards, 125, 3); // 4
		addMultipleCards(cards, 127, 1); // 5
		addMultipleCards(cards, 103, 1);
		addMultipleCards(cards, 106, 1);
		addMultipleCards(cards, 118, 1);
		addMultipleCards(cards, 110, 1);
	}

	static void SetDeck151Rating2(List<CardInfo> cards)
	{
		// basic 7 kpl 17 
		addMultipleCards(cards, 123, 3); // 7 
		// Against SetDeck151Rating3, it drops both 133, two 125 and the 127. It adds two more 106,
		// one more 118, one more 110 and a 132, staying at 30.
		addMultipleCards(cards, 135, 3); // 7 
		addMultipleCards(cards, 122, 2); // 4 
		addMultipleCards(cards, 128, 3); // 3 
		addMultipleCards(cards, 136, 3); // 3 
		addMultipleCards(cards, 129, 3); // 2 
		addMultipleCards(cards, 124, 3); // 5 
		addMultipleCards(cards, 125, 1); // 4
		addMultipleCards(cards, 103, 1);
		addMultipleCards(cards, 106, 3);
		addMultipleCards(cards, 118, 2);
		addMultipleCards(cards, 110, 2);
		addMultipleCards(cards, 132, 1);
	}


	static void SetDeck151Rating1(List<CardInfo> cards)
	{
		// basic 7 kpl 19, pelataan kaks arpaamisrimasta koska u. 
		addMultipleCards(cards, 123, 3); // 7 
		// Holds 30 cards and is the only deck 151 list with 105 and 112. It has no 129, 125, 133,
		// 127 or 103.
		addMultipleCards(cards, 135, 3); // 7 
		addMultipleCards(cards, 128, 3); // 3 
		addMultipleCards(cards, 136, 3); // 3 
		addMultipleCards(cards, 124, 2); // 5 
		addMultipleCards(cards, 122, 2); // 5 
		addMultipleCards(cards, 105, 1);
		addMultipleCards(cards, 106, 3);
		addMultipleCards(cards, 118, 2);
		addMultipleCards(cards, 110, 3);
		addMultipleCards(cards, 132, 3);
		addMultipleCards(cards, 112, 2);
	}

#endregion // Lumi


#endregion // Sinkkun Deckit


#region Kiertue

	/// <summary>
	/// sisällyttää arvottavat kortit pelaajalle
	/// </summary>
	public static List<CardInfo> GetTutorialPlayerDeck(int deckId)
	{
		// Each call builds its own list. The tutorial player lists hold only 3 to 5 cards, far
		// below the capacity.
		List<CardInfo> cards = new List<CardInfo>(MAX_DECK_SIZE);

		// Only ids 1 to 3 are accepted; 0, negatives and anything above 3 throw before a list is
		// returned.
		switch(deckId)
		{
		case 1:
			Tutorial_RULES_1(cards);
			break;

		case 2:
			Tutorial_RULES_2(cards);
			break;

		case 3:
			Tutorial_RULES_3(cards);
			break;

		default:
			// The message carries the rejected id; for example, id 4 gives "Invalid tutorial
			// player deck id: 4!".
			throw new System.Exception("Invalid tutorial player deck id: " + deckId + "!");

		}


		return cards;
	}

	/// <summary>
	/// Palauttaa halutun vastustajan pakan
	/// </summary>
	public static List<CardInfo> GetTutorialAIDeck(int deckId)
	{
		List<CardInfo> cards = new List<CardInfo>(MAX_DECK_SIZE);

		// Ids 1 to 5 use tutorial-only fillers. Ids 6 and 7 call single-player fillers directly,
		// so editing those shared methods changes both modes.
		switch(deckId)
		{
		case 1:
			Tutorial_RULES_1_AI(cards);
			break;

		case 2:
			Tutorial_RULES_2_AI(cards);
			break;

		case 3:
			Tutorial_RULES_3_AI(cards);
			break;

		case 4:
			Tutorial_AI_STARTERDOM(cards);
			break;

		case 5:
			Tutorial_AI_STARTERPRI(cards);
			break;

		// Id 6 yields the same 30 cards that GetSingleplayerAIDeck gives ids 65 and 79 at one
		// star.
		case 6:
			// Tex
			SetDeck65Rating1(cards);
			break;

		// Id 7 yields the same list that GetSingleplayerAIDeck gives id 62 at one star.
		case 7:
			// Pixie
			SetDeck62Rating1(cards);
			break;


		default:
			// Any id outside 1 to 7 lands here, including 0 and negatives; this message text does
			// not include the id.
			throw new System.Exception("Invalid tutorial ai deck id");
		}


		return cards;
	}

	static void Tutorial_RULES_1(List<CardInfo> cards)
	{
		// Three cards, one copy each, in a fixed order. Tutorial id 1 selects this list in
		// GetTutorialPlayerDeck and Tutorial_RULES_1_AI in GetTutorialAIDeck.
		cards.Add(new CardInfo(35));
		cards.Add(new CardInfo(76)); // (RARE)
		cards.Add(new CardInfo(70));
	}

	static void Tutorial_RULES_1_AI(List<CardInfo> cards)
	{
		// Two copies of the same id.
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(68));
	}
	



	static void Tutorial_RULES_2(List<CardInfo> cards)
	{
		// Five cards, with id 10 added twice but not in a row, so 59 sits between the two copies
		// in the list.
		cards.Add(new CardInfo(10));
		cards.Add(new CardInfo(59)); // Viemärinkansi, keima
		cards.Add(new CardInfo(10));
		cards.Add(new CardInfo(15));
		cards.Add(new CardInfo(17));
	}

	static void Tutorial_RULES_2_AI(List<CardInfo> cards)
	{
		// Three distinct ids, one copy each.
		cards.Add(new CardInfo(66));
		cards.Add(new CardInfo(73));
		cards.Add(new CardInfo(68));

	}
	



	static void Tutorial_RULES_3(List<CardInfo> cards)
	{
		// Three distinct cards; all three ids also appear in SetDeck65Rating1 and in lower-rated
		// deck 47 lists.
		cards.Add(new CardInfo(45));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(27));
	}

	static void Tutorial_RULES_3_AI(List<CardInfo> cards)
	{
		// A single card, so the AI list for tutorial id 3 holds one entry. The same id 76 is also
		// in Tutorial_RULES_1.
		cards.Add(new CardInfo(76));
	}



	/// <summary>
	/// Arpoo ekalla kierroksella isoa pölyä = Domination
	/// Rimayylit on ilmaisia, basiccia täynnä
	/// </summary>
	static void Tutorial_AI_STARTERDOM(List<CardInfo> cards)
	{
		// Primaa on tarpeeksi, kakkosta on teokset ja yksi pölypallo

		// Domination korttia yhteensä = 9-15 (Isolla alareunalla eli 15)


		// domination (20 kpl)
		cards.Add(new CardInfo(19));
		// Five copies each of 19, 68, 26 and 27 plus ten of 28 make 30 cards, the same size as
		// every single-player opponent list.
		cards.Add(new CardInfo(19));
		cards.Add(new CardInfo(19));
		cards.Add(new CardInfo(19));
		cards.Add(new CardInfo(19));

		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(68));
		cards.Add(new CardInfo(68));

		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));
		cards.Add(new CardInfo(28));

		// Status vähintään 13, yritetään pitää 15 tuolloin
		cards.Add(new CardInfo(26));
		cards.Add(new CardInfo(26));
		cards.Add(new CardInfo(26));
		cards.Add(new CardInfo(26));
		cards.Add(new CardInfo(26));

		cards.Add(new CardInfo(27));
		cards.Add(new CardInfo(27));
		cards.Add(new CardInfo(27));
		cards.Add(new CardInfo(27));
		cards.Add(new CardInfo(27));
	}


	/// <summary>
	/// Arpoo ekalla kierroksella isoa pölyä = Primacy
	/// Rimayylit on ilmaisia, basiccia täynnä
	/// </summary>
	static void Tutorial_AI_STARTERPRI(List<CardInfo> cards)
	{
		// Primaa on tarpeeksi, kakkosta on teokset ja yksi pölypallo

		// status vähintään 13, yritetään 15
		cards.Add(new CardInfo(98));
		// Six ids at five copies each make 30 cards; unlike Tutorial_AI_STARTERDOM, no id here
		// gets ten copies.
		cards.Add(new CardInfo(98));
		cards.Add(new CardInfo(98));
		cards.Add(new CardInfo(98));
		cards.Add(new CardInfo(98));

		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(17));
		cards.Add(new CardInfo(17));

		cards.Add(new CardInfo(34));
		cards.Add(new CardInfo(34));
		cards.Add(new CardInfo(34));
		cards.Add(new CardInfo(34));
		cards.Add(new CardInfo(34));

		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(70));
		cards.Add(new CardInfo(70));

		cards.Add(new CardInfo(80));
		cards.Add(new CardInfo(80));
		cards.Add(new CardInfo(80));
		cards.Add(new CardInfo(80));
		cards.Add(new CardInfo(80));

		// Domination korttia yhteensä = 9-15 (Primoilla ylärajaa kohti eli ~ 9 - 5 vähän)
		cards.Add(new CardInfo(69));
		cards.Add(new CardInfo(69));
		cards.Add(new CardInfo(69));
		cards.Add(new CardInfo(69));
		cards.Add(new CardInfo(69));
	}
#endregion // Kiertue
}
