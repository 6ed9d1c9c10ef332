/*
 * Holds the data for one selectable level: scene name, unlock state, record, store price and
 * purchase identifiers, with texts looked up by localization keys.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LevelInfo
{
    public const string WAKE_ME_UP = "Level1Scene";
    public const string HEY_BROTHER = "Level2Scene";
    public const string LEVEL_X = "LevelXScene";
    public const string TUTORIAL = "TutorialScene";
    /// <summary>
    /// Lists the four scene constants in a different order from their declarations.
    /// </summary>
    public static readonly string[] scenes =
    {
        "TutorialScene",
        "Level1Scene",
        "LevelXScene",
        "Level2Scene"
    };

    public User.Item backendId = default(User.Item);

	public bool unlocked;
	public int record;
	public int index;
    public string localeLevelKey = "Select-Level-Item-Level";
    public string localeTitleKey = "Select-Level-Item-Title";

    public bool customTrack;
	public iTunesSong track;
	public string scene = LevelInfo.WAKE_ME_UP;

	public int cost = 3000;
    public bool hasTutuorial = true;

    [HideInInspector]
    public string IAPCost = string.Empty;
    public string IAPIdentifier = string.Empty;
    public string IAPIdentifier_Android = string.Empty;

    public string level
    {
        get { return Globalizer.GetLocalizedPhrase(localeLevelKey); }
    }
    public string title
    {
        get { return Globalizer.GetLocalizedPhrase(localeTitleKey); }
    }

    /// <summary>
    /// Returns the Android identifier on every platform.
    /// </summary>
    public string IAPIdentifier_PlatformValue
    {
        get { return this.IAPIdentifier_Android; }
    }
}
