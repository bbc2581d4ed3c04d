/*
 * Maps a faction to its localized display name through fixed translation keys, with separate keys
 * for the long and short forms.
 */
using UnityEngine;
using static GarbeRio.GameEngine.GameConstants;


public static class TranslationHelper
{
    public static string GetNameForFaction(Faction faction, bool shortName)
    {
        // Long names. PRIMAL, DOMINION and NETHER use the same keys in both branches, so their
        // long and short names are identical.
        if(!shortName)
        {
            switch (faction)
            {
                case Faction.ALCHEMISTS:
                    return Translations.GetString(1225);
                case Faction.COVENANT:
                    return Translations.GetString(1224);
                case Faction.MYSTICS:
                    return Translations.GetString(1223);
                case Faction.UBERMEN:
                    return Translations.GetString(1226);
                case Faction.PRIMAL:
                    return Translations.GetString(914);
                case Faction.DOMINION:
                    return Translations.GetString(915);
                case Faction.OSIRIS:
                    return Translations.GetString(1227);
                case Faction.DRAGON:
                    return Translations.GetString(1228);
                case Faction.NETHER:
                    return Translations.GetString(918);
            }
        }
        else
        {
            switch (faction)
            {
                case Faction.ALCHEMISTS:
                    return Translations.GetString(910);
                case Faction.COVENANT:
                    return Translations.GetString(912);
                case Faction.MYSTICS:
                    return Translations.GetString(911);
                case Faction.UBERMEN:
                    return Translations.GetString(913);
                case Faction.PRIMAL:
                    return Translations.GetString(914);
                case Faction.DOMINION:
                    return Translations.GetString(915);
                case Faction.OSIRIS:
                    return Translations.GetString(1262);
                case Faction.DRAGON:
                    return Translations.GetString(1263);
                case Faction.NETHER:
                    return Translations.GetString(918);
            }
        }

        // Any value outside the nine listed factions ends up here in either branch, for example an
        // integer cast to Faction.
        throw new System.NotSupportedException("Unknown faction");
    }
}
