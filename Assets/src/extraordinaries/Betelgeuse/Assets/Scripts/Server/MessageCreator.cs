/*
 * Builds each request the client sends to the game server as a GenericServer message, gives it a
 * sequence number and queues it on ConnectionManager's buffer over HTTPS. Each public method fills
 * in one message type, most of them stamped with ConnectionManager.SessionId. It then hands the
 * message and the caller's typed callback to the private helpers, which wrap it in a
 * ConnectionRequest whose first delegate is MessageReplyHandler._ServerReply. The static fields
 * are shared by every caller: sequenceGenerator goes up by one per built message,
 * discardMessageSequence keeps the number of the last game-to-opponent message, and the relogin
 * fields carry the callback and attempt count through the _AutoRelogin / _AutoReloginReply retry
 * loop. _LogIn caches the credentials in MainSupport so that loop can log in again without the
 * user.
 */
using System;
using UnityEngine;
using GarbeRio.Extraordinaries.Server;
using GenericServer;
using GarbeRio.GameEngine;
using System.Collections.Generic;

/// <summary>
/// Static class, so its counters and the stored relogin callback are single process-wide values
/// shared by every caller.
/// </summary>
public static class MessageCreator {
    /// <summary>
    /// Attempts made in the current relogin cycle. _AutoRelogin raises it on each attempt, and only
    /// _AutoReloginReply resets it to 0, when a cycle ends in success or gives up.
    /// </summary>
    public static int autoReloginCount = 0;
    /// <summary>
    /// Callback of the caller that started the relogin cycle. It is kept here because each retry
    /// goes through _AutoReloginReply, which has no other way to reach it.
    /// </summary>
    private static DelegateResult autoReloginComplete;
    /// <summary>
    /// Number given to the next message built by _CreateMessage. It starts at 0 and only ever
    /// grows.
    /// </summary>
    public static int sequenceGenerator = 0;

    // for a temporary fix for the discarded messages issue
    // used when a game message is sent to discard older polls
    public static int discardMessageSequence = 0;

    /// <summary>
    /// Returns the MD5 digest of the UTF-8 bytes of the input as lowercase hex. A null input throws
    /// inside GetBytes, so every caller that hashes a password needs a non-null value.
    /// </summary>
    public static string HashString(string strToEncrypt) {
        System.Text.UTF8Encoding encryptor = new System.Text.UTF8Encoding();
        byte[] bytes;

        // Compute the hash of the given string
        byte[] toEncrypt = encryptor.GetBytes(strToEncrypt);
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        bytes = md5.ComputeHash(toEncrypt);
        string hashString = string.Empty;

        for (int i = 0; i < bytes.Length; i++) {
            // Each byte becomes one or two hex digits, and the padding forces two: byte 10 gives
            // "a", padded to "0a", so the 16 MD5 bytes always make exactly 32 characters.
            hashString += System.Convert.ToString(bytes[i], 16).PadLeft(2, '0');
        }

        // With 16 bytes of two digits each the string is already 32 long, so this padding never
        // adds characters.
        return hashString.PadLeft(32, '0');
    }

    /**
     * encapsulate a request in the usual way for the ConnectionManager's message buffer.
     */

    private static void _CreateAndSendMessage(Delegate endDel, Protocol protocol, GenericServer.Message msg, int tryReconnect) {
        // Normal send path: the request is handed to ConnectionManager._AddRequestToBuffer, unlike
        // _CreateAndSendPriorityMessage, which calls AddRequestAsFirstInBuffer.
        ConnectionRequest request = _CreateMessage(endDel, protocol, msg, tryReconnect);

        ConnectionManager._AddRequestToBuffer(request);
    }

    private static void _CreateAndSendMessage(Delegate endDel, Protocol protocol, GenericServer.Message msg) {
        // This overload never sets TryReconnect, so the request keeps whatever value
        // ConnectionRequest gives it on construction. _GetUserID and the in-game actions such as
        // _EndTurn or _MoveCreature go through here.
        ConnectionRequest request = _CreateMessage(endDel, protocol, msg);

        ConnectionManager._AddRequestToBuffer(request);

    }

    private static void _CreateAndSendPriorityMessage(Delegate endDel, Protocol protocol, GenericServer.Message msg, int tryReconnect) {
        // The sequence number is assigned here, when the message is built, so a priority request
        // can carry a higher number than requests it overtakes in the buffer.
        ConnectionRequest request = _CreateMessage(endDel, protocol, msg, tryReconnect);

        // Puts the request at the front of the buffer. Only the login paths (_LogIn,
        // _LogInFacebook, _RegisterFacebook) use this, so a login is sent ahead of requests
        // already waiting.
        ConnectionManager.Instance.AddRequestAsFirstInBuffer(request);
    }

    private static ConnectionRequest _CreateMessage(Delegate endDel, Protocol protocol, GenericServer.Message msg, int tryReconnect) {
        ConnectionRequest request = _CreateMessage(endDel, protocol, msg);
        // Set after the shared overload has built the request, so every request carries the retry
        // count chosen by the public method, for example 3 for most calls, 5 for friend games, 10
        // for purchases and 0 for still-alive.
        request.TryReconnect = tryReconnect;
        return request;
    }

    private static ConnectionRequest _CreateMessage(Delegate endDel, Protocol protocol, GenericServer.Message msg) {
        // Every request starts with the common reply handler; the caller's own callback, if any,
        // is added after it.
        DelegateRequest requestDelegate = new DelegateRequest(MessageReplyHandler._ServerReply);
        // Written into the message itself, so the number travels to the server. The first message
        // built gets 0, the next 1, and so on.
        msg.sequence = sequenceGenerator;
        if (msg is GenericServer.GameToOpponentMessage) {
            // Only game-to-opponent messages move this marker. For example, if messages 0 and 1
            // are ordinary and message 2 is a game message, discardMessageSequence becomes 2 while
            // sequenceGenerator ends at 3.
            discardMessageSequence = sequenceGenerator;
            UnityEngine.Debug.Log("Sending game message with sequence = " + discardMessageSequence);
        }
        // Incremented after the marker is copied, so discardMessageSequence holds the game
        // message's own number rather than the next one.
        sequenceGenerator++;
        ConnectionRequest connectionRequest = new ConnectionRequest(requestDelegate, protocol, msg);
        // A null callback is allowed (_StillAlive and _LogMessage pass one); the request then has
        // only the common reply handler.
        if (endDel != null) connectionRequest.AddDelegate(endDel);

        return connectionRequest;
    }

    public static void _Register(DelegateRegisterResult del, string email, string password) {
        GenericServer.RegisterMessage msg = new GenericServer.RegisterMessage();

        msg.email = email;
        // The server receives the MD5 hex of the password, never the typed text; the platform enum
        // is sent as its integer value.
        msg.password = HashString(password);
        msg.platform = (int)GetPlatform();

        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _Register(DelegateRegisterResult del, string fbUserId) {
        GenericServer.SocialRegisterMessage msg = new GenericServer.SocialRegisterMessage();
        msg.userId = fbUserId;

        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _LogIn(DelegateResult del, string email, string password) {
        GenericServer.LoginMessage msg = new GenericServer.LoginMessage();
        msg.email = email;
        msg.password = HashString(password);

        // Both cached names are cleared first so a value from an earlier login cannot survive. An
        // empty or null email leaves both null, which later gives _AutoRelogin a null user name.
        MainSupport.accountName = null;
        MainSupport.playerNick = null;
        if (! string.IsNullOrEmpty(email)) {
            // The same login field takes an email address or a nickname. Whichever form passes
            // Validation._EmailFormat decides which cache field is filled, and _AutoRelogin reads
            // them back in that order.
            if (Validation._EmailFormat(email)) {
                MainSupport.accountName = email;
            } else {
                MainSupport.playerNick = email;
            }
        }
        // This stores the password exactly as passed in, not its hash. _AutoRelogin feeds it back
        // into this method, which hashes it again and so sends the same digest as the first login.
        MainSupport.accountPasswordHash = password;
        msg.clientVersion = GameConstants.VERSION_NUMBER;

        // Sent with priority so a login, including one started by _AutoRelogin, goes out before
        // session-bound requests already in the buffer.
        _CreateAndSendPriorityMessage(del, Protocol.Https, msg, 3);
    }

    public static void _LogInFacebook(DelegateResult del, string fbUserId, string email) {
        GenericServer.SocialLoginAndRegisterEmailMessage msg = new GenericServer.SocialLoginAndRegisterEmailMessage();
        msg.userId = fbUserId;
        msg.providerPlatform = SOCIAL_PLATFORM.FACEBOOK;
        msg.email = email;
        msg.clientVersion = GameConstants.VERSION_NUMBER;

        _CreateAndSendPriorityMessage(del, Protocol.Https, msg, 3);
    }

    public static void _RegisterFacebook(DelegateResult del, string fbUserId, string username, string email, string password) {
        GenericServer.SocialRegisterMessage msg = new GenericServer.SocialRegisterMessage();
        msg.email = email;
        msg.password = password;
        msg.userId = fbUserId;
        msg.username = username;

        _CreateAndSendPriorityMessage(del, Protocol.Https, msg, 3);
    }
    
    public static void _GetUserInfoAndCards(DelegateUserInfoAndCards del) {
        GetUserInfoAndCardsMessage msg = new GetUserInfoAndCardsMessage(ConnectionManager.SessionId);
        msg.clientVersion = GameConstants.VERSION_NUMBER;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    // autoRelogin used when server lost a session.
    public static void _AutoRelogin(DelegateResult loginComplete) {
		// In the editor this returns at once: no login is sent, the counter is not raised and
		// loginComplete is never called.
		if(Application.isEditor) {
			return;
		}

        // Overwritten on every attempt, but retries pass the stored value back in, so the callback
        // of the first caller survives the whole cycle.
        autoReloginComplete = loginComplete;
        autoReloginCount++;
        // A cached social id takes precedence over the cached account name; the email is passed as
        // null because only the id is needed to log in again.
        if (MainSupport.facebook_id != null && MainSupport.facebook_id != string.Empty) {
            _LogInFacebook(new DelegateResult(_AutoReloginReply), MainSupport.facebook_id, null);
        } else {
            // The account name is tried first and the nickname only if it is empty, matching the
            // way _LogIn filled them.
            string userName = MainSupport.accountName;
            if (string.IsNullOrEmpty(userName)) {
                userName = MainSupport.playerNick;
            }
            // Both paths use _AutoReloginReply as their callback, so every attempt's result comes
            // back through the retry logic below.
            _LogIn(new DelegateResult(_AutoReloginReply), userName, MainSupport.accountPasswordHash);
        }
    }

    /// <summary>
    /// internal use.  Handles retries for autologin.
    /// </summary>
    /// <param name="error"></param>
    public static void _AutoReloginReply(string error) {
        bool complete = false;
        // A null error means success. Trace of repeated failures: attempts one to three leave the
        // count at 1, 2 and 3, which are not above 3, so each retries; the fourth failed attempt
        // makes it 4 and the cycle gives up after four attempts in all.
        if (error == null) {
            complete = true;
        } else if (autoReloginCount > 3) {
            // give up
            complete = true;
        } else {
            // Retries at once with the stored callback; this call raises the counter again.
            _AutoRelogin(autoReloginComplete);
        }

        if (complete) {
            // Reset before the callback runs, so a callback that starts a new relogin begins a
            // fresh count from 0.
            autoReloginCount = 0;
            if (autoReloginComplete != null) {
                // On giving up, the callback receives the last error string; on success it
                // receives null.
                autoReloginComplete(error);
            }
        }
    }
    
    public static void _GetAccountCreatedMessage(DelegateAccountCreatedResult del) {
        GetAccountCreatedMessage msg = new GetAccountCreatedMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    /// <summary>
    /// modified attribute should be true if changed since last time deck was saved.
    /// </summary>
    /// <param name="del"></param>
    /// <param name="deck"></param>
    /// <param name="modified"></param>
    public static void _SynchroniseDeck(DelegateDeck del, DeckData deck, bool modified) {
        // The modified flag is sent alongside the deck unchanged; this method does not work it
        // out.
        SynchroniseDeckMessage msg = new SynchroniseDeckMessage(ConnectionManager.SessionId);
        msg.deck = deck;
        msg.modified = modified;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _SaveDeck(DelegateDeck del, DeckData deck) {
        SaveDeckMessage msg = new SaveDeckMessage(ConnectionManager.SessionId);
        msg.deck = deck;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _DeleteDeck(DelegateDeck del, DeckData deck) {
        DeleteDeckMessage msg = new DeleteDeckMessage(ConnectionManager.SessionId);
        msg.deck = deck;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _GetDecksAndCardPool(DelegateDecksAndCardPool del) {
        GetDecksAndCardPoolMessage msg = new GetDecksAndCardPoolMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    /// <summary>
    /// Revert a deck to the default composition for a particular hero.
    /// </summary>
    public static void _ChooseDefaultDeck(DelegateDefaultDeckChosen del, int heroId) {
        ChooseDefaultDeckMessage msg = new ChooseDefaultDeckMessage(ConnectionManager.SessionId);
        msg.heroId = heroId;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _ChooseBooster(DelegateBoosterChosen del) {
        ChooseBoosterMessage msg = new ChooseBoosterMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _ChooseTutorialElite(DelegateTutorialEliteChosen del, int cardId) {
        ChooseTutorialEliteMessage msg = new ChooseTutorialEliteMessage(ConnectionManager.SessionId);
        msg.cardID = cardId;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _UserSkippedTutorial(DelegateUserSkippedTutorial del) {
        SetUserSkippedTutorialMessage msg = new SetUserSkippedTutorialMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _UserCompletedTutorial(DelegateUserCompletedTutorial del, int tutorialId) {
        SetUserCompletedTutorialMessage msg = new SetUserCompletedTutorialMessage(ConnectionManager.SessionId);
        msg.tutorialId = tutorialId;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _ConvertToElite(DelegateResult del, int cardId) {
        ConvertToEliteMessage msg = new ConvertToEliteMessage(ConnectionManager.SessionId);
        msg.cardId = cardId;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _SellCardToVendor(DelegateResult del, int cardId) {
        SellCardToVendorMessage msg = new SellCardToVendorMessage(ConnectionManager.SessionId);
        msg.cardId = cardId;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _GetVendorPrices(DelegateGetVendorPrices del) {
        GetVendorPricesMessage msg = new GetVendorPricesMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _GetLeaderboards(DelegateGetLeaderboards del, bool peopleNearMe, int fromRank) {
        GetLeaderboardsMessage msg = new GetLeaderboardsMessage(ConnectionManager.SessionId, peopleNearMe, fromRank);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _GetRank(DelegateGetRank del) {
        GetRankMessage msg = new GetRankMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static PLATFORM GetPlatform() {
		// Chosen at run time from Unity's platform, checked in this order: Android first, then
		// iPhone, where the Chinese language setting selects IOS_ALT instead of IOS, then the
		// macOS player, mapped to STEAM.
		if(Application.platform == RuntimePlatform.Android) {
            return PLATFORM.ANDROID;
		}
        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            if (Translations.CurrentLanguage == Languages.zh_CN) {
                return PLATFORM.IOS_ALT;
            }
            return PLATFORM.IOS;
        }
		if(Application.platform == RuntimePlatform.OSXPlayer) {
            return PLATFORM.STEAM;
        }
		// Any other runtime, including the editor and desktop players other than macOS, reports
		// WPHONE.
		return PLATFORM.WPHONE;
        
    }

    public static void _GetWebStoreURL(DelegateGetWebStoreUrl del, List<string> parameters) {
        GetWebStoreUrlMessage msg = new GetWebStoreUrlMessage(ConnectionManager.SessionId);
        msg.parameters = parameters;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _GetInfluenceProducts(DelegateGetInfluenceProducts del) {
        GetInfluenceProductsMessage msg = new GetInfluenceProductsMessage(ConnectionManager.SessionId);
        // Sent so the server can return the product list for this platform; the value comes from
        // GetPlatform at call time.
        msg.platform = (int)GetPlatform();

        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _GetBoosterProducts(DelegateGetBoosterProducts del) {
        GetBoosterProductsMessage msg = new GetBoosterProductsMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _GetDeckProducts(DelegateGetDeckProducts del) {
        GetDeckProductsMessage msg = new GetDeckProductsMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _GetCardProducts(DelegateGetCardProducts del) {
        GetCardProductsMessage msg = new GetCardProductsMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _GetPlaysetProducts(DelegateGetPlaysetProducts del) {
        GetPlaysetProductsMessage msg = new GetPlaysetProductsMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _PurchasedInfluenceProductWithMuneris(DelegatePurchasedInfluence del, int quantity, string productId, string source, string reason) {
        PurchasedInfluenceMunerisMessage msg = new PurchasedInfluenceMunerisMessage(ConnectionManager.SessionId);
        msg.quantity = quantity;
        msg.productId = productId;
        msg.platform = (int)GetPlatform();
        msg.source = source;
        msg.reason = reason;

        // Purchase reports use 10 for TryReconnect, more than the 3 used by most calls, so a
        // completed purchase is retried harder before it is dropped.
        _CreateAndSendMessage(del, Protocol.Https, msg, 10);
    }

    public static void _PurchasedInfluenceProduct(DelegatePurchasedInfluence del, string receipt, string signature) {
        PurchasedInfluenceMessage msg = new PurchasedInfluenceMessage(ConnectionManager.SessionId);
        msg.receipt = receipt;
        msg.signature = signature;
        msg.platform = (int) GetPlatform();

        // Receipt and signature are passed on untouched together with the platform number, so the
        // server can check them.
        _CreateAndSendMessage(del, Protocol.Https, msg, 10);
    }

    public static void _GetInfluence(DelegateGetInfluence del) {
        GetInfluenceMessage msg = new GetInfluenceMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _PurchaseCard(DelegatePurchase del, int cardClass) {
        PurchaseCardMessage msg = new PurchaseCardMessage(ConnectionManager.SessionId);
        msg.cardClass = cardClass;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _PurchaseBooster(DelegatePurchaseBooster del, string productID) {
        PurchaseBoosterMessage msg = new PurchaseBoosterMessage(ConnectionManager.SessionId);
        msg.productID = productID;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _PurchaseDeck(DelegatePurchase del, string productID) {
        PurchaseDeckMessage msg = new PurchaseDeckMessage(ConnectionManager.SessionId);
        msg.productID = productID;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _PurchasePlayset(DelegatePurchase del, GameConstants.Faction faction) {
        PurchasePlaysetMessage msg = new PurchasePlaysetMessage(ConnectionManager.SessionId);
        msg.faction = (int)faction;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _CreateFriendGame(DelegateCreateFriendGame del, int deckId) {
        CreateFriendGameMessage msg = new CreateFriendGameMessage(ConnectionManager.SessionId);
        msg.deckId = deckId;
        // Friend-game calls (create, cancel, join) all use a TryReconnect of 5.
        _CreateAndSendMessage(del, Protocol.Https, msg, 5);
    }

    public static void _CancelFriendGame(DelegateResult del) {
        CancelFriendGameMessage msg = new CancelFriendGameMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 5);
    }

    public static void _JoinFriendGame(DelegateResult del, int deckId, int gameCode) {
        JoinFriendGameMessage msg = new JoinFriendGameMessage(ConnectionManager.SessionId);
        msg.deckID = deckId;
        msg.gameCode = gameCode;
        _CreateAndSendMessage(del, Protocol.Https, msg, 5);
    }

    public static void _CardXML(DelegateXml del) {
        ConnectionManager.Instance.GetCardXML(xmlDelegate);
    }

    static void xmlDelegate(string error, string xml) {
    }

    public static void _RedeemVoucher(DelegateRedeemVoucher del, bool newStyle, string voucher) {
        RedeemVoucherMessage msg = new RedeemVoucherMessage(ConnectionManager.SessionId);
        msg.voucher = voucher;
        msg.newStyle = newStyle;
        // The language goes as the enum's name, via ToString, not its number.
        msg.language = Translations.CurrentLanguage.ToString();

        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    /// <summary>
    /// Get user info
    /// </summary>
    /// <param name="del"></param>
    public static void _GetUserInformation(DelegateGetUserInformation del) {
        GetUserInformation msg = new GetUserInformation(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _GetUserID(DelegateGetUserID del) {
        GetUserIDMessage msg = new GetUserIDMessage(ConnectionManager.SessionId);
        // Uses the overload without a retry count, so this request keeps ConnectionRequest's own
        // TryReconnect.
        _CreateAndSendMessage(del, Protocol.Https, msg);
    }

    /// <summary>
    /// Set username and/or email address of user with this session.
    /// </summary>
    /// <param name="del"></param>
    /// <param name="newUsername"></param>
    /// <param name="newEmail"></param>
    public static void _SetUserName(DelegateResult del, string newUsername, string newEmail) {
        GenericServer.SetUserNameMessage msg = new SetUserNameMessage(ConnectionManager.SessionId, newUsername, newEmail);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _SetPassword(DelegateResult del, string userName, string email, string password, string fbId) {
        // The password is hashed here with the same function as _LogIn, so a password set this way
        // matches what a later login sends.
        GenericServer.SetPasswordMessage msg = new SetPasswordMessage(ConnectionManager.SessionId, userName, email, MessageCreator.HashString(password), fbId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _SetReferrer(DelegateSetReferrer del, string referrerCode) {
        SetReferrerMessage msg = new SetReferrerMessage(ConnectionManager.SessionId);
        msg.referrerCode = referrerCode;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _SetSinglePlayerExperience(DelegateSetExperienceResult del, int oldXP, int newXP) {
        SetPlayerExperience msg = new SetPlayerExperience(ConnectionManager.SessionId, oldXP, newXP);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _SetFacebookId(DelegateSetFacebookId del, string facebookId, string email) {
        SetFacebookIdMessage msg = new SetFacebookIdMessage(ConnectionManager.SessionId, facebookId);
        msg.email = email;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _RemoveFacebookId(DelegateSetFacebookId del) {
        RemoveFacebookIdMessage msg = new RemoveFacebookIdMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _GetExperienceMultiplier(DelegateMultiplierAcquired del) {
        GetExperienceMultiplierMessage msg = new GetExperienceMultiplierMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _RewardCardProductPrices(DelegateRewardCardProductPrices del) {
        RewardCardProductPricesMessage msg = new RewardCardProductPricesMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _UnlockCardReward(DelegateCardReward del, int rarity, int level) {
        UnlockRewardCardMessage msg = new UnlockRewardCardMessage(ConnectionManager.SessionId, rarity, level);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _RedrawCardReward(DelegateCardReward del, int rarity, int level) {
        RedrawRewardCardMessage msg = new RedrawRewardCardMessage(ConnectionManager.SessionId, rarity, level);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _AcceptCardRewards(DelegateAcceptRewardCards del, int level) {
        AcceptRewardCardsMessage msg = new AcceptRewardCardsMessage(ConnectionManager.SessionId, level);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _QuickMatch(DelegateWaitForQuickMatch del, int deckId) {
        WaitForQuickMatchMessage msg = new WaitForQuickMatchMessage(ConnectionManager.SessionId);
        msg.deckId = deckId;
        msg.clientVersion = GameConstants.VERSION_NUMBER;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _CancelQuickMatch(DelegateResult del) {
        CancelWaitForQuickMatch msg = new CancelWaitForQuickMatch(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);
    }

    public static void _StartPoll() {
        // Polling goes through ConnectionManager directly rather than through a message built
        // here, so polls take no sequence number from sequenceGenerator.
        ConnectionManager._StartPoll(Protocol.Https, null);
    }

    public static void _StartPoll(DelegateResult del) {
        ConnectionManager._StartPoll(Protocol.Https, del);
    }

    public static void _StillAlive() {
        if (!ConnectionManager.isEmptyBuffer()) {
            // don't send "still alive" if we have other requests queued, no need.
            return;
        }
        StillAliveMessage msg = new StillAliveMessage(ConnectionManager.SessionId);

        // tryReconnect of 0, since the message is not important.  Normal
        // disconnections will trigger a reconnect
        _CreateAndSendMessage(null, Protocol.Https, msg, 0);
    }

    public static void _InitPlayer(DelegateInitPlayer del) {
        InitPlayerMessage msg = new InitPlayerMessage(ConnectionManager.SessionId);

        // From here through the ability calls, in-game actions use the overload without a retry
        // count.
        _CreateAndSendMessage(del, Protocol.Https, msg);
    }

    public static void _CurrentHand(DelegateCards del) {
        CurrentHandMessage msg = new CurrentHandMessage(ConnectionManager.SessionId);

        _CreateAndSendMessage(del, Protocol.Https, msg);
    }

    public static void _DiscardedCards(DelegateDiscardedCards del) {
        DiscardedCardsMessage msg = new DiscardedCardsMessage(ConnectionManager.SessionId);

        _CreateAndSendMessage(del, Protocol.Https, msg);
    }

    public static void _DeployCreature(DelegateResult del, int cardId, int cardClass, int x, int y) {
        DeployCreatureMessage msg = new DeployCreatureMessage(ConnectionManager.SessionId);
        // The deployed card is identified by both its id and its class, with the target board cell
        // given as x and y.
        msg.card = new CardData(cardId, cardClass);
        msg.coordinate = new CoordinateData(x, y);

        _CreateAndSendMessage(del, Protocol.Https, msg);
    }

    public static void _EndTurn(DelegateResult del) {
        EndTurnMessage msg = new EndTurnMessage(ConnectionManager.SessionId);

        _CreateAndSendMessage(del, Protocol.Https, msg);
    }

    public static void _Forfeit(DelegateResult del) {
        ForfeitMessage msg = new ForfeitMessage(ConnectionManager.SessionId);

        _CreateAndSendMessage(del, Protocol.Https, msg);
    }

    public static void _MoveCreature(DelegateResult del, int cardId, int x, int y) {
        MoveCreatureMessage msg = new MoveCreatureMessage(ConnectionManager.SessionId);
        msg.cardId = cardId;
        msg.coordinate = new CoordinateData(x, y);

        _CreateAndSendMessage(del, Protocol.Https, msg);
    }

    public static void _ActivateAbility(DelegateResult del, int cardId, int cardClass, int sacrificeId) {
        ActivateAbilityMessage msg = new ActivateAbilityMessage(ConnectionManager.SessionId);

        msg.card = new CardData(cardId, cardClass);
        // The sacrifice target id is sent as given; this method does not check it.
        msg.sacrificeTargetId = sacrificeId;

        _CreateAndSendMessage(del, Protocol.Https, msg);
    }

    public static void _ActivateAbilityTargetNode(DelegateResult del, int cardId, int cardClass, int x, int y, int sacrificeId) {
        ActivateAbilityTargetNodeMessage msg = new ActivateAbilityTargetNodeMessage(ConnectionManager.SessionId);

        msg.card = new CardData(cardId, cardClass);
        msg.coordinate = new CoordinateData(x, y);
        msg.sacrificeTargetId = sacrificeId;

        _CreateAndSendMessage(del, Protocol.Https, msg);
    }

    public static void _ActivateAbilityTargetCreature(DelegateResult del, int cardId, int cardClass, int targetCardId, int sacrificeId) {
        ActivateAbilityTargetCreatureMessage msg = new ActivateAbilityTargetCreatureMessage(ConnectionManager.SessionId);

        msg.card = new CardData(cardId, cardClass);
        msg.targetCardId = targetCardId;
        msg.sacrificeTargetId = sacrificeId;

        _CreateAndSendMessage(del, Protocol.Https, msg);
    }

    public static void _LogMessage(string message) {
        LogMessage msg = new LogMessage(message);
        // Log lines need no session id and no callback, and are retried at most by a TryReconnect
        // of 1.
        _CreateAndSendMessage(null, Protocol.Https, msg, 1);
    }

    public static void _StartedAIMatchMessage(DelegateStartedAIMatch del) {
        StartedAIMatchMessage msg = new StartedAIMatchMessage(ConnectionManager.SessionId);
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);

    }

    public static void _FinishedAIMatchMessage(DelegateResult del, WinnerInfo winner) {

        FinishedAIMatchMessage msg = new FinishedAIMatchMessage(ConnectionManager.SessionId);
        // The winner info is attached as given, and the report is sent with the usual retry count
        // of 3.
        msg.winner = winner;
        _CreateAndSendMessage(del, Protocol.Https, msg, 3);

    }
}
