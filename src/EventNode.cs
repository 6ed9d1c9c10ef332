using System;
using UnityEngine;

/// <summary>
/// Runtime node for event. Played back as a <see cref="EventTrack"/>
/// </summary>
[Serializable]
public class EventNode
{
    /// <summary>
    /// Delegate on enable event / OnEventEnable
    /// </summary>
    public Action<EventNode> OnEnable;

    /// <summary>
    /// Type of Event <see cref="Type"/>
    /// </summary>
    public Type nodeType;

    /// <summary>
    /// Spawn Setting for this node <see cref="SpawnerSetting"/>
    /// </summary>
    public SpawnerSetting spawnerSettings;

    /// <summary>
    /// Time of event, using world time.
    /// </summary>
    public float time;

    /// <summary>
    /// Gets the name of this event
    /// </summary>
    public string name
    {
        get
        {
            // Spawn nodes are named after their settings; every other type uses its enum name.
            switch (nodeType)
            {
                case Type.SET_SPAWN_SETTINGS:
                    // A missing settings object gives a placeholder name rather than throwing;
                    // Validate reports these nodes.
                    return spawnerSettings == null ? "EMPTY SPAWN" : spawnerSettings.name;

                default:
                    // Renaming an enum member changes the name shown for these nodes.
                    return nodeType.ToString();
            }
        }
    }

    /// <summary>
    /// Type of node. Determines the code path on execution
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// Set spawn events
        /// </summary>
        SET_SPAWN_SETTINGS,

        /// <summary>
        /// New game play lap
        /// </summary>
        NEW_LAP,

        /// <summary>
        /// Depot mode start
        /// </summary>
        DEPOT_MODE_START,

        /// <summary>
        /// Depot mode end
        /// </summary>
        DEPOT_MODE_END,

        /// <summary>
        /// Tutorial Node. Only for Tutorial Map
        /// </summary>
        TUTORIAL_NODE,
    }
}
