/*
 * Serializable message classes and plain data types pass game actions and their results between
 * client and server. Most actions pair a ToServerMessage subclass, which carries a session id and
 * request fields, with a ReplyMessage subclass that holds the result. StillAliveMessage derives
 * from ToOpponentMessage instead. Each message has a parameterless constructor, and most also have
 * one that passes a session id to the base class. VendorPrices is the only type here with logic:
 * it maps a rarity and an elite flag to a slot in a flat price array.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using GenericServer;

namespace GarbeRio.Extraordinaries.Server
{
  // The platform user is logged in from.
  public enum PLATFORM
  {
	  /// <summary>
	  /// Members take implicit values from their position, starting at zero, so inserting or
	  /// reordering entries shifts every later value. Any integer already stored or sent for a
	  /// platform would then map to a different member.
	  /// </summary>
	  UNDEFINED,
	  WEB,
	  ANDROID,
	  IOS,
	  IOS_ALT,
	  WP7,
    ANDROID_SAMSUNG,
    STEAM,
    WPHONE,
    MUNERIS_AMAZON,
    MUNERIS_GOOGLE,
    MUNERIS_SAMSUNG,
    MUNERIS_IOS,
    SLAVE
  }
  
  public enum SOCIAL_PLATFORM
  {
    /// <summary>
    /// The same positional numbering applies here: UNDEFINED is 0 and GOOGLE is 4.
    /// </summary>
    UNDEFINED,
    FACEBOOK,
    TWITTER,
    GAMECENTER,
    GOOGLE
  }
  
  // StartedAIMatchReply
  [Serializable]
  public class StartedAIMatchReply : ReplyMessage
  {
    /// <summary>
    /// The reply carries only player data; the request it answers has no fields beyond the session
    /// id.
    /// </summary>
    public InitPlayerData playerData;
    public StartedAIMatchReply() : base() {}
  }
  
  [Serializable]
  public class StartedAIMatchMessage : ToServerMessage
  {
    public StartedAIMatchMessage() : base() {}
    /// <summary>
    /// The session id goes straight to the base message constructor; the parameterless constructor
    /// leaves it at whatever the base default is.
    /// </summary>
    public StartedAIMatchMessage(int sessionIdP) : base(sessionIdP) {}
  }
  
  // SetPlayerExperience
  [Serializable]
  public class SetPlayerExperienceReply : ReplyMessage
  {
    /// <summary>
    /// This list starts as null rather than empty, so code reading the reply must handle a missing
    /// list.
    /// </summary>
    public List<RewardCards> rewardCards = null;
    public SetPlayerExperienceReply() : base() {}
  }
  
  public struct RewardCards
  {
    public int level;
    /// <summary>
    /// Nullable counts let an entry leave a rarity unset, which stays distinct from an explicit
    /// zero.
    /// </summary>
    public int? common;
    public int? uncommon;
    public int? rare;
  }
  
  [Serializable]
  public class SetPlayerExperience : ToServerMessage
  {
    public int oldExperience;
    public int newExperience;
    public SetPlayerExperience() : base() {}
    /// <summary>
    /// Both the old and the new totals are sent, not a difference, so the receiver gets both values
    /// directly.
    /// </summary>
    public SetPlayerExperience(int sessionIdP, int oldXP, int newXP) : base(sessionIdP)
    {
      oldExperience = oldXP;
      newExperience = newXP;
    }
  }
  
  // SaveDeck
  [Serializable]
  public class SaveDeckReply : ReplyMessage
  {
    public DeckData deck;
    public SaveDeckReply() : base() {}
  }
  
  // SynchroniseDeck
  [Serializable]
  public class SynchroniseDeckReply : ReplyMessage
  {
    public DeckData deck;
    public SynchroniseDeckReply() : base() {}
  }
  
  [Serializable]
  public class SynchroniseDeckMessage : ToServerMessage
  {
    public DeckData deck;
    public bool modified;
    public SynchroniseDeckMessage() : base() {}
    public SynchroniseDeckMessage(int sessionIdP) : base(sessionIdP) {}
  }
  
  // SaveDeck
  [Serializable]
  public class SaveDeckMessage : ToServerMessage
  {
    public DeckData deck;
    public SaveDeckMessage() : base() {}
    public SaveDeckMessage(int sessionIdP) : base(sessionIdP) {}
  }
  
  // SaveDecks
  [Serializable]
  public class SaveDecksReply : ReplyMessage
  {
    public List<DeckData> decks;
    /// <summary>
    /// Saved and failed decks come back in separate lists, so each deck can be reported on its own.
    /// </summary>
    public List<DeckData> failed;
    public SaveDecksReply() : base() {}
  }
  
  [Serializable]
  public class StillAliveReply : ReplyMessage
  {
    public StillAliveReply() : base() {}
  }
  
  [Serializable]
  public class StillAliveMessage : ToOpponentMessage
  {
    /// <summary>
    /// Unlike the other requests, this one derives from ToOpponentMessage.
    /// </summary>
    public StillAliveMessage() : base() {}
    public StillAliveMessage(int sessionIdP) : base(sessionIdP) {}
  }
  
  [Serializable]
  public class SetUserCompletedTutorialReply : ReplyMessage
  {  
    public SetUserCompletedTutorialReply() : base() {} 
  }
  
  [Serializable]
  public class SetUserCompletedTutorialMessage : ToServerMessage
  {
    public int tutorialId;
    public SetUserCompletedTutorialMessage() : base() {}
    public SetUserCompletedTutorialMessage(int sessionIdP) : base(sessionIdP) {}
  }
  
  [Serializable]
  public class SetUserSkippedTutorialReply : ReplyMessage
  {
    public bool success;
    public SetUserSkippedTutorialReply() : base() {} 
  }
  
  [Serializable]
  public class SetUserSkippedTutorialMessage : ToServerMessage 
  {
    public SetUserSkippedTutorialMessage() : base() {}
    public SetUserSkippedTutorialMessage(int sessionIdP) : base(sessionIdP) {}
  }
  
  [Serializable]
  public class SetFacebookIdReply : ReplyMessage
  {
    public SetFacebookIdReply() : base() {}
  }
  
  [Serializable]
  public class SetFacebookIdMessage : ToServerMessage
  {
    public string userId;
    public string email;
    public SetFacebookIdMessage() : base() {}
    public SetFacebookIdMessage(int sessionIdP, string newUserId) : base(sessionIdP)
    {
      userId = newUserId;
    }
  }
  
  public enum StoreError
  {
    /// <summary>
    /// SUCCESS is pinned to 0, and the later errors follow as 1 through 6 in declaration order.
    /// </summary>
    SUCCESS = 0,
    COULD_NOT_REACH_APPSTORE,
    PURCHASE_EXISTS,
    RECEIPT_INVALID,
    TRANSACTION_FAILED,
    STORE_ERROR,
    CONNECTION_ERROR
  }
  
  [Serializable]
  public class UnlockRewardCardReply : ReplyMessage
  {
    public int cardclass;
    public UnlockRewardCardReply() : base() {}
  }
  
  [Serializable]
  public class UnlockRewardCardMessage : ToServerMessage
  {
    public int rarity;

    public int level;
    public UnlockRewardCardMessage() : base() {}
    /// <summary>
    /// The parameters share the fields' names, so "this." is required. Without it, each assignment
    /// would write the parameter back to itself and leave the fields at 0.
    /// </summary>
    public UnlockRewardCardMessage(int sessionIdP, int rarity, int level) : base(sessionIdP) 
    { 
      this.rarity = rarity;      
      this.level = level;
    }
  }
  
  [Serializable]
  public class RewardCardProductPricesReply : ReplyMessage
  {
    public RewardCardProductPrices prices;
  }
  
  /// <summary>
  /// Unlock prices exist only for uncommon and rare, while redraw prices cover all three rarities.
  /// </summary>
  public struct RewardCardProductPrices
  {
    public int unlockUncommon;
    public int unlockRare;
    public int redrawCommon;
    public int redrawUncommon;
    public int redrawRare;
  }
  
  [Serializable]
  public class RewardCardProductPricesMessage : ToServerMessage
  {
    public RewardCardProductPricesMessage() : base() {}
    public RewardCardProductPricesMessage(int sessionIdP) : base(sessionIdP) {}
  }
  
  public struct UserInformation
  {
    public string email;
    public string username;
    public double rating;
    public double ratingsDeviation;
    public int wins;
    public int losses;
    public int influence;
    public int SPexperience;
    public int userId;

    public string referralCode;
    public bool referrerSet;
    public string facebookId;
    
    public int registerPlatform;
    public bool isPasswordSetByUser;
  }
  
  public enum WinnerInfo
  {
    Unknown,
    _LOCAL,
    _OPPONENT
  }
  
  public class VendorPrices
  {
    public int[] prices;

    public VendorPrices() 
    {
      // The array holds six slots, two per rarity: the normal price at the even index and the
      // elite price at the odd one.
      prices = new int[6];
    }

    public int GetPrice(int rarity, bool elite) 
    {
      // Convert.ToInt32 turns true into 1 and false into 0. For example, rarity 1 with elite true
      // reads index 1*2+1 = 3. Only rarities 0 to 2 fit; rarity 3 gives index 6 and throws
      // IndexOutOfRangeException.
      return prices[(rarity * 2) + System.Convert.ToInt32(elite)];
    }
  }
  
  [Serializable]
  public class SellCardToVendorReply : ReplyMessage
  {
    public SellCardToVendorReply() : base() {}
  }

  [Serializable]
  public class SellCardToVendorMessage : ToServerMessage
  {
    public int cardId;
    public SellCardToVendorMessage() : base() {}
    public SellCardToVendorMessage(int sessionIdP) : base(sessionIdP) {}
  }
  
  [Serializable]
  public class SetReferrerReply : ReplyMessage
  {
    public int rewardClass;
    public SetReferrerReply() : base() {}
  }
  
  [Serializable]
  public class SetReferrerMessage : ToServerMessage
  {
    public string referrerCode;
    public SetReferrerMessage() : base() {}
    public SetReferrerMessage(int sessionIdP) : base(sessionIdP) {}
  }
}
