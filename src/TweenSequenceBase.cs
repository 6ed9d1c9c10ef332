/*
 * Provides the shared time loop for the tween components. It turns elapsed real time into a
 * progress value from 0 to 1 and passes it to the subclass's Tween, which maps it through curve.
 */
using UnityEngine;
using System.Collections;

public abstract class TweenSequenceBase : HelloSequence
{
    public AnimationCurve curve = new AnimationCurve();
    public float duration = 1.0f;

    private float _lastRealTime = 0.0f;

    #region TweenSequenceBase implementation

    protected override void Initialize()
    {
        // Copies duration into the inherited length field.
        this.length = this.duration;
    }

    public override void Rewind()
    {
    }

    protected override void PreSequence()
    {
    }

    #region SequenceRoutine
    protected override IEnumerator SequenceRoutine()
    {
        // A zero or negative duration skips the loop and goes straight to Tween(1).
        if (this.duration > 0.0f)
        {
            Tween(0);

            this._lastRealTime = Time.realtimeSinceStartup;
            float tweenValue = 0.0f;
            // The loop uses <= and is followed by Tween(1), so the end state is written even when
            // the last step overshoots.
            while (tweenValue <= this.duration)
            {
                // Real time keeps Time.timeScale from affecting the tween. The cap means a long
                // stall advances progress by at most one second per frame.
                float realTimeDelta = Mathf.Clamp(Time.realtimeSinceStartup - this._lastRealTime, 0.0f, 1.0f);
                // While paused, the timestamp still updates, so resuming does not jump ahead by
                // the paused time.
                if(!this.isPaused)
                {
                    tweenValue += realTimeDelta;
                }

                this._lastRealTime = Time.realtimeSinceStartup;

                // For example, duration 2 with 0.5 seconds elapsed gives t = 0.25.
                Tween(Mathf.Clamp01(tweenValue / this.duration));

                yield return new WaitForEndOfFrame();
            }
        }

        Tween(1);
    }
    #endregion
	
    protected override void PostSequence ()
    {
    }

    protected override void SampleStart ()
    {
                Tween(0.0f);
    }

    protected override void SampleEnd()
    {
        Tween(1.0f);
    }
    #endregion

    protected abstract void Tween(float t);
}
