using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Runtime class for event system. Contains the plackback loop code and 
/// array of <see cref="EventNode"/>
/// </summary>
[Serializable]
public class EventTrack
{
    /// <summary>
    /// Length of the track in world time.
    /// </summary>
    private float length = 0;

    /// <summary>
    /// Last time this track was updated with.
    /// </summary>
    private float lastTime;

    /// <summary>
    /// Iterator used by the playback loop.
    /// </summary>
    private int iterator;

    /// <summary>
    /// List of events executed by this track <see cref="EventNode"/>
    /// </summary>
    public List<EventNode> events = new List<EventNode>();

    /// <summary>
    /// Begins the track at time <see cref="pStartTime"/>
    /// </summary>
    public void Begin(float pStartTime, float pTrackLength)
    {
        length = pTrackLength;
        // The start is wrapped into one lap, so a start of 250 on a length of 100 begins at 50.
        lastTime = pStartTime = Mathf.Repeat(pStartTime, length);
        iterator = 0;

        // Playback walks events by index and needs them in ascending time order.
        events.Sort((a, b) => a.time.CompareTo(b.time));

        // Events before the start are skipped without firing.
        while (iterator < this.events.Count && this.events[iterator].time < pStartTime)
            iterator++;
    }

    /// <summary>
    /// This methods is the event Player.
    /// It executes every event passed since the last update, wrapping around at the end of the track.
    /// All events are sorted by world time.
    /// </summary>
    public void Update(float pCurrentDistance)
    {
        if (events == null || events.Count <= 0)
            return;

        pCurrentDistance = Mathf.Repeat(pCurrentDistance, length);
        // A smaller distance than last time means the lap wrapped. With length 100, last 95 and
        // now 3, events from 95 to the lap end fire, then those below 3.
        if (pCurrentDistance < lastTime)
        {
            while (iterator < this.events.Count)
            {
                EventNode iEvent = this.events[iterator];
                // Null entries are skipped but still advance the position.
                if (iEvent != null)
                    iEvent.OnEnable(iEvent);

                iterator++;
            }

            iterator = 0;
        }

        // The comparison is strict, so an event exactly at the current distance fires on a later
        // update.
        while (iterator < this.events.Count && this.events[iterator].time < pCurrentDistance)
        {
            EventNode iEvent = this.events[iterator];
            if (iEvent != null)
                iEvent.OnEnable(iEvent);

            iterator++;
        }

        lastTime = pCurrentDistance;
    }

    /// <summary>
    /// Checks all events in the list for errors. SPAMS A LOT.
    /// </summary>
    public void Validate ()
    {
		events.ForEach(delegate (EventNode p) {
             if (p.nodeType == EventNode.Type.SET_SPAWN_SETTINGS)
                D.Assert(p.spawnerSettings != null, " SETTINGS CANT BE NULL");
        });
    }
}
