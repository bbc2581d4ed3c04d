/*
 * Loads translated strings for one language at a time from XML text assets under
 * Resources/Translations into a static int-keyed table, and serves them by key. ChangeLanguage, or
 * the first GetString call, leads to InitLanguage. InitLanguage clears the table, parses the
 * chosen file through TranslationsXmlParser with AddString as the callback, saves the language
 * through SaveManager and raises LanguageChangedEvent. Enum keys are cast to int, so each enum
 * member's numeric value must match a key in the XML files. FindKeyFor works the other way,
 * scanning the English file for a text and returning its key.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public static class Translations
{
    public delegate void LanguageChangedDelegate();
	/// <summary>
	/// Raised at the end of each InitLanguage call, after the table and CurrentLanguage hold the
	/// new language, so handlers can fetch strings again at once.
	/// </summary>
	public static event LanguageChangedDelegate LanguageChangedEvent;

    // holds the current language
    static private Languages currentLanguage;

    //Are the translations initialized?
    static private bool initialized = false;

    // holds the key/value pair 
    static private Dictionary<int, string> texts = new Dictionary<int, string>();

    public static Languages CurrentLanguage
    {
        get { return currentLanguage; }
    }
    public static bool Initialized
    {
        get { return initialized; }
    }

    public static void ChangeLanguage(SystemLanguage language)
    {
        Debug.Log("Trying to change language to " + language.ToString());
        InitLanguage(SystemToTranslationLanguage(language));
    }
    public static void ChangeLanguage(string language)
    {
        Debug.Log("Trying to change language to " + language);
        // Enum.Parse needs an exact member name such as "de_DE"; any other string throws before
        // InitLanguage runs, and the exception is not caught here.
        InitLanguage((Languages)Enum.Parse(typeof(Languages), language));
    }

    public static Languages SystemToTranslationLanguage(SystemLanguage language)
    {
        // Maps the nine listed system languages to their files; anything else, including English,
        // falls back to en_US.
        switch (language)
        {
            case SystemLanguage.Danish:
                return Languages.da_DK;
            case SystemLanguage.German:
                return Languages.de_DE;
            case SystemLanguage.Spanish:
                return Languages.es_ES;
            case SystemLanguage.Finnish:
                return Languages.fi_FI;
            case SystemLanguage.French:
                return Languages.fr_FR;
            case SystemLanguage.Italian:
                return Languages.it_IT;
            case SystemLanguage.Russian:
                return Languages.ru_RU;
            case SystemLanguage.Swedish:
                return Languages.sv_SE;
            case SystemLanguage.Chinese:
                return Languages.zh_CN;
        }

        return Languages.en_US;
    }
    /// <summary>
    /// Returns each language's display name, and "Unknown" for a value outside the switch.
    /// </summary>
    public static string EnumToLanguage(Languages language)
    {
        switch (language)
        {
            case Languages.da_DK:
                return "Dansk";
            case Languages.de_DE:
                return "Deutsch";
            case Languages.en_US:
                return "English";
            case Languages.es_ES:
                return "Español";
            case Languages.fi_FI:
                return "Suomi";
            case Languages.fr_FR:
                return "Français";
            case Languages.it_IT:
                return "Italiano";
            case Languages.ru_RU:
                return "Pусский";
            case Languages.sv_SE:
                return "Svensk";
            case Languages.zh_CN:
                return "Chinese";
        }

        return "Unknown";
    }
    /// <summary>
    /// Covers all ten languages; InitLanguage uses it so the saved setting is stored as a
    /// SystemLanguage.
    /// </summary>
    public static SystemLanguage EnumToSystemLanguage(Languages language)
    {
        switch (language)
        {
            case Languages.da_DK:
                return SystemLanguage.Danish;
            case Languages.de_DE:
                return SystemLanguage.German;
            case Languages.en_US:
                return SystemLanguage.English;
            case Languages.es_ES:
                return SystemLanguage.Spanish;
            case Languages.fi_FI:
                return SystemLanguage.Finnish;
            case Languages.fr_FR:
                return SystemLanguage.French;
            case Languages.it_IT:
                return SystemLanguage.Italian;
            case Languages.ru_RU:
                return SystemLanguage.Russian;
            case Languages.sv_SE:
                return SystemLanguage.Swedish;
            case Languages.zh_CN:
                return SystemLanguage.Chinese;
        }

        return SystemLanguage.Unknown;
    }

    public static void InitLanguage(Languages language)
    {
        // Cleared first because AddString uses Dictionary.Add, which throws on a key that is
        // already present; clearing also drops the previous language's strings.
        texts.Clear();

        // Attempt to load translation resource
        TextAsset resourceText = Resources.Load("Translations/" + language.ToString()) as TextAsset;
        // The resource name is the enum member's name, so de_DE loads "Translations/de_DE"; if
        // that asset is missing, English is loaded and recorded instead.
        if (resourceText == null)
        {
            Debug.Log("Couldn't change to " + language.ToString() + ", changing language to English");
            resourceText = Resources.Load("Translations/en_US") as TextAsset;
            language = Languages.en_US;
        }

        {
            // Set language and load the strings
            // Parse the XML file
            TranslationsXmlParser parser;
            string translationsAsXml = resourceText.text;
            try
            {
                parser = new TranslationsXmlParser(translationsAsXml, AddString);
                // Each entry the parser reads is passed to AddString; if parsing throws, the
                // exception is logged and whatever strings were added before it stay in the table.
                parser.Parse();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }

            // These steps run even after a parse exception, so Initialized reports that a load
            // ran, not that every key is present.
            currentLanguage = language;
            initialized = true;
            SaveManager.SetLanguage(EnumToSystemLanguage(language));
            if (LanguageChangedEvent != null)
            {
                LanguageChangedEvent();
            }
        }
    }

    /// <summary>
    /// Reparses the English file on every call and compares each entry with englishText, ignoring
    /// case. If several entries match, the last one parsed wins. Returns -1 when nothing matches,
    /// or when loading or parsing throws, which is logged.
    /// </summary>
    public static int FindKeyFor(string englishText)
    {
        int foundKey = -1;
        try
        {
            TextAsset resourceText = Resources.Load("Translations/en_US") as TextAsset;
            TranslationsXmlParser parser;
            AddStringDelegate addString = delegate(int key, string text)
            {
                if (text.Equals(englishText, StringComparison.InvariantCultureIgnoreCase))
                {
                    foundKey = key;
                }
            };

            parser = new TranslationsXmlParser(resourceText.text, addString);
            parser.Parse();
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }

        if (foundKey < 0)
        {
            Debug.LogWarning("Could not find translation key for: \n" + englishText);
        }
        return foundKey;
    }

    /// <summary>
    /// Callback handed to the parser; Dictionary.Add throws if the key is already in the table, for
    /// example when a key appears twice in one file.
    /// </summary>
    public static void AddString(int key, string text)
    {
        // Add the new string
        texts.Add(key, text);
    }

    public static void RemoveString(int key)
    {
        // Remove the old string
        texts.Remove(key);
    }

    /// <summary>
    /// On first use it loads the language kept by SaveManager, so callers need not initialize
    /// first. A missing key is logged and yields null rather than an exception.
    /// </summary>
    public static string GetString(int key)
    {
        string value = null;

        if (!initialized)
        {
            Translations.ChangeLanguage(SaveManager.GetLanguage());
        }

        if(!texts.TryGetValue(key, out value))
        {
            Debug.LogError("Translations - Translation not found, " + currentLanguage.ToString() + " key: " + key);
        }
        
        return value;
    }

    /// <summary>
    /// Formats the looked-up text with string.Format: a text "{0} of {1}" with parameters 3 and 5
    /// gives "3 of 5". A missing key returns null without formatting.
    /// </summary>
    public static string GetString(int key, params object[] parameters)
    {
        string text = GetString(key);
        if (text != null)
        {
            text = string.Format(text, parameters);
        }
        return text;
    }

    /// <summary>
    /// Resolves a member name such as "YES" to 2001 with Enum.TryParse, which matches
    /// case-sensitively; a name that isn't a member logs an error and returns null.
    /// </summary>
    public static string GetString(string key)
    {
        TranslationKey namedKey;
        if (Enum.TryParse(key, out namedKey))
        {
            return GetString((int)namedKey);
        }
        Debug.LogError("Translations - no key named " + key);
        return null;
    }

    public static string GetString(FLOW_TXT key)
    {
        return GetString((int)key);
    }

    public static string GetString(TranslationKey key)
    {
        return GetString((int)key);
    }

    public static string GetString(TranslationKey key, params object[] parameters)
    {
        return GetString((int)key, parameters);
    }

    // Keys named in the code; their values are the keys of the translation files.
    public enum TranslationKey
    {
        /// <summary>
        /// Values count up from 2000 in declaration order, so YES is 2001, AI_NAME0 is 2034 and
        /// WRONG_PASSWORD is 2036. Inserting or reordering members shifts every later value and
        /// points it at a different entry in the files.
        /// </summary>
        OK = 2000, YES, NO, WARNING, ERROR_STRING, PROCESSING_INFO, UNKNOWN_ERROR_NOTIFICATION,
        ALERT_INFLUENCE_NOT_ENOUGH_QUESTION, GAMESLOAD_REDEEM_MESSAGE, LEVEL_UP_ALREADY_ACCEPTED_REWARDS_ERROR,
        LEVEL_UP_SCREEN_ACCEPT_QUESTION, LEVEL_UP_SCREEN_STATUS_LOCKED, LEVEL_UP_SCREEN_STATUS_UNLOCKED,
        LEVEL_UP_SCREEN_STATUS_UNLOCKED_AT_LEVEL, LEVEL_UP_SCREEN_SUBTITLE, LEVEL_UP_SCREEN_TITLE, LEVEL_UP_SCREEN_TRY_AGAIN,
        MODE_SELECT_SCREEN_CHOOSE_HEADER, OVERWORLD_NETWORKING_UNABLE_TO_CONNECT_SERVER, REWARD_APPROVE, REWARD_RETURN,
        SET_REFERRER_TITLE, SAME_REF_AND_REFERRER, INVALID_REFERRER_CODE, SET_REFERRER_SUCCESS, VOUCHER_REWARD_QUEUE,
        CODE_FIELD_EMPTY, UI_CANCELLING_MATCH, UI_CONNECTING_GAME_CODE, UI_ERROR_CONNECT_SERVER, UI_FINDING_GAME,
        UI_INVALID_GAME_CODE, UI_MATCH_IN_PROGRESS, UI_WAIT_FOR_GAME_CODE, AI_NAME0, QUIT_QUESTION, WRONG_PASSWORD
    }

    /// <summary>
    /// Shorthands that let callers write Translations.OK instead of Translations.TranslationKey.OK;
    /// they resolve to the same int keys.
    /// </summary>
    public const TranslationKey OK = TranslationKey.OK, WARNING = TranslationKey.WARNING,
        ERROR_STRING = TranslationKey.ERROR_STRING, PROCESSING_INFO = TranslationKey.PROCESSING_INFO,
        SET_REFERRER_TITLE = TranslationKey.SET_REFERRER_TITLE, SAME_REF_AND_REFERRER = TranslationKey.SAME_REF_AND_REFERRER,
        INVALID_REFERRER_CODE = TranslationKey.INVALID_REFERRER_CODE, SET_REFERRER_SUCCESS = TranslationKey.SET_REFERRER_SUCCESS,
        VOUCHER_REWARD_QUEUE = TranslationKey.VOUCHER_REWARD_QUEUE;
    public const int LEVEL_TEXT = 1381; // "LEVEL {0}"

    /// <summary>
    /// Signature of the per-entry callback the parser invokes; AddString and FindKeyFor's matcher
    /// both fit it.
    /// </summary>
    public delegate void AddStringDelegate(int key, string text);
}

// The account menu's keys.
public enum FLOW_TXT
{
    /// <summary>
    /// Numbered from 2100, so FAILURE is 2100 and SOUND is 2117, above TranslationKey's 2000–2036
    /// range; GetString casts both into the same table.
    /// </summary>
    FAILURE = 2100, MPStatus_Connecting, AccountMenu_UsernameOffline, AccountMenu_ErrorInvalidEmail, AccountMenu_ErrorEmailInUse,
    UBER_ERROR_4, DECK_NAME_SHORT, ErrorReason_16, ErrorReason_26, Facebook_LoggingIn, Facebook_LoginSuccess,
    Facebook_NameChange, Facebook_NameChangeActionOptions, ZOOM, TIPS, USE_ONLINE_AI, MUSIC, SOUND
}

public static class TranslationID
{
    /// <summary>
    /// Exposes AI_NAME0's key, 2034, as a plain int constant.
    /// </summary>
    public const int AI_NAME0 = (int)Translations.TranslationKey.AI_NAME0;
}
