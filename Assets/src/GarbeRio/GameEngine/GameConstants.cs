/*
 * Holds game-wide values: shop addresses, the client version and its compatibility check, faction
 * ids with their display names, deck, hand, victory and turn limits, trigger ids, and UI timing,
 * layout and color values. Most members are constants, but the two version strings are mutable
 * static fields. GetNameForFaction maps each Faction member to one of two name sets. IsVersionOK
 * compares a dotted version string against VERSION_NUMBER.
 */
using System;

namespace GarbeRio.GameEngine
{

public class GameConstants
{

	public const string WEB_SHOP_URL = "https://shop.example/SRPoints/buypoints.php";
	public const string IAH_SHOP_URL = "https://shop.example/SRPoints/iah/iah.php";
	public const string LEVELUP_SHOP_URL = "https://shop.example/SRPoints/levelup/levelup.php";

	/// <summary>
	/// This is static rather than const, so it can be reassigned at runtime, and IsVersionOK reads
	/// whatever value it holds when called.
	/// </summary>
	public static string VERSION_NUMBER = "3.0.0";

	public static string VISIBLE_VERSION_NUMBER = "1.0.3";

	/// <summary>
	/// Accepts a version equal to or newer than VERSION_NUMBER, comparing parts from the left; the
	/// first part that differs decides. With VERSION_NUMBER "3.0.0", "3.1.0" gives true at the
	/// second part (1 &gt; 0), "2.9.9" gives false at the first (2 &lt; 3), "3.0.0" runs through
	/// every part and gives true, and "3.0" gives false because the part counts differ. A part that
	/// is not an integer makes int.Parse throw a FormatException instead of returning false.
	/// </summary>
	public static bool IsVersionOK(string version)
	{
		if (version == null)
		{
			return false;
		}
		string[] array = GameConstants.VERSION_NUMBER.Split(new string[] { "." }, StringSplitOptions.None);
		string[] array2 = version.Split(new string[] { "." }, StringSplitOptions.None);
		if (array.Length != array2.Length)
		{
			return false;
		}
		for (int i = 0; i < array.Length; i++)
		{
			int num = int.Parse(array2[i]);
			int num2 = int.Parse(array[i]);
			if (num < num2)
			{
				return false;
			}
			if (num != num2)
			{
				return true;
			}
		}
		return true;
	}

    /// <summary>
    /// Values start at 1, so default(Faction), which is 0, names no faction and GetNameForFaction
    /// throws for it. Each member has a full and a short name constant below.
    /// </summary>
    public enum Faction
    {
        ALCHEMISTS = 1,
        MYSTICS = 2,
        COVENANT = 3,
        UBERMEN = 4,
        DOMINION = 5,
        PRIMAL = 6, 
        OSIRIS = 7,
        DRAGON = 8,
        NETHER = 9
    }

    /// <summary>
    /// Members take the implicit values 0 to 9, so NAME_COUNT, being last, equals the number of
    /// names before it (10). New names must go before it to keep that true.
    /// </summary>
    public enum AI_NAMES
    {
        Player25486847,
        Player48876321,
        Player48762211,
        Player92487562,
        Player82254755,
        Player33211548,
        Player10048652,
        Player02154788,
        Player30004477,
        Player73194851,
        NAME_COUNT
    }

    public const string NameAlchemists = "Order of Zahir";
    public const string NameCovenant = "Danann Covenant";
    public const string NameMystics = "Bearclaw Brotherhood";
    public const string NameUbermen = "The Vril Society";
    public const string NamePrimal = "Primal";
    public const string NameDominion = "Dominion";
    public const string NameOsiris = "Sons of Osiris";
    public const string NameDragon = "Dragon Enclave";
    public const string NameNether = "Nether";

    public const string NameAlchemistsShort = "Zahir";
    public const string NameCovenantShort = "Danann";
    public const string NameMysticsShort = "Bearclaw";
    public const string NameUbermenShort = "Vril";
    public const string NamePrimalShort = "Primal";
    public const string NameDominionShort = "Dominion";
    public const string NameOsirisShort = "Osiris";
    public const string NameDragonShort = "Dragon";
    public const string NameNetherShort = "Nether";

    /// <summary>
    /// Picks the short or full name set, then switches on the faction. Any value outside the nine
    /// named members, including 0 or a cast integer, falls out of both switches and reaches the
    /// throw.
    /// </summary>
    public static string GetNameForFaction(Faction faction, bool shortName)
    {
        if (shortName)
        {
            switch (faction)
            {
                case Faction.ALCHEMISTS: return NameAlchemistsShort;
                case Faction.COVENANT: return NameCovenantShort;
                case Faction.MYSTICS: return NameMysticsShort;
                case Faction.UBERMEN: return NameUbermenShort;
                case Faction.PRIMAL: return NamePrimalShort;
                case Faction.DOMINION: return NameDominionShort;
                case Faction.OSIRIS: return NameOsirisShort;
                case Faction.DRAGON: return NameDragonShort;
                case Faction.NETHER: return NameNetherShort;
            }
        }
        else
        {
            switch (faction)
            {
                case Faction.ALCHEMISTS: return NameAlchemists;
                case Faction.COVENANT: return NameCovenant;
                case Faction.MYSTICS: return NameMystics;
                case Faction.UBERMEN: return NameUbermen;
                case Faction.PRIMAL: return NamePrimal;
                case Faction.DOMINION: return NameDominion;
                case Faction.OSIRIS: return NameOsiris;
                case Faction.DRAGON: return NameDragon;
                case Faction.NETHER: return NameNether;
            }
        }

        throw new NotSupportedException("Unknown faction");
    }

    // Card classes that the UI treats apart (the names are the UI's)
    public static class CARD_CLASS
    {
        public const int HERO = 4;              // bogs adjacent enemies
        public const int FIREBALL = 91;         // clones a creature
        public const int ROCK_OGRE = 24;        // mimics a creature
        public const int WIND_SPIRIT = 138;     // Rakshasa illusionist
        public const int DEMON_HUNTER = 41;     // cannot conquer, +2 strength of its own
        public const int ASSASSIN_BUG = 44;     // cannot conquer, +2 strength of its own
    }

    #region Game Constants

    public const int MIN_NUMBER_OF_CARDS_IN_DECK = 30;

	public const int MAX_NUMBER_OF_CARDS_IN_DECK = int.MaxValue;

    public const int MAX_NUMBER_OF_SAME_CARD_IN_DECK = 3;
    
    public const int MAX_NUMBER_OF_SAME_CARD_IN_DECK_FACTIONHERO = 2;

    public const int CARDS_FOR_ELITE = 10;

    public const int DOMINATION_POINTS_TO_WIN = 60;

    public const int MAX_HAND_SIZE = 8;
    #endregion

    #region Turn Constants

    /// <summary>
    /// Written as minutes times 60, so this evaluates to 180; IDLE_TIME_LIMIT below evaluates to 90
    /// the same way.
    /// </summary>
    public const float TURN_TIME_LIMIT = 3.0f * 60;

    public const float TURN_TIME_LIMIT_WARNING_START = 15;

    public const float IDLE_TIME_LIMIT = 1.5f * 60;

    public const float IDLE_TIME_LIMIT_WARNING_START = 11;

    /// <summary>
    /// Values are explicit and do not follow turn order: BEFORE_PRIMARY_ABILITY_USED is 21 while
    /// PRIMARY_ABILITY_USED is 16. A new trigger needs a number no other member uses. The P1/P2
    /// pairs let callers pick the trigger by player.
    /// </summary>
    public enum Trigger
    {
        DEPLOYED = 1,
        DESTROYED = 2,
        ATTACKED = 3,
        ATTACKS = 4,
        MOVED = 5,
        START_OF_TURN_P1_EARLY = 6,
        START_OF_TURN_P2_EARLY = 7,
        START_OF_TURN_P1_LATE = 8,
        START_OF_TURN_P2_LATE = 9,
        FIGHT_OVER = 10,
        P1_DEPLOYED_UNIT = 11,
        P2_DEPLOYED_UNIT = 12,
        P1_LOST_UNIT = 13,
        P2_LOST_UNIT = 14,
        CONQUERED = 15,
        PRIMARY_ABILITY_USED = 16,
        TOOK_1PT_OF_DAMAGE = 17,
        KILLED_ENEMY = 18,
        REMOVED = 19,
        END_TURN = 20,
        BEFORE_PRIMARY_ABILITY_USED = 21,
    }
    #endregion

    #region Opponent Constants

    public const int AI_MATCH_WAIT_TIME = 10;

	/// <summary>
	/// As a const bool, any branch on it is fixed at compile time, so changing it means rebuilding.
	/// </summary>
	public const bool USE_AI_IN_MULTIPLAYER = true;
    #endregion

    #region UI Constants
    public const float DOUBLE_CLICK_TIME = 0.3f;

    public const float MINI_CARD_SIDE_LENGTH = 3.5f;

    public const float TABLE_CARD_DRAG_LIMIT_TOP = 15.25f;

    public const float TABLE_CARD_DRAG_LIMIT_BOTTOM = -7.25f;

    /// <summary>
    /// Both UI color values are bracketed hex color codes kept as strings for embedding in UI text.
    /// </summary>
    public const string SHOP_CANT_AFFORD_COLOR = "[#dc3a29]";

    public const string DECK_EDITOR_CARD_COUNT_COLOR = "[#ffe9bb]";
    #endregion

}

}
