/*
 * Holds one ship's configuration: prefabs, slot count, score multiplier, price, unlock flag and
 * purchase identifiers, with a localized title.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ShipInfo
{
	public GameObject prefab;
	public GameObject menuPrefab;

	public int index;
    public int slotCount = 3;
    public float scoreMultiplier = 1f;

	public int cost = 1000;

	public bool unlocked;

    public User.Item backendId = default(User.Item);

    [HideInInspector]
    public string IAPCost = string.Empty;
    public string IAPIdentifier = string.Empty;
    public string IAPIdentifier_Android = string.Empty;

    /// <summary>
    /// Returns the Android identifier on every platform.
    /// </summary>
    public string IAPIdentifier_PlatformValue
    {
        get { return this.IAPIdentifier_Android; }
    }

    public string localeShipKey;

    public string title
    {
        get
        {
            return Globalizer.GetLocalizedPhrase(localeShipKey);
        }
    }
}
