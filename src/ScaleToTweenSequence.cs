/*
 * Scales a Transform from its local scale at sequence start to a fixed target scale.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Scale/Scale (To)")]
public class ScaleToTweenSequence : TweenSequenceBase
{
    public Transform target;
    private Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.zero;

    #region TweenSequenceBase implementation

    protected override void PreSequence()
    {
        if (this.target != null)
        {
            // The start scale is read on every run, so replaying after a finished run starts at
            // the target scale and shows no visible change.
            this.from = this.target.localScale;
        }
		
		base.PreSequence();
    }

    protected override void Tween(float t)
    {
        if (target == null)
        {
            Debug.LogWarning(string.Format("Target not assigned on ScaleTweenSequence {0}.", this.name));
            return;
        }

        float normalizedValue = this.curve.Evaluate(t);

        // From (1,1,1) to (3,3,3) at curve value 0.5 gives (2,2,2).
        Vector3 result = this.from + (this.to - this.from) * normalizedValue;

        this.target.localScale = result;
    }
    #endregion
}
