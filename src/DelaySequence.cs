/*
 * Waits for delay seconds of unscaled real time. Time spent paused does not count, and each frame
 * adds at most one second, so a long hitch can't skip the wait.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Studio Tools/Sequencer/Flow/Delay")]
public class DelaySequence : HelloSequence
{
    public float delay = 0.0f;

    private float _lastRealTime = 0;
    
    protected override void Initialize ()
    {
        length = delay;
    }
    
    protected override IEnumerator SequenceRoutine ()
    {
        _lastRealTime = Time.realtimeSinceStartup;
        float tweenValue = 0.0f;
        // Even a delay of 0 waits at least one frame, since the loop ends only once the total
        // exceeds delay.
        while (tweenValue <= delay) {
            float realTimeDelta = Mathf.Clamp (Time.realtimeSinceStartup - _lastRealTime, 0.0f, 1.0f);
            if (!isPaused) {
                tweenValue += realTimeDelta;
            }

            _lastRealTime = Time.realtimeSinceStartup;
            yield return new WaitForEndOfFrame();
        }
    }
}
