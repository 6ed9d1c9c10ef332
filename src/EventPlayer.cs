using UnityEngine;

/// <summary>
/// Plays events in <see cref="EventTrack"/>
/// </summary>
public class EventPlayer
{
    private bool _started;
    private EventTrack _track;

    /// <summary>
    /// Constructor. Needs an <see cref="EventTrack"/>
    /// </summary>
    public EventPlayer(EventTrack pTrack)
    {
        _track = pTrack;
    }

    /// <summary>
    /// Starts the event tracks playback
    /// </summary>
    public void BeginPlayback(float pStartTime, float pTrackLength)
    {
        _started = true;
        // The track sorts its events and sets its position from the start time here.
        _track.Begin(pStartTime, pTrackLength);
    }

    /// <summary>
    /// Updates the player at <see cref="pCurrentDistance"/>
    /// </summary>
    public void UpdatePlayback(float pCurrentDistance)
    {
        // Only logs, so playback still goes on without Begin having set the track length.
        if (!_started)
            D.LogError("Updating Effects track before it's started");

        _track.Update(pCurrentDistance);
    }
}
