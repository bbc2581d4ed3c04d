/*
 * Wraps PlayerPrefs in one place for settings, login data, the account's decks and card pool, and
 * pending purchase tickets. Login values, the last-used account name, deck and card-pool data, and
 * their keys pass through EncryptString and DecryptString. Deck and card-pool keys end with the
 * last-used account name, so SaveLastUsedAccount decides which set those methods read and write.
 * Flags are stored as 0 or 1 ints with a default used for missing keys. Some setters call
 * PlayerPrefs.Save and others leave writing to disk to a later Save.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;

/// SaveManager is supposed to be accessed from other scripts as a singleton.
/// Avoid accessing PlayerPrefs directly anywhere else but here.
public static class SaveManager
{
	/// <summary>
	/// Holds 1 once the login fields have been written encrypted. The getters decrypt only when
	/// this marker is present.
	/// </summary>
	private static string keyLoginInfoCrypted = "Login";
	private static string keyLoginAccountName = "LoginAccountName";
	private static string keyLoginPassword = "LoginPassword";
	private static string keyLoginRememberMe = "LoginRememberMe";
	
	private static string keyChosenDeck = "ChosenDeck";	// saveSlot of deck that was last playing
	
	private static string keyMusicOn = "MusicOn";
	private static string keySoundFxOn = "SoundFxOn";
	
	private static string keySPexperience = "SPexperience";
	
	private static string keyDeckSaveSlot = "DeckSaveSlot";
	private static string keyCardPoolCards = "CardPoolCards";
	
	private static string keyLastUsedAccount = "LastUsedAccount";	//use to differentiate card pool cards
	
	private static string keyPixelPerfect = "PixelPerfect";	//for iPad
	private static string keyShowTips = "ShowTips";
	private static string keyRecordMatches = "RecordMatches";
	
	// KEY FOR SAMSUNG PURCHASES WHICH ARE NOT YET FINISHED OF
	private static string keySamsungPurchases = "SamsungPurchases";
	
	// KEY FOR GAMESLOAD ACCESS CODE PROMPT
	private static string keyGamesloadAskCode = "GamesloadAskCode";
	
	// KEEP THIS LAST IN MIND! IF YOU REPLACE SAVEMANAGER SCRIPT WITH ANOTHER, USE DIFFERENT KEYS!
	
	public static bool loggedOut = false;
	/// <summary>
	/// When false, EncryptString and DecryptString return their input unchanged. This applies to
	/// keys as well as values, so deck and card-pool key names also depend on it.
	/// </summary>
	private static bool useCryption = true;
	
	private static SystemLanguage defaultLanguage = SystemLanguage.English;
	/// <summary>
	/// When true, GetLanguage uses the device language instead of English as the default.
	/// </summary>
	private static bool DETECT_LANGUAGE_AUTOMATICALLY = false;
	
	private static string keyLanguage = "Language";
	private static string keyLastReadMessages = "LastReadMessages";
    private static string keyPasswordSet = "PasswordSet";
    private static string keyEmailReminder = "EmailReminder";
    private static string keyRegisterReminder = "RegisterReminder";
    private static string keyUseAdvancedAI = "UseAdvancedAI";
	/// <summary>
	/// Writes the encryption marker and both encrypted values, turns remember-me on, and saves.
	/// </summary>
	public static void SetLoginInformation(string accountName, string password)
	{
		string accountNameCrypted = EncryptString(accountName);
		string passwordCrypted = EncryptString(password);
		
		PlayerPrefs.SetInt(keyLoginInfoCrypted, (int)1);
		PlayerPrefs.SetString(keyLoginAccountName, accountNameCrypted);
		PlayerPrefs.SetString(keyLoginPassword, passwordCrypted);
		
		SetLoginRememberMe(true);
		PlayerPrefs.Save();
	}

    public static void SetPasswordSet(bool isSet)
    {
        PlayerPrefs.SetInt(keyPasswordSet, isSet?1:0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns true when the key was never set, because the default is 1.
    /// </summary>
    public static bool GetPasswordSet()
    {
        return PlayerPrefs.GetInt(keyPasswordSet, 1) == 1;
    }

    public static void SetEmailReminder(bool value)
    {
        PlayerPrefs.SetInt(keyEmailReminder, value?1:0);
        PlayerPrefs.Save();
    }
    public static bool GetEmailReminder()
    {
        return PlayerPrefs.GetInt(keyEmailReminder, 1) == 1;
    }

    // Register username&password (gamesload registration)
    public static void SetRegisterReminder(bool value)
    {
        PlayerPrefs.SetInt(keyRegisterReminder, value?1:0);
        PlayerPrefs.Save();
    }
    public static bool GetRegisterReminder()
    {
        return PlayerPrefs.GetInt(keyRegisterReminder, 1) == 1;
    }

	public static void SetLoginRememberMe(bool remember)
	{
		int value = 0;
		if (remember) value = 1;
	
		PlayerPrefs.SetInt(keyLoginRememberMe, value);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Returns false when the key is missing. Only a stored 1 counts as true.
	/// </summary>
	public static bool GetLoginRememberMe()
	{
		if (!PlayerPrefs.HasKey(keyLoginRememberMe)) return false;
		
		int remember = PlayerPrefs.GetInt(keyLoginRememberMe);
		if (remember == 1) return true;
		return false;
	}
	
	/// <summary>
	/// Returns false when the key is missing or holds a value below 1.
	/// </summary>
	private static bool IsLoginInfoCrypted()
	{
		if (!PlayerPrefs.HasKey(keyLoginInfoCrypted)) return false;
		
		int cryptedValue = PlayerPrefs.GetInt(keyLoginInfoCrypted);
		if (cryptedValue < 1) return false;
		return true;
	}
	
	/// <summary>
	/// Returns null when nothing is stored. Without the marker, the stored string is returned as it
	/// is.
	/// </summary>
	public static string GetLoginAccountName()
	{
		if (!PlayerPrefs.HasKey(keyLoginAccountName)) return null;
		
		string accountName = PlayerPrefs.GetString(keyLoginAccountName);
		if (IsLoginInfoCrypted())
		{
			accountName = DecryptString(accountName);
		}
		return accountName;
	}
	
	public static string GetLoginPassword()
	{
		if (!PlayerPrefs.HasKey(keyLoginPassword)) return null;
		
		string password = PlayerPrefs.GetString(keyLoginPassword);
		if (IsLoginInfoCrypted())
		{
			password = DecryptString(password);
		}
		return password;
	}
	
	/// <summary>
	/// In debug builds the debug option decides the result. Otherwise the install counts as fresh
	/// only while the remember-me key has never been written. SetLoginInformation and
	/// CleanLoginInfo both write that key.
	/// </summary>
	public static bool IsFreshInstall ()
	{
		if (DebugOptions.Debug)
			return DebugOptions.FreshInstall;
		else
			return !PlayerPrefs.HasKey(keyLoginRememberMe);
	}

	/// <summary>
	/// Deletes the credentials but writes remember-me as 0, so the remember-me key still exists
	/// afterwards.
	/// </summary>
	public static void CleanLoginInfo()
	{
		PlayerPrefs.DeleteKey(keyLoginInfoCrypted);
		PlayerPrefs.DeleteKey(keyLoginAccountName);
		PlayerPrefs.DeleteKey(keyLoginPassword);
		
		SetLoginRememberMe(false);
		
		PlayerPrefs.Save();
	}
	
	public static void SetCameraPixelPerfect(bool pp)
	{
		// Convert.ToInt32 stores true as 1 and false as 0. The value is not saved to disk here.
		PlayerPrefs.SetInt(keyPixelPerfect, Convert.ToInt32(pp));
	}
	
	public static bool GetCameraPixelPerfect()
	{
		// Convert.ToBoolean treats any nonzero value as true.
		return Convert.ToBoolean(PlayerPrefs.GetInt(keyPixelPerfect, 0));
	}
	
	public static SystemLanguage GetLanguage()
	{
		if (DETECT_LANGUAGE_AUTOMATICALLY) defaultLanguage = Application.systemLanguage;
		// The stored int is cast back to SystemLanguage. If nothing is stored, the default
		// language is used.
		return (SystemLanguage)PlayerPrefs.GetInt(keyLanguage, (int)defaultLanguage);
	}
	
	public static void SetLanguage(SystemLanguage language)
	{
		PlayerPrefs.SetInt(keyLanguage, (int)language);
	}
	
	public static bool GetShowTips()
	{
		return Convert.ToBoolean(PlayerPrefs.GetInt(keyShowTips, 1));
	}
	
	public static void SetShowTips (bool showTips)
	{
		PlayerPrefs.SetInt(keyShowTips, Convert.ToInt32(showTips));
	}

    public static void SetUseAdvancedAI(bool use)
    {
        PlayerPrefs.SetInt(keyUseAdvancedAI, use?1:0);
        PlayerPrefs.Save();
    }
	
	public static bool GetUseAdvancedAI()
	{
		return PlayerPrefs.GetInt(keyUseAdvancedAI, 0) == 1;
	}
	
	public static bool GetRecordMatches()
	{
		// shouldEnableEveryPlay returns false, so this path always runs. It writes false when the
		// key is missing or holds 1, and then returns false.
		if (!shouldEnableEveryPlay())
		{
			if (!PlayerPrefs.HasKey(keyRecordMatches) || PlayerPrefs.GetInt(keyRecordMatches, 1) == 1)
				SetRecordMatches(false);
			return false;
		}
		
		if (!PlayerPrefs.HasKey(keyRecordMatches))
		{
			SetRecordMatches(true);
			return true;
		}
		
		return Convert.ToBoolean(PlayerPrefs.GetInt(keyRecordMatches, 1));
	}
	
	public static void SetRecordMatches(bool recordMatches)
	{
		PlayerPrefs.SetInt(keyRecordMatches, Convert.ToInt32(recordMatches));
	}
	
	/// <summary>
	/// Stored under the literal key "OnlineAI". It reads as true until it is set.
	/// </summary>
	public static bool UseOnlineAI
	{
		get
		{
			return Convert.ToBoolean(PlayerPrefs.GetInt("OnlineAI", 1));
		}
		set
		{
			PlayerPrefs.SetInt("OnlineAI", Convert.ToInt32(value));
		}
	}
	
#region DECKS
	public static void SetChosenDeck(int saveslot)
	{
		PlayerPrefs.SetInt(keyChosenDeck, saveslot);
	}
	
	/// <summary>
	/// Returns -1 when no deck slot was ever chosen.
	/// </summary>
	public static int GetLastChosenDeck()
	{
		if(!PlayerPrefs.HasKey(keyChosenDeck))
			return -1;
		
		int chosenDeck = PlayerPrefs.GetInt(keyChosenDeck);
		return chosenDeck;
	}
#endregion DECKS

#region AUDIO
	public static void SetAudioPreferences(bool musicOn, bool soundFxOn)
	{
		int musicOnInt = musicOn ? 1 : 0;
		int soundFxOnInt = soundFxOn ? 1 : 0;

		PlayerPrefs.SetInt(keyMusicOn, musicOnInt);
		PlayerPrefs.SetInt(keySoundFxOn, soundFxOnInt);
	}
	
	public static void GetAudioPreferences(out bool musicOn, out bool soundFxOn)
	{
		// Both flags default to true. Any nonzero stored value reads as true.
		musicOn = true;
		soundFxOn = true;
		if (PlayerPrefs.HasKey(keyMusicOn))
		{
			musicOn = (PlayerPrefs.GetInt(keyMusicOn)==0) ? false : true;
		}
		if (PlayerPrefs.HasKey(keySoundFxOn))
		{
			soundFxOn = (PlayerPrefs.GetInt(keySoundFxOn)==0) ? false : true;
		}
	}
#endregion AUDIO
	
#region SINGLEPLAYER
	public static void SetSPexperience(int experience)
	{
		PlayerPrefs.SetInt(keySPexperience, experience);
	}
	
	/// <summary>
	/// Returns 0 when no value is stored.
	/// </summary>
	public static int GetSPexperience()
	{
		if (PlayerPrefs.HasKey(keySPexperience))
		{
			return PlayerPrefs.GetInt(keySPexperience);
		}
		else
		{
			return 0;
		}
	}
	
	/// <summary>
	/// Stores the tickets as paymentId:base64(verifyUrl), joined by commas. For example, two
	/// tickets give "p1:QUJD,p2:REVG". Base64 text contains neither ':' nor ',', so the URL cannot
	/// break the split in GetUnfinishedSamsungPurchases. An empty list stores an empty string.
	/// </summary>
	public static void SetUnfinishedSamsungPurchases(List<IABSamsungManager.SamsungPurchaseTicket> tickets)
	{
		var builder = new StringBuilder();
		for (int i = 0; i < tickets.Count; i++)
		{
			var ticket = tickets[i];
			builder.Append(ticket.paymentId);
			builder.Append(":");
			builder.Append(Cryptography.EncodeBase64(ticket.verifyUrl));
			if (i < tickets.Count - 1)
				builder.Append(",");
		}
		PlayerPrefs.SetString(keySamsungPurchases, builder.ToString());
	}
	
	public static List<IABSamsungManager.SamsungPurchaseTicket> GetUnfinishedSamsungPurchases()
	{
		var result = new List<IABSamsungManager.SamsungPurchaseTicket>();
		var dataString = PlayerPrefs.GetString(keySamsungPurchases, string.Empty);
		// An empty stored string splits into one empty entry. That entry has one part, not two, so
		// it is skipped and an empty list is returned.
		var tickets = dataString.Split(new []{','});
		for (int i = 0; i < tickets.Length; i++)
		{
			var data = tickets[i].Split(new[]{':'});
			if (data.Length != 2)
				continue;
			var ticket = new IABSamsungManager.SamsungPurchaseTicket{ paymentId = data[0], verifyUrl = Cryptography.DecodeBase64(data[1])};
			result.Add(ticket);
		}
		return result;
	}
	
	/// <summary>
	/// Removes only the experience key.
	/// </summary>
	public static void ClearSinglePlayerSave()
	{
		if (PlayerPrefs.HasKey(keySPexperience))
		{
			PlayerPrefs.DeleteKey(keySPexperience);
		}
	}
#endregion SINGLEPLAYER

#region MULTIPLAYER

#region DECK
	public static void SaveDecks(List<DeckData> decks)
	{
		foreach(DeckData deck in decks)
		{
			SaveDeck(deck);
		}
	}
	
	/// <summary>
	/// Builds the key from DeckSaveSlot, the slot number and the account name, then encrypts it.
	/// For example, slot 3 for account "acc" gives "DeckSaveSlot3acc" before encryption. The old
	/// entry is deleted before the new one is written, and the result is saved.
	/// </summary>
	public static void SaveDeck (DeckData deck)
	{
		string name = GetLastUsedAccount();
		
		// create the deck data string
		string deckString = DeckDataToString(deck);
		
		// encrypt the deck string
		string deckCrypt = EncryptString(deckString);
		
		// some external application might check our deck keys
		// so it's better to have them encrypted too
		string keyName = keyDeckSaveSlot + deck.saveSlot + name;
		string keyCrypt = EncryptString(keyName);
		
		DeleteDeck(deck.saveSlot);
		// save to the device
		PlayerPrefs.SetString(keyCrypt, deckCrypt);
		PlayerPrefs.Save();
	}
	
	public static void DeleteDeck(int saveSlot)
	{
		string name = GetLastUsedAccount();
		// Builds the same key as SaveDeck, so only the current account's deck in this slot is
		// removed.
		string keyName = keyDeckSaveSlot + saveSlot + name;
		string keyCrypt = EncryptString(keyName);
		
		PlayerPrefs.DeleteKey(keyCrypt);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Checks slots 0 to 17. It returns null rather than an empty list when none of them holds a
	/// deck.
	/// </summary>
	public static List<DeckData> LoadAllDecks()
	{
		List<DeckData> decks = null;
		for (int saveSlot = 0; saveSlot < 18; saveSlot ++)
		{
			DeckData deck = LoadDeck(saveSlot);
			if (deck != null)
			{
				if (decks == null)
					decks = new List<DeckData>();
				decks.Add(deck);
			}
		}
		return decks;
	}
	
	// returns null if there is no deck
	public static DeckData LoadDeck (int saveSlot)
	{
		// try to find deck by its save slot in player prefs
		string name = GetLastUsedAccount();
		// The key is built in the same way as in SaveDeck, so a deck is found only if it was saved
		// under the current last-used account.
		string key = EncryptString(keyDeckSaveSlot + saveSlot + name);
		if (!PlayerPrefs.HasKey(key))
			return null;
		
		// read the saved deck string from player prefs
		string deckCrypt = PlayerPrefs.GetString(key);
		
		// decrypt the deck string
		string deckString = DecryptString(deckCrypt);
		
		// parse the deck string into a deck object
		DeckData deck = StringToDeckData(deckString);
		
		// return the created deck objects
		return deck;
	}
#endregion DECK

#region CARDPOOL
	public static void SaveCardPool(List<CardCountData> cardPool)
	{
		string name = GetLastUsedAccount();
		
		// The key is CardPoolCards followed by the account name, encrypted before use, so each
		// account has its own pool.
		string poolKey = keyCardPoolCards + name;
		string poolKeyCrypt = EncryptString(poolKey);
		
		// create the card pool text string
		string poolString = CardListToString(cardPool);
		
		// encrypt the deck string
		string poolCrypt = EncryptString(poolString);
		
		// save to the device
		PlayerPrefs.SetString(poolKeyCrypt, poolCrypt);
		PlayerPrefs.Save();
	}
	
	// returns null if there is no card pool
	public static List<CardCountData> LoadCardPool ()
	{
		string name = GetLastUsedAccount();
		string key = keyCardPoolCards + name;
		// Uses the same key as SaveCardPool.
		string keyCrypt = EncryptString(key);
		
		// try to find card pool by its key in player prefs
		if (!PlayerPrefs.HasKey(keyCrypt))
			return null;
		
		// read the saved deck string from player prefs
		string cardsCrypt = PlayerPrefs.GetString(keyCrypt);
		
		// decrypt the deck string
		string cardString = DecryptString(cardsCrypt);
		
		// parse the deck string into a card list object
		List<CardCountData> cardList = StringToCardList(cardString);
		
		return cardList;
	}
#endregion CARDPOOL

#region HELPERS
	/// <summary>
	/// Changing this value changes which decks and card pool the deck and pool methods see.
	/// </summary>
	public static void SaveLastUsedAccount(string accountName)
	{
		string accountNameCrypted = EncryptString(accountName);
		
		PlayerPrefs.DeleteKey(keyLastUsedAccount); //to make sure that just saved value wont be deleted :S
		PlayerPrefs.SetString(keyLastUsedAccount, accountNameCrypted);
		
		PlayerPrefs.Save();
	}
	
	public static string GetLastUsedAccount()
	{
		// DecryptString returns an empty string for a null or empty input without calling
		// Cryptography. An account that was never saved therefore gives an empty name, and the
		// keys get no suffix.
		string lastAccount = System.Convert.ToString(DecryptString(PlayerPrefs.GetString(keyLastUsedAccount)));
		
		return lastAccount;
	}
	
	/// <summary>
	/// Produces deckId, saveSlot, heroId and lastEdited followed by the card pairs, all separated
	/// by commas. For example, deck 5 in slot 2 with hero 7 and one card (101, 2) gives
	/// "5,2,7,&lt;lastEdited&gt;,101,2". With no cards, a trailing comma remains, and
	/// StringToCardList skips the empty atom it produces.
	/// </summary>
	public static string DeckDataToString(DeckData deck)
	{
		string text = string.Empty;
		text += deck.deckId + ",";
		text += deck.saveSlot + ",";
		text += deck.heroId + ",";
		text += deck.lastEdited + ",";
		
		text += CardListToString(deck.cards);
		
		return text;
	}
	
	public static DeckData StringToDeckData(string text)
	{
		DeckData deck = new DeckData();
		string[] atoms = text.Split(',');
		
		deck.deckId = Convert.ToInt32(atoms[0]);
		deck.saveSlot = Convert.ToInt32(atoms[1]);
		deck.heroId = Convert.ToInt32(atoms[2]);
		// lastEdited is written with the DateTime string form of the current culture and is read
		// back with Convert.ToDateTime.
		deck.lastEdited = Convert.ToDateTime(atoms[3]);
		// The first four atoms are the header fields, so the card pairs start at index 4.
		deck.cards = StringToCardList(atoms, 4);
		
		return deck;
	}
	
	public static string CardListToString(List<CardCountData> cards)
	{
		string text = string.Empty;
		
		foreach(CardCountData card in cards)
		{
			// Each card adds its class and its count. For example, [(101, 2), (205, 1)] gives
			// "101,2,205,1".
			text += card.cardClass + "," + card.count + ","; 
		}
		text = text.TrimEnd(','); // an empty list gives an empty string
			
		return text;
	}
	
	public static List<CardCountData> StringToCardList(string text)
	{
		string[] atoms = text.Split(',');
		
		List<CardCountData> cards = StringToCardList(atoms, 0);
		return cards;
	}
	
	/// <summary>
	/// Reads the atoms alternately as class and count, starting at startIndex, and skips empty
	/// atoms. A card is added only when its count arrives, so a class left over at the end is
	/// dropped.
	/// </summary>
	public static List<CardCountData> StringToCardList(string[] text, int startIndex)
	{
		List<CardCountData> cards = new List<CardCountData>();
		bool writeClass = true;
		
		CardCountData card = null;
		int len = text.Length;
		for (int i = startIndex; i < len; i++)
		{
			if (text[i].Length == 0) continue; // an empty list
			if (writeClass)
			{
				card = new CardCountData();
				card.cardClass = Convert.ToInt32(text[i]);
				writeClass = false;
			}
			else
			{
				card.count = Convert.ToInt32(text[i]);
				cards.Add(card);
				writeClass = true;
			}
		}
		
		return cards;
	}
#endregion HELPERS
	
#endregion MULTIPLAYER

#region CRYPTION
	private static string EncryptString(string text)
	{
		// Returns the text unchanged when useCryption is off.
		string encryptedString = text;
		if (useCryption)
		{
			encryptedString = Cryptography.Encrypt(text);
		}
		return encryptedString;	
	}
	
	private static string DecryptString(string text)
	{
		// A null or empty input gives an empty string without calling Cryptography.
		if( string.IsNullOrEmpty( text ) )
			return string.Empty;
		string decryptedString = text;
		if (useCryption)
		{
			decryptedString = Cryptography.Decrypt(text);
		}
		return decryptedString;	
	}
#endregion CRYPTION

#region RecordMatchAPI

	/// <summary>
	/// Determines if current user conditions match the kind for whom we should
    /// enable EveryPlay-hosted RecordMatch functionality.
	/// </summary>
	public static bool shouldEnableEveryPlay()
	{
		return false;	// enablement is disabled in this release
	}
#endregion // RecordMatchAPI

    // Mail
    public static string LoadLastReadMessages()
    {
        // Returns the stored text without parsing it. If nothing is stored, it returns
        // DateTime.MinValue converted with Convert.ToString.
        return PlayerPrefs.GetString(keyLastReadMessages, Convert.ToString(DateTime.MinValue));
    }

    public static void SaveLastReadMessagesTime(DateTime time)
    {
        PlayerPrefs.SetString(keyLastReadMessages, Convert.ToString(time));
    }

    internal static void SetAskGamesloadCode(bool p)
    {
        PlayerPrefs.SetInt(keyGamesloadAskCode, Convert.ToInt32(p));
    }

    public static bool GetAskGamesloadCode()
    {
        return Convert.ToBoolean(PlayerPrefs.GetInt(keyGamesloadAskCode, 1));
    }

    /// <summary>
    /// The given string is used directly as the PlayerPrefs key. It reads true once SetPPAFired has
    /// written 1.
    /// </summary>
    public static bool IsPPAFired(string ppa)
    {
        return Convert.ToBoolean(PlayerPrefs.GetInt(ppa, 0));
    }
    public static void SetPPAFired(string ppa)
    {
        PlayerPrefs.SetInt(ppa, 1);
    }

    // The tutorials played to their end: bit n is TutorialManager.TutorialProgress n.
    public static int GetTutorialsDone() { return PlayerPrefs.GetInt("TutorialsDone", 0); }
    public static void SetTutorialsDone(int done) { PlayerPrefs.SetInt("TutorialsDone", done); PlayerPrefs.Save(); }
    public static bool GetTutorialSkipped() { return PlayerPrefs.GetInt("TutorialSkipped", 0) == 1; }
    public static void SetTutorialSkipped(bool skipped) { PlayerPrefs.SetInt("TutorialSkipped", skipped ? 1 : 0); PlayerPrefs.Save(); }
}
