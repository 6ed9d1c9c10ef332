/*
 * Holds the game's tuning data as a ScriptableObject that is loaded once from Resources and shared
 * through a static Instance. On first access it clears the unlock and record state of ships and
 * levels, builds the tutorial messages from localized phrases, then validates the item table and
 * tutorial data with assertions. Each inventory item carries OnBegin and OnComplete callbacks that
 * set and then restore a field on the powerup handler, or the powerups time scale channel.
 * GetSpawnItem makes a weighted random choice among the items by their spawnChance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class GameConfig : ScriptableObject
{
    // -------------------------------------------------
    // MEMBER VARIABLES & PROPERTIES
    #region Member Variables & Properties

    // time scale channel names
    public const string TIME_CHANNEL_POWERUPS = "PowerupsTime";
    public const string TIME_CHANNEL_LEVEL_EVENTS = "EventTime";
    public const string TIME_CHANNEL_SAVE_ME = "SaveMeTime";
    public const string TIME_CHANNEL_PAUSE = "PauseTime";
    /// <summary>
    /// Resource name given to Resources.Load in Instance, so the asset must sit in a Resources
    /// folder under this exact name.
    /// </summary>
    private const string GAME_CONFIG_FILENAME = "_GAME_CONFIG_";

    // CONTROL BIASES
    public Rect shipControlRect
    {
        // Recomputed on every read: the band runs from 0.12 to 0.88, so the Rect spans the full
        // width from x 0 and has height 0.88 - 0.12 = 0.76.
        get
        {
            float top = 0.12f;
            float bottom = 0.88f;
            float height = bottom - top;
            return new Rect(0, top, 1, height);
        }

    }

    // GAMEPLAY VALUES
    public int exclusiveMixLimit = 80000000;
    public int comboFailChainCount = 5;
    public const int MAX_INVENTORY_LEVEL = 6;
    public const int PICKUP_SCORE_VALUE_BASE = 100;
    public const int LOSE_CHAIN_OBSTACLE = 10;
    public const int LOSE_CHAIN_DUD = 5;
    public const int REGENERATION_CHAIN = 10;
    public ShipInfo[] ships = new ShipInfo[] { };
    public LevelInfo[] levels = new LevelInfo[] { };
    public float afterHitInvulnerableTime = 2.0f;

    /// <summary>
    /// Stored through HelloPrefs rather than in the asset; reads default to false when the key has
    /// never been set, and every write is logged.
    /// </summary>
    public bool hasDoneTutorial
    {
        set
        {
            HelloPrefs.SetBool(HAS_DONE_TUTORIAL, value);
            D.Log("TUTORIAL MODE: " + value);
        }
        get
        {
            return HelloPrefs.GetBool(HAS_DONE_TUTORIAL, false);
        }
    }

    /// <summary>
    /// Validate asserts that each type in InventoryItem.inventoryItemTypes has exactly one entry
    /// here. The per-level arrays hold six values, matching MAX_INVENTORY_LEVEL, while upgradeCosts
    /// holds five. With every spawnChance at 1.0, each of the five items has a 1 in 5 spawn weight.
    /// </summary>
    internal InventoryItem[] items = new InventoryItem[]{
        new InventoryItem {
            itmType = InventoryItem.Type.MAGNET,
            localeDescriptionKey = "Select-Equipment-Item-Description-Magnet",
            localeTitleKey = "Select-Equipment-Item-Title-Magnet",
            backendId = User.Item.magnet,
            cost = 150,
            upgradeCosts = new int[] { 2500, 6000, 12000, 24000,48000},
            chainRangeMaxes=new int[]    { 70,65, 60, 55, 50, 45},
            chainRangeMins=new int[]   { 20, 20, 20, 20, 20, 20 },
            durations= new float[]{ 8f, 9f, 10f, 11f, 12f, 13f },
            spawnChance = 1.0f,
            OnBegin = (pSelf, pPowerupHandler) => {
            },
            OnComplete = (pSelf, pPowerupHandler) => {
            }
        },
        new InventoryItem {
            itmType = InventoryItem.Type.MULTI_SCORE,
            localeDescriptionKey = "Select-Equipment-Item-Description-Multiplier",
            localeTitleKey = "Select-Equipment-Item-Title-Multiplier",
            backendId = User.Item.score2x,
            cost = 150,
            upgradeCosts = new int[] { 2500, 6000, 12000, 24000,48000},
            chainRangeMaxes=new int[]    { 70,65, 60, 55, 50, 45},
            chainRangeMins=new int[]   { 20, 20, 20, 20, 20, 20 },
            durations= new float[]{ 10f, 12f, 14f, 16f, 18f, 20f },
            spawnChance = 1.0f,
            OnBegin = (pSelf, pPowerupHandler) => {
                // Must be paired with OnComplete; if that never runs, the multiplier stays at 2.
                pPowerupHandler.scoreMultiplier = 2.0f;
            },
            OnComplete = (pSelf, pPowerupHandler) => {
                pPowerupHandler.scoreMultiplier = 1.0f;
            }
        },
        new InventoryItem {
            itmType = InventoryItem.Type.SHIELD,
            localeDescriptionKey = "Select-Equipment-Item-Description-Shield",
            localeTitleKey = "Select-Equipment-Item-Title-Shield",
            backendId = User.Item.shield,
            cost = 150,
            upgradeCosts = new int[] { 2500, 6000, 12000, 24000,48000},
            chainRangeMaxes=new int[]    { 70,65, 60, 55, 50, 45},
            chainRangeMins=new int[]   { 20, 20, 20, 20, 20, 20 },
            durations= new float[]{ 16f, 18f, 20f, 22f, 24f, 26f },
            spawnChance = 1.0f,
            OnBegin = (pSelf, pPowerupHandler) => {
            },
            OnComplete = (pSelf, pPowerupHandler) => {
            }
        },
        new InventoryItem {
            itmType = InventoryItem.Type.SLOWMO,
            localeDescriptionKey = "Select-Equipment-Item-Description-Slowmo",
            localeTitleKey = "Select-Equipment-Item-Title-Slowmo",
            backendId = User.Item.slowmo,
            cost = 150,
            upgradeCosts = new int[] { 2500, 6000, 12000, 24000,48000},
            chainRangeMaxes=new int[]    { 70,65, 60, 55, 50, 45},
            chainRangeMins=new int[]   { 20, 20, 20, 20, 20, 20 },
            durations= new float[]{ 6f, 8f, 10f, 12f, 14f, 16f },
            spawnChance = 1.0f,
            OnBegin = (pSelf, pPowerupHandler) => {
                // Slows only the powerups channel to 70 percent; OnComplete restores it to 1.
                Hello.TimeScaleChannels.SetTimeScale(TIME_CHANNEL_POWERUPS, 0.7f);
            },
            OnComplete = (pSelf, pPowerupHandler) => {
                Hello.TimeScaleChannels.SetTimeScale(TIME_CHANNEL_POWERUPS, 1f);
            }
        },
        new InventoryItem {
            itmType = InventoryItem.Type.SPEED,
            localeDescriptionKey = "Select-Equipment-Item-Description-Boost",
            localeTitleKey = "Select-Equipment-Item-Title-Boost",
            backendId = User.Item.boost,
            cost = 150,
            upgradeCosts = new int[] { 2500, 6000, 12000, 24000,48000},
            chainRangeMaxes=new int[]    { 70,65, 60, 55, 50, 45},
            chainRangeMins=new int[]   { 20, 20, 20, 20, 20, 20 },
            durations= new float[]{ 5f, 6f, 7f, 8f, 9f, 10f },
            spawnChance = 1.0f,
            OnBegin = (pSelf, pPowerupHandler) => {
                // Paired with OnComplete, which sets the boost back to 0 rather than to any
                // earlier value.
                pPowerupHandler.speedBoost = 200.0f;
            },
            OnComplete = (pSelf, pPowerupHandler) => {
                pPowerupHandler.speedBoost = 0.0f;
            }
        }
    };
    public TutorialMessage[] tutorialMessages = new TutorialMessage[] { };

    public float dashDistance = 10.0f;

    #endregion
    // LIFECYCLE
    #region Lifecycle

    public static GameConfig Instance
    {
        get
        {
            if (_instance == null)
            {
                // The cast yields null if the asset is missing or of another type, and the next
                // line would then throw.
                _instance = Resources.Load(GAME_CONFIG_FILENAME) as GameConfig;
                _instance.ResetShipData();
                _instance.ResetLevelData();
                // Must run before Validate, which asserts that at least one tutorial message
                // exists.
                _instance.LoadTutorialMessages();
                _instance.Validate();
            }
            return _instance;
        }
    }

    public void Validate()
    {
        D.Log("Starting Game Config Validation");
        D.Log("Validating item types");
        InventoryItem.inventoryItemTypes.ForEach(p =>
        {
            // FindAll with Length == 1 flags both a missing entry and a duplicate one.
            D.Assert(items.FindAll(pItem => pItem.itmType.Equals(p)).Length == 1, "wrong number of item config entries for " + p);
        });
        D.Log("Validating items");
        items.ForEach(p => p.Validate());

        D.Log("Validating tutorial messages");
        D.Assert(tutorialMessages.Length > 0, "no tutorial messages loaded");
        tutorialMessages.ForEach((p, i) =>
        {
            D.Assert(p.duration > 0, "invalid duration of tutorial message #" + i);
            D.Assert(p.message.Length > 0, "invalid message length of tutorial message #" + i);
        });
        // Both completion message keys must resolve in the active localization.
        D.Assert(Globalizer.HasLocalizedPhrase(TRACK_COMPLETE_MESSAGE), "localization failed for key Track-Message-New-Lap");
        D.Assert(Globalizer.HasLocalizedPhrase(TUTORIAL_COMPLETE_MESSAGE), "localization failed for key Tutorial-Message-New-Lap");
    }

    private void ResetShipData()
    {
        // Unlock state is cleared each time the asset is first loaded, so it is not read from the
        // serialized values.
        ships.ForEach(p => p.unlocked = false);
    }

    private void ResetLevelData()
    {
        levels.ForEach(p =>
        {
            p.unlocked = false;
            p.record = 0;
        }
        );
    }
    /// <summary>
    /// Replaces any serialized tutorial messages. For example, a "Tutorial-Count" phrase of "3"
    /// reads keys Tutorial-0-Message and Tutorial-0-Time through Tutorial-2-*. Both numbers are
    /// parsed with the invariant culture, so "2.5" reads as 2.5 on any device locale; text that is
    /// not a number throws a FormatException.
    /// </summary>
    private void LoadTutorialMessages()
    {
        int count = Convert.ToInt32(Globalizer.GetLocalizedPhrase("Tutorial-Count"), CultureInfo.InvariantCulture);
        List<TutorialMessage> messages = new List<TutorialMessage>();
        for (int i = 0; i < count; i++)
        {
            TutorialMessage tutorialMessage = new TutorialMessage();
            tutorialMessage.message = Globalizer.GetLocalizedPhrase("Tutorial-" + i + "-Message");
            tutorialMessage.duration = Convert.ToSingle(Globalizer.GetLocalizedPhrase("Tutorial-" + i + "-Time"), CultureInfo.InvariantCulture);
            messages.Add(tutorialMessage);
        }
        tutorialMessages = messages.ToArray();
    }

    #endregion
    // INTERFACE
    #region Interface
    public InventoryItem GetSpawnItem()
    {
        // The running total doubles as an upper bound. With five weights of 1, the total is 5 and
        // the pick falls in 0 to 5. Each loop pass lowers the bound by one weight, so item 0 wins
        // for picks of 4 or more, item 1 for picks from 3 to below 4, and so on down to item 4 for
        // picks below 1.
        float totalSpawnChance = 0;
        items.ForEach(p => totalSpawnChance += p.spawnChance);
        // The float overload of Random.Range can return either end, so a pick equal to the total
        // still matches item 0.
        float randomPick = UnityEngine.Random.Range(0, totalSpawnChance);
        for (int i = 0; i < items.Length; i++)
        {
            totalSpawnChance -= items[i].spawnChance;
            if (randomPick >= totalSpawnChance) return items[i];
        }
        // total failure?
        D.LogWarning("Get Spawn Item malfunction");
        // Reached only when no bound fell to the pick. With an empty items array, this index
        // throws.
        return items[0];
    }
    #endregion

    public const string TRACK_COMPLETE_MESSAGE = "Track-Message-New-Lap";
    public const string TUTORIAL_COMPLETE_MESSAGE = "Tutorial-Message-New-Lap";
    const string HAS_DONE_TUTORIAL = "HAS_DONE_TUTORIAL";
    /// <summary>
    /// Cached by the Instance getter, so the loading and reset steps run once until the field is
    /// cleared.
    /// </summary>
    private static GameConfig _instance;
    public const float TOTAL_MAX_SPEED = 110f;
    public const float STREAK_SPEED_ADDON = 2.0f;
    public const float BASE_SPEED_ADDON = 0.125f;
    public const float BASE_SPEED_START = 50f;
    // power up distances
    public const float MAGNET_DISTANCE = 50.0f;
    public const float DEPOT_SPEED = 40.0f;
}
