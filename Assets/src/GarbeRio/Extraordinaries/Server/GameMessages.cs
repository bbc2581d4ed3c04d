/*
 * Declares the serializable messages that the client exchanges with the game server: requests
 * derive from ToServerMessage, moves in a match derive from GameToOpponentMessage, a poll event
 * derives from Message, and replies derive from ReplyMessage. Each request has a parameterless
 * constructor and, in most cases, one that takes a session id and hands it to the base class. Any
 * payload fields are public and are assigned after construction, except where a constructor takes
 * them as parameters. A request's counterpart reply is usually the class with the same stem and
 * "Reply" in place of "Message".
 */
using System;
using System.Collections.Generic;
using GenericServer;
using GarbeRio.GameEngine;

// The rest of the game's server messages (see Messages.cs). A reply's fields come in the order of its caller's delegate parameters.
namespace GarbeRio.Extraordinaries.Server
{
  // Requests
  [Serializable]
  public class GetUserInfoAndCardsMessage : ToServerMessage
  {
    /// <summary>
    /// Set by the caller after construction, because neither constructor assigns it; it stays null
    /// if the caller never sets it.
    /// </summary>
    public string clientVersion;
    public GetUserInfoAndCardsMessage() {}
    /// <summary>
    /// Only the session id goes to the base; every payload field keeps its default until the caller
    /// fills it in.
    /// </summary>
    public GetUserInfoAndCardsMessage(int sessionIdP) : base(sessionIdP) {}
  }

  /// <summary>
  /// Carries no payload, so the session alone names the user. Its reply holds a subset of
  /// GetUserInfoAndCardsReply's fields, with no card pool, decks or tutorial flags.
  /// </summary>
  [Serializable]
  public class GetUserInformation : ToServerMessage
  {
    public GetUserInformation() {}
    public GetUserInformation(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetUserIDMessage : ToServerMessage
  {
    public GetUserIDMessage() {}
    public GetUserIDMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetAccountCreatedMessage : ToServerMessage
  {
    public GetAccountCreatedMessage() {}
    public GetAccountCreatedMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class RemoveFacebookIdMessage : ToServerMessage
  {
    public RemoveFacebookIdMessage() {}
    public RemoveFacebookIdMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class RedeemVoucherMessage : ToServerMessage
  {
    /// <summary>
    /// The code to redeem, a flag for the request's style and a language string. All three are
    /// plain fields that the caller fills in before sending.
    /// </summary>
    public string voucher;
    public bool newStyle;
    public string language;
    public RedeemVoucherMessage() {}
    public RedeemVoucherMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class DeleteDeckMessage : ToServerMessage
  {
    /// <summary>
    /// The whole DeckData is sent, not an id; DeleteDeckReply returns a DeckData in the same way.
    /// </summary>
    public DeckData deck;
    public DeleteDeckMessage() {}
    public DeleteDeckMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetDecksAndCardPoolMessage : ToServerMessage
  {
    public GetDecksAndCardPoolMessage() {}
    public GetDecksAndCardPoolMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class ChooseDefaultDeckMessage : ToServerMessage
  {
    /// <summary>
    /// An int hero id; ChooseDefaultDeckReply answers with the chosen deck and the resulting card
    /// pool.
    /// </summary>
    public int heroId;
    public ChooseDefaultDeckMessage() {}
    public ChooseDefaultDeckMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class ChooseBoosterMessage : ToServerMessage
  {
    public ChooseBoosterMessage() {}
    public ChooseBoosterMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class ChooseTutorialEliteMessage : ToServerMessage
  {
    /// <summary>
    /// Field names keep their exact casing: this one is cardID, while ConvertToEliteMessage below
    /// uses cardId.
    /// </summary>
    public int cardID;
    public ChooseTutorialEliteMessage() {}
    public ChooseTutorialEliteMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class ConvertToEliteMessage : ToServerMessage
  {
    public int cardId;
    public ConvertToEliteMessage() {}
    public ConvertToEliteMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetVendorPricesMessage : ToServerMessage
  {
    public GetVendorPricesMessage() {}
    public GetVendorPricesMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetRankMessage : ToServerMessage
  {
    public GetRankMessage() {}
    public GetRankMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetWebStoreUrlMessage : ToServerMessage
  {
    /// <summary>
    /// A list of strings with no fixed length; its reply carries a single url string.
    /// </summary>
    public List<string> parameters;
    public GetWebStoreUrlMessage() {}
    public GetWebStoreUrlMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetInfluenceProductsMessage : ToServerMessage
  {
    /// <summary>
    /// The platform travels as a plain int, as it does in the two purchase messages below.
    /// </summary>
    public int platform;
    public GetInfluenceProductsMessage() {}
    public GetInfluenceProductsMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetBoosterProductsMessage : ToServerMessage
  {
    public GetBoosterProductsMessage() {}
    public GetBoosterProductsMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetDeckProductsMessage : ToServerMessage
  {
    public GetDeckProductsMessage() {}
    public GetDeckProductsMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetCardProductsMessage : ToServerMessage
  {
    public GetCardProductsMessage() {}
    public GetCardProductsMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetPlaysetProductsMessage : ToServerMessage
  {
    public GetPlaysetProductsMessage() {}
    public GetPlaysetProductsMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class PurchasedInfluenceMunerisMessage : ToServerMessage
  {
    /// <summary>
    /// Five fields that describe one influence purchase: an amount, a product id, a platform, and
    /// source and reason strings.
    /// </summary>
    public int quantity;
    public string productId;
    public int platform;
    public string source;
    public string reason;
    public PurchasedInfluenceMunerisMessage() {}
    public PurchasedInfluenceMunerisMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class PurchasedInfluenceMessage : ToServerMessage
  {
    /// <summary>
    /// A receipt with its signature, both as strings; the reply reports a StoreError and a list of
    /// transaction ids.
    /// </summary>
    public string receipt;
    public string signature;
    public int platform;
    public PurchasedInfluenceMessage() {}
    public PurchasedInfluenceMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetInfluenceMessage : ToServerMessage
  {
    public GetInfluenceMessage() {}
    public GetInfluenceMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class PurchaseCardMessage : ToServerMessage
  {
    /// <summary>
    /// Cards are bought by their int class, while boosters and decks below are bought by a string
    /// product id.
    /// </summary>
    public int cardClass;
    public PurchaseCardMessage() {}
    public PurchaseCardMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class PurchaseBoosterMessage : ToServerMessage
  {
    public string productID;
    public PurchaseBoosterMessage() {}
    public PurchaseBoosterMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class PurchaseDeckMessage : ToServerMessage
  {
    public string productID;
    public PurchaseDeckMessage() {}
    public PurchaseDeckMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class PurchasePlaysetMessage : ToServerMessage
  {
    /// <summary>
    /// A playset is chosen by an int faction rather than by a product id.
    /// </summary>
    public int faction;
    public PurchasePlaysetMessage() {}
    public PurchasePlaysetMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class CreateFriendGameMessage : ToServerMessage
  {
    /// <summary>
    /// The deck that the friend game's creator brings; CreateFriendGameReply answers with an int
    /// gameCode.
    /// </summary>
    public int deckId;
    public CreateFriendGameMessage() {}
    public CreateFriendGameMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class CancelFriendGameMessage : ToServerMessage
  {
    public CancelFriendGameMessage() {}
    public CancelFriendGameMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class JoinFriendGameMessage : ToServerMessage
  {
    /// <summary>
    /// The joiner sends its own deck plus an int gameCode of the same type that
    /// CreateFriendGameReply returns. The casing is deckID here but deckId in
    /// CreateFriendGameMessage.
    /// </summary>
    public int deckID;
    public int gameCode;
    public JoinFriendGameMessage() {}
    public JoinFriendGameMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetExperienceMultiplierMessage : ToServerMessage
  {
    public GetExperienceMultiplierMessage() {}
    public GetExperienceMultiplierMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class WaitForQuickMatchMessage : ToServerMessage
  {
    /// <summary>
    /// A deck id and the client version; the reply carries an int maxWaitTime.
    /// </summary>
    public int deckId;
    public string clientVersion;
    public WaitForQuickMatchMessage() {}
    public WaitForQuickMatchMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class CancelWaitForQuickMatch : ToServerMessage
  {
    public CancelWaitForQuickMatch() {}
    public CancelWaitForQuickMatch(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class FinishedAIMatchMessage : ToServerMessage
  {
    /// <summary>
    /// The result of a finished AI match is sent as a single WinnerInfo value.
    /// </summary>
    public WinnerInfo winner;
    public FinishedAIMatchMessage() {}
    public FinishedAIMatchMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class InitPlayerMessage : ToServerMessage
  {
    public InitPlayerMessage() {}
    public InitPlayerMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class CurrentHandMessage : ToServerMessage
  {
    public CurrentHandMessage() {}
    public CurrentHandMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class DiscardedCardsMessage : ToServerMessage
  {
    public DiscardedCardsMessage() {}
    public DiscardedCardsMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class GetLeaderboardsMessage : ToServerMessage
  {
    public bool peopleNearMe;
    public int fromRank;
    public GetLeaderboardsMessage() {}
    /// <summary>
    /// Unlike most requests, this constructor fills the payload at once, so the caller can send the
    /// message straight after construction.
    /// </summary>
    public GetLeaderboardsMessage(int sessionIdP, bool nearMe, int rankFrom) : base(sessionIdP)
    {
      peopleNearMe = nearMe;
      fromRank = rankFrom;
    }
  }

  [Serializable]
  public class RedrawRewardCardMessage : ToServerMessage
  {
    public int rarity;
    public int level;
    public RedrawRewardCardMessage() {}
    /// <summary>
    /// Rarity and level are both set here; the reply returns one int card class, spelled cardclass.
    /// </summary>
    public RedrawRewardCardMessage(int sessionIdP, int rarityP, int levelP) : base(sessionIdP)
    {
      rarity = rarityP;
      level = levelP;
    }
  }

  [Serializable]
  public class AcceptRewardCardsMessage : ToServerMessage
  {
    public int level;
    public AcceptRewardCardsMessage() {}
    /// <summary>
    /// Only a level is sent; the reply returns a single RewardCards value.
    /// </summary>
    public AcceptRewardCardsMessage(int sessionIdP, int levelP) : base(sessionIdP)
    {
      level = levelP;
    }
  }

  // A line for the server's log; sent without a session.
  [Serializable]
  public class LogMessage : ToServerMessage
  {
    public string message;
    public LogMessage() {}
    /// <summary>
    /// Calls the base's parameterless constructor implicitly, so no session id is assigned here;
    /// only the text is set.
    /// </summary>
    public LogMessage(string messageP) { message = messageP; }
  }

  // Moves in a match, passed on to the opponent
  [Serializable]
  public class DeployCreatureMessage : GameToOpponentMessage
  {
    /// <summary>
    /// The full CardData of the card being deployed, together with the target coordinate on the
    /// board.
    /// </summary>
    public CardData card;
    public CoordinateData coordinate;
    public DeployCreatureMessage() {}
    public DeployCreatureMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class MoveCreatureMessage : GameToOpponentMessage
  {
    /// <summary>
    /// A move names a creature by its int card id rather than by its full CardData, then gives the
    /// destination coordinate.
    /// </summary>
    public int cardId;
    public CoordinateData coordinate;
    public MoveCreatureMessage() {}
    public MoveCreatureMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class EndTurnMessage : GameToOpponentMessage
  {
    public EndTurnMessage() {}
    public EndTurnMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class ForfeitMessage : GameToOpponentMessage
  {
    public ForfeitMessage() {}
    public ForfeitMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class ActivateAbilityMessage : GameToOpponentMessage
  {
    public CardData card;
    /// <summary>
    /// The same activation exists in three forms: this one has no target, and the next two target a
    /// node coordinate or a creature id. Each form carries its own sacrificeTargetId.
    /// </summary>
    public int sacrificeTargetId;
    public ActivateAbilityMessage() {}
    public ActivateAbilityMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class ActivateAbilityTargetNodeMessage : GameToOpponentMessage
  {
    public CardData card;
    public CoordinateData coordinate;
    public int sacrificeTargetId;
    public ActivateAbilityTargetNodeMessage() {}
    public ActivateAbilityTargetNodeMessage(int sessionIdP) : base(sessionIdP) {}
  }

  [Serializable]
  public class ActivateAbilityTargetCreatureMessage : GameToOpponentMessage
  {
    public CardData card;
    public int targetCardId;
    public int sacrificeTargetId;
    public ActivateAbilityTargetCreatureMessage() {}
    public ActivateAbilityTargetCreatureMessage(int sessionIdP) : base(sessionIdP) {}
  }

  // Server events in poll replies
  [Serializable]
  public class MatchFoundMessage : Message
  {
  }

  // Replies
  [Serializable]
  public class GetUserInfoAndCardsReply : ReplyMessage
  {
    /// <summary>
    /// The largest reply: account identity, rating, currency, the card pool and decks, and tutorial
    /// progress (defaultDeckChosen, boosterChosen, tutorialElite, skippedTutorial, tutorialsDone),
    /// followed by referral, Facebook and platform data.
    /// </summary>
    public int idUser;
    public string email;
    public string username;
    /// <summary>
    /// Rating and its deviation are doubles here, whereas GetRankReply returns the rating as an
    /// int.
    /// </summary>
    public double rating;
    public double ratingsDeviation;
    public int wins;
    public int losses;
    public int influence;
    public int SPexperience;
    public List<CardCountData> cardPool;
    public List<DeckData> decks;
    /// <summary>
    /// These two flags share their names with MainSupport.defaultDeckChosen and
    /// MainSupport.boosterChosen, which the tutorial screen reads to decide whether to skip a shop
    /// tutorial.
    /// </summary>
    public bool defaultDeckChosen;
    public bool boosterChosen;
    public int tutorialElite;
    public bool skippedTutorial;
    public List<int> tutorialsDone;
    public List<RewardCards> rewardCards;
    public string referralCode;
    public bool referrerSet;
    public string facebookId;
    public int registerPlatform;
    public int rankedMatches;
    public int friendMatches;
    public int influenceSpent;
    public bool isPasswordSetByUser;
  }

  [Serializable]
  public class GetUserInformationReply : ReplyMessage
  {
    public int idUser;
    public string email;
    public string username;
    public double rating;
    public double ratingsDeviation;
    public int wins;
    public int losses;
    public int influence;
    public int SPexperience;
    public string referralCode;
    public List<RewardCards> rewardCards;
  }

  [Serializable]
  public class GetUserIDReply : ReplyMessage
  {
    public int userId;
  }

  [Serializable]
  public class GetAccountCreatedReply : ReplyMessage
  {
    /// <summary>
    /// An int, not a date type; the code here shows no unit for it.
    /// </summary>
    public int creationDate;
  }

  [Serializable]
  public class RedeemVoucherReply : ReplyMessage
  {
    public string description;
  }

  [Serializable]
  public class DeleteDeckReply : ReplyMessage
  {
    public DeckData deck;
  }

  [Serializable]
  public class GetDecksAndCardPoolReply : ReplyMessage
  {
    public List<CardCountData> cardPool;
    public List<DeckData> decks;
  }

  [Serializable]
  public class ChooseDefaultDeckReply : ReplyMessage
  {
    public DeckData deck;
    public List<CardCountData> cardPool;
  }

  [Serializable]
  public class GetVendorPricesReply : ReplyMessage
  {
    public VendorPrices vendorPrices;
  }

  [Serializable]
  public class GetLeaderboardsReply : ReplyMessage
  {
    public List<LeaderboardPlayerData> leaderboard;
  }

  [Serializable]
  public class GetRankReply : ReplyMessage
  {
    public int rank;
    public int rating;
  }

  [Serializable]
  public class GetWebStoreUrlReply : ReplyMessage
  {
    public string url;
  }

  [Serializable]
  public class GetInfluenceProductsReply : ReplyMessage
  {
    /// <summary>
    /// Products come back as arrays in some replies (influence, booster, card) and as Lists in
    /// others (deck, playset), so the code that reads them must match each shape.
    /// </summary>
    public InfluenceProduct[] products;
  }

  [Serializable]
  public class GetBoosterProductsReply : ReplyMessage
  {
    public BoosterProduct[] products;
  }

  [Serializable]
  public class GetDeckProductsReply : ReplyMessage
  {
    public List<DeckProduct> products;
  }

  [Serializable]
  public class GetCardProductsReply : ReplyMessage
  {
    public CardProduct[] products;
  }

  [Serializable]
  public class GetPlaysetProductsReply : ReplyMessage
  {
    public List<PlaysetProduct> products;
  }

  [Serializable]
  public class PurchasedInfluenceReply : ReplyMessage
  {
    /// <summary>
    /// Holds the purchase's StoreError alongside the list of transaction ids that the purchase
    /// produced.
    /// </summary>
    public StoreError errorCode;
    public List<string> transactionIds;
  }

  [Serializable]
  public class GetInfluenceReply : ReplyMessage
  {
    public int influence;
  }

  [Serializable]
  public class PurchaseReply : ReplyMessage
  {
    /// <summary>
    /// Only the resulting influence is returned, with no items, so the caller must refresh the
    /// collection by other means.
    /// </summary>
    public int influence;
  }

  [Serializable]
  public class PurchaseBoosterReply : ReplyMessage
  {
    /// <summary>
    /// Returns the opened cards together with the influence left after the booster purchase.
    /// </summary>
    public CardData[] cards;
    public int influence;
  }

  [Serializable]
  public class CreateFriendGameReply : ReplyMessage
  {
    public int gameCode;
  }

  [Serializable]
  public class GetExperienceMultiplierReply : ReplyMessage
  {
    /// <summary>
    /// A float, unlike the reply's other numeric fields in this file, which are ints or doubles.
    /// </summary>
    public float multiplier;
  }

  [Serializable]
  public class RedrawRewardCardReply : ReplyMessage
  {
    public int cardclass;
  }

  [Serializable]
  public class AcceptRewardCardsReply : ReplyMessage
  {
    public RewardCards rewardCards;
  }

  [Serializable]
  public class WaitForQuickMatchReply : ReplyMessage
  {
    public int maxWaitTime;
  }

  [Serializable]
  public class InitPlayerReply : ReplyMessage
  {
    /// <summary>
    /// Sets up a match: data per player, the local player's id, a grid type, a random seed and the
    /// board layout as a string.
    /// </summary>
    public InitPlayerData[] playerData;
    public Player.PLAYER_ID playerId;
    public int gridType;
    public int randomSeed;
    public string boardLayout;
  }

  [Serializable]
  public class CurrentHandReply : ReplyMessage
  {
    public CardData[] cards;
  }

  [Serializable]
  public class DiscardedCardsReply : ReplyMessage
  {
    /// <summary>
    /// Two arrays of discarded cards, one for each player, named p1cards and p2cards.
    /// </summary>
    public CardData[] p1cards;
    public CardData[] p2cards;
  }
}
