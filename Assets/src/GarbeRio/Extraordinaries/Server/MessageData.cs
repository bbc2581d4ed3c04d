/*
 * Plain serializable records carried by the server messages: decks and their card counts, single
 * cards, board coordinates, the players of a match, and leaderboard rows. Each has only public
 * fields and a parameterless constructor, so a serializer can create it empty and then fill in the
 * fields. The constructors that take arguments only copy their parameters into the fields.
 * DeckData nests a list of CardCountData entries, each pairing a card class with a count.
 */
using System;
using System.Collections.Generic;

// The data that the server messages carry.
namespace GarbeRio.Extraordinaries.Server
{
  [Serializable]
  public class DeckData
  {
    public int deckId;
    public int saveSlot;
    public int heroId;
    public DateTime lastEdited;
    /// <summary>
    /// Starts as an empty list, so a deck made with the parameterless constructor can take cards
    /// without a null check.
    /// </summary>
    public List<CardCountData> cards = new List<CardCountData>();
    public DeckData() {}
  }

  [Serializable]
  public class CardCountData
  {
    public int cardClass;
    public int count;
    public CardCountData() {}
    public CardCountData(int cardClassP, int countP)
    {
      cardClass = cardClassP;
      count = countP;
    }
  }

  [Serializable]
  public class CardData
  {
    public int id;
    public int cardClass;
    public CardData() {}
    public CardData(int idP, int cardClassP)
    {
      id = idP;
      cardClass = cardClassP;
    }
  }

  [Serializable]
  public class CoordinateData
  {
    public int x;
    public int y;
    public CoordinateData() {}
    public CoordinateData(int xP, int yP)
    {
      x = xP;
      y = yP;
    }
  }

  // One side of a match: who plays, with what, and what the result would do to rating and rank.
  [Serializable]
  public class InitPlayerData
  {
    public string name;
    public int rating;
    public int level;
    public int heroClass;
    public int deckSize;
    public int rank;
    public int ratingChangeIfWon;
    public int ratingChangeIfLost;
    public int rankChangeIfWon;
    public int rankChangeIfLost;
    public InitPlayerData() {}
  }

  [Serializable]
  public class LeaderboardPlayerData
  {
    public int rank;
    public string name;
    public float rating;
    public int SPexperience;
    public int matches;
    public LeaderboardPlayerData() {}
  }
}
