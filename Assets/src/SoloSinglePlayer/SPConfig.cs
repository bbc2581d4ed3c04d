/*
 * Holds single-player limits and XP arithmetic. Each level's cumulative XP threshold is (level +
 * 1) * 500 * level, which gives 1000 for level 1 and 3000 for level 2.
 */
using UnityEngine;

public static class SPConfig
{
	public const int SP_MAX_LEVEL = 150;

    public const int SP_MAX_SELECTABLE_ENEMIES = 4;

    public const int SP_SCENARIO_BONUS_EXPERIENCE_GAIN_MULTIPLIER = 15;

    public const int SP_XP_POINTS_FOR_DEFEAT = 50;
    public const int SP_XP_POINTS_FOR_FORFEIT = 0;

    public static int XPRequirement(int level)
    {
        return (level + 1) * 500 * level;
    }

    public static int GetLevelWithXP(int xp)
    {
        // Returns the first level whose threshold is still above the XP. 0 XP gives 1 and 1500 XP
        // gives 2, and reaching level 150's threshold returns 150.
        int realLevel = SP_MAX_LEVEL;
        for (int index = 1; index <= SP_MAX_LEVEL; index++)
        {
            if (xp < XPRequirement(index))
            {
                realLevel = index;
                break;
            }
        }
        return realLevel;
    }

    public static bool GotLevelUp(int oldXP, int newXP, int level)
    {
        return newXP >= XPRequirement(level);
    }

    public static bool GotLevelUp(int oldXP, int newXP, ref int level)
    {
        // Finds the level from oldXP and tests newXP against that level's threshold. Old XP 1500
        // gives level 2, so new XP 3200 returns true.
        level = GetLevelWithXP(oldXP);
        return GotLevelUp(oldXP, newXP, level);
    }

    public static int XpFromWinning(int enemyLevel)
    {
        bool advancedAI = enemyLevel >= 10 && SaveManager.GetUseAdvancedAI();
		
		// Level 1 gives 700. Level 10 gives 952, or 1190 with advanced AI, which counts only from
		// level 10.
		int baseValue = (int)(((enemyLevel-1) * 4 + 100) * 7 * (advancedAI ? 1.25f : 1));

        return baseValue;
    }

}
