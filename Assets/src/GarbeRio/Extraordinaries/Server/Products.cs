using System;
using System.Collections.Generic;

namespace GarbeRio.Extraordinaries.Server
{
  // An influence pack bought with real money; productID is the store's package id.
  [Serializable]
  public class InfluenceProduct
  {
    public string productID;
    public int amount;
    public int bonus;
    public string color;
    /// <summary>
    /// Kept as a string, unlike the integer influence prices of the other products, so it is passed
    /// through as given.
    /// </summary>
    public string price;
    public InfluenceProduct() {}
  }

  // A booster bought with influence: how many cards of each rarity, and the chance of an elite card.
  [Serializable]
  public class BoosterProduct
  {
    public string productID;
    public string name;
    public string alliance;
    public int price;
    public int common;
    public int uncommon;
    public int rare;
    /// <summary>
    /// The elite chance is numerator over denominator; for example 1 and 8 give one chance in
    /// eight.
    /// </summary>
    public int eliteChanceNumerator;
    public int eliteChanceDenominator;
    /// <summary>
    /// Public parameterless constructors are kept on these serializable types so a serializer can
    /// create them before filling the fields.
    /// </summary>
    public BoosterProduct() {}
  }

  // A starter deck: its hero and its cards, one entry per copy.
  [Serializable]
  public class DeckProduct
  {
    public string productID;
    public int productIDKey;
    public int descriptionKey;
    public int price;
    public int hero;
    public List<int> cards = new List<int>();
    public DeckProduct() {}
  }

  // A single card (a hero) sold for influence.
  [Serializable]
  public class CardProduct
  {
    public int cardClass;
    public int price;
    public CardProduct() {}
  }

  // Every card of one faction (cabal) at once.
  [Serializable]
  public class PlaysetProduct
  {
    public int cabal;
    public int price;
    public PlaysetProduct() {}
  }
}
