/*
 * Describes one single-player enemy: its scenario kind, hero, level, star rating and hero index.
 * Static helpers map a scenario kind to its translated name and a fixed layout string.
 * GetRandomScenario picks a kind for a player level using scenarioXPBonuses as level thresholds,
 * and GetScenarioBonus reads the same table by index, so the table and the enum values must stay
 * in step.
 */
using System;

public class EnemyScenario
{
    #region Types
    /// <summary>
    /// GetRandomScenario casts an int to this type, and its values 0 to 16 also index
    /// scenarioXPBonuses, so their numbering and order matter.
    /// </summary>
    public enum ScenarioType
    {
		Bridge = 0,
		Hill = 1,
		Forest = 2,
		Plantation = 3,
		Territory = 4,
		Treasure_Hunt = 5,
		Crossroads = 6,
		Caverns = 7,
		Scarce_Land = 8,
		Two_Paths = 9,
		Mountain_Pass = 10,
		Advantageous = 11,
		Crater = 12,
		Suicide_Mission = 13,
		A_Long_Route = 14,
		Enemy_Camp = 15,
		Overkill = 16,
    }
    #endregion

    #region Constructors
    public EnemyScenario(ScenarioType scenarioType, 
		GarbeRio.GameEngine.Hero hero, 
		int level, 
		int starRating, 
		int heroIndex)
    {
        this.scenarioType = scenarioType;
        this.hero = hero;
        this.level = level;
        this.starRating = starRating;
        this.heroIndex = heroIndex;
    }
    #endregion

    /// <summary>
    /// Holds 17 entries, one per ScenarioType value. GetScenarioBonus returns an entry as is, and
    /// GetRandomScenario compares levels against entries 7 to 16.
    /// </summary>
    private static int[] scenarioXPBonuses = new int[] { 0, 0, 0, 4, 5, 6, 7, 8, 11, 12, 13, 16, 19, 22, 23, 26, 35 };

    #region Public Methods
	
    public string GetScenarioName()
    {
		return _GetScenarioName(scenarioType);
    }
	
	// Static method, for translations
	public static string _GetScenarioName(ScenarioType type)
	{
        // Every enum value has a case, so the error string is returned only for an int cast
        // outside 0 to 16.
        switch (type)
        {
            case ScenarioType.Bridge:
                return Translations.GetString(1691);
            case ScenarioType.Hill:
                return Translations.GetString(1692);
            case ScenarioType.Forest:
                return Translations.GetString(1693);
            case ScenarioType.Mountain_Pass:
                return Translations.GetString(1234);
            case ScenarioType.Plantation:
                return Translations.GetString(1235);
            case ScenarioType.Treasure_Hunt:
                return Translations.GetString(1236);
            case ScenarioType.A_Long_Route:
                return Translations.GetString(1237);
            case ScenarioType.Crossroads:
                return Translations.GetString(1238);
            case ScenarioType.Territory:
                return Translations.GetString(1239);
            case ScenarioType.Scarce_Land:
                return Translations.GetString(1240);
            case ScenarioType.Caverns:
                return Translations.GetString(1241);
            case ScenarioType.Advantageous:
                return Translations.GetString(1242);
            case ScenarioType.Crater:
                return Translations.GetString(1243);
            case ScenarioType.Two_Paths:
                return Translations.GetString(1244);
            case ScenarioType.Enemy_Camp:
                return Translations.GetString(1245);
            case ScenarioType.Suicide_Mission:
                return Translations.GetString(1246);
            case ScenarioType.Overkill:
                return Translations.GetString(1247);
            default: return Translations.GetString(Translations.ERROR_STRING);
        }
	}

    public static ScenarioType GetRandomScenario(int level)
    {
        // Levels below 5 cap the pick at 2. From level 5 the cap starts at 7 and rises one step
        // for each further table entry the level reaches.
        int maxDifficulty = 7;
        if (level < 5)
            maxDifficulty = 2;
		
        // Level 12 traced: entries 7, 8 and 9 hold 8, 11 and 12, all reached, and entry 10 holds
        // 13, which stops the loop, so the cap is 9.
        for (int i = 7; i < scenarioXPBonuses.Length; i++)
        {
            if (level >= scenarioXPBonuses[i])
                maxDifficulty = i;
            else
                break;
        }

        int minDifficulty = 4;
        // Levels up to 7 may draw from index 0; higher levels start at 4. Level 12 therefore calls
        // Range(4, 10).
        if (level <= 7)
            minDifficulty = 0;

        int randomIndex = JalririaRandom.Range(minDifficulty, maxDifficulty + 1);
        return (ScenarioType)randomIndex;
    }
    public static int GetScenarioBonus(int scenarioIndex)
    {
        // The index is not checked, so a value outside 0 to 16 throws IndexOutOfRangeException.
        return scenarioXPBonuses[scenarioIndex];
    }

    private static bool isDoneScenario(int index)
    {
        return true;
    }
	
    public static string GetLayout(ScenarioType scenario)
    {
        // Returns a fixed string for each scenario kind; only an int cast outside the enum reaches
        // the throw.
        switch (scenario)
        {
			case ScenarioType.Bridge:
				return "E0N0S2N0E0E0R1N0R1E0E0D0R1D0E0E0N0N0N0E0E0R1S1R1E0";
			case ScenarioType.Hill:
				return "E0N0S2N0E0N0R1N0R1N0N0N0D0N0N0N0R2N0R2N0E0N0S1N0E0";
			case ScenarioType.Forest:
				return "E0R1S2N0E0R1N0N0D0E0N0N0R1N0N0E0D0N0N0R1E0N0S1R2E0";
			case ScenarioType.Mountain_Pass:
				return "E0R2S2R2E0E0R1N0R1E0E0D0N0D0E0E0N0R1N0E0R1R1S1R1R1";
			case ScenarioType.Plantation:
				return "N0N0S2N0N0N0R1R1R1N0N0R1R1R1N0N0R1R1R1N0N0N0S1N0N0";
			case ScenarioType.Treasure_Hunt:
				return "S2N0D0N0E0N0R1N0N0N0N0N0N0N0R2N0R1N0N0N0S1N0D0N0E0";
			case ScenarioType.Advantageous:
				return "E0N0S2N0E0E0R2N0R2E0R1N0N0N0R1E0R1N0R1E0E0N0S1N0E0";
			case ScenarioType.Scarce_Land:
				return "E0R1S2R1E0N0N0N0N0N0N0N0N0N0N0N0N0N0N0N0R1N0S1N0R1";
			case ScenarioType.Enemy_Camp:
				return "E0R2S2R2E0N0D0D0D0N0N0N0N0N0N0N0R1N0R1N0E0N0S1N0E0";
			case ScenarioType.Crater:
				return "E0N0R2E0E0E0S2D0N0E0R2N0R1N0R1E0D0N0S1E0E0E0R1N0E0";
			case ScenarioType.A_Long_Route:
				return "E0E0S2R2N0E0R2N0R2N0R1D0R1D0R1N0R1N0R1E0N0R1S1E0E0";
			case ScenarioType.Two_Paths:
				return "E0N0S2R2E0N0R1N0N0N0D0N0N0N0D0N0N0N0R2N0E0R1S1N0E0";
			case ScenarioType.Crossroads:
				return "E0N0S2N0E0N0N0R1N0N0R1R1D0R1R1N0N0R1N0N0E0N0S1N0E0";
			case ScenarioType.Territory:
				return "E0N0N0S2E0R1D0N0N0R1R1N0N0N0R1R1N0N0D0R1E0S1N0N0E0";
			case ScenarioType.Suicide_Mission:
				return "E0N0S2N0E0R2R1R1R1R2D0N0N0N0D0R1N0N0N0R1E0R1S1R1E0";
			case ScenarioType.Overkill:
				return "E0R2S2R2E0R1D0N0D0R1N0N0N0N0N0N0N0N0N0N0E0N0S1N0E0";
			case ScenarioType.Caverns:
				return "E0N0S2R2E0R1N0N0N0R1E0N0N0N0E0R1N0N0N0R1E0R1S1N0E0";
			default: throw new Exception("Invalid level layout requested!");
        }
    }

    #endregion

    #region Public Properties
    /// <summary>
    /// The constructor sets these fields, and EnemyTab reads scenario.hero, level and the scenario
    /// name from them.
    /// </summary>
    public ScenarioType scenarioType;
    public GarbeRio.GameEngine.Hero hero;
    public int level;
    public int starRating;
    public int heroIndex;
    #endregion
}
