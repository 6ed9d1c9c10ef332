/*
 * Describes one power-up: its type, its current upgrade level and per-level tables for chain
 * ranges, upgrade costs and durations. The level-indexed properties read each table at level, so
 * level must stay below the table's length. With the sizes Validate checks, that allows levels 0–5
 * for ranges and durations but only 0–4 for upgradeCost. Title and description come from
 * localization keys.
 */
using System;
using UnityEngine;

[System.Serializable]
public class InventoryItem
{
    public enum Type
    {
        UNDEFINED = 0,
        SPEED,
        SHIELD,
        MAGNET,
        MULTI_SCORE,
        SLOWMO
    }

    /// <summary>
    /// Every type except UNDEFINED, in declaration order.
    /// </summary>
    public static readonly InventoryItem.Type[] inventoryItemTypes = { Type.SPEED, Type.SHIELD, Type.MAGNET, Type.MULTI_SCORE, Type.SLOWMO };

    public Type itmType = Type.UNDEFINED;
    public int level = 0;

    public int[] chainRangeMaxes = new int[0];
    public int[] chainRangeMins = new int[0];
    public int[] upgradeCosts = new int[0];
    public float[] durations = new float[0];

    public int cost = 2500;

    public float spawnChance = 0.0f;

    public User.Item backendId = default(User.Item);
    public Action<InventoryItem, PowerupHandler> OnBegin;
    public Action<InventoryItem, PowerupHandler> OnComplete;

    public string localeDescriptionKey;
    public string localeTitleKey;

    /// <summary>
    /// UNDEFINED maps to the recolor sprite; null is returned only for values outside the enum,
    /// such as a cast integer.
    /// </summary>
    public string GetSpriteName()
    {
        switch (itmType)
        {
            case Type.SHIELD:
                return "HUD-Equipment-Symbol-Shield";

            case Type.MAGNET:
                return "HUD-Equipment-Symbol-Magnet";

            case Type.SLOWMO:
                return "HUD-Equipment-Symbol-Slowdown";

            case Type.MULTI_SCORE:
                return "HUD-Equipment-Symbol-Multiplier";

            case Type.UNDEFINED:
                return "HUD-Equipment-Symbol-Recolor";

            case Type.SPEED:
                return "HUD-Equipment-Symbol-Boost";
        }

        return null;
    }

    public int chainRangeMax
    {
        // Indexes directly by level; a level at or beyond the array length throws
        // IndexOutOfRangeException.
        get { return chainRangeMaxes[this.level]; }
    }

    public int chainRangeMin
    {
        get { return chainRangeMins[this.level]; }
    }

    public int upgradeCost
    {
        get { return upgradeCosts[this.level]; }
    }

    public float duration
    {
        get { return durations[this.level]; }
    }

    public string description
    {
        get { return Globalizer.GetLocalizedPhrase(localeDescriptionKey); }
    }

    public string title
    {
        get { return Globalizer.GetLocalizedPhrase(localeTitleKey); }
    }

    /// <summary>
    /// Checks a defined type, six-entry range and duration tables, five upgrade costs, level 0 and
    /// existing localization keys.
    /// </summary>
    public void Validate()
    {
        D.Assert(itmType != Type.UNDEFINED);
        D.Assert(chainRangeMaxes.Length == 6);
        D.Assert(chainRangeMins.Length == 6);
        D.Assert(upgradeCosts.Length == 5);
        D.Assert(durations.Length == 6);
        D.Assert(level == 0);
        D.Assert(Globalizer.HasLocalizedPhrase(localeDescriptionKey), "error in en.tx for key " + localeDescriptionKey);
        D.Assert(Globalizer.HasLocalizedPhrase(localeTitleKey), "error in en.tx for key " + localeTitleKey);
    }
}
