/*
 * Grows or shrinks a Transform's local scale away from its rest scale and back, by amplitude times
 * the curve. The rest scale is restored before and after each run.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Scale/Scale (Punch)")]
public class ScalePunchTweenSequence : TweenSequenceBase 
{
    private Vector3 initialScale = Vector3.zero;

	public Transform target;
	public Vector3 amplitude = Vector3.zero;


	#region TweenSequenceBase implementation
	
	protected override void Initialize ()
	{
		base.Initialize();
		
		if(target != null)
		{
            // The rest scale is captured once in Initialize, so each replay starts from the same
            // scale.
            this.initialScale = this.target.localScale;
		}
	}
	
	protected override void PreSequence ()
	{
		if (this.target != null)
		{
            this.target.localScale = this.initialScale;
		}
		
		base.PreSequence();
	}
	
	protected override void Tween (float t)
	{
		if (target == null)
		{
			Debug.LogWarning(string.Format("Target not assigned on ScalePunchTweenSequence {0}.", this.name));
			return;
		}
		
		float value = this.curve.Evaluate(t);

        // The offset is additive, not multiplicative. Rest (1,1,1), amplitude (0.5,0.5,0.5) and
        // curve value 1 give (1.5,1.5,1.5).
        Vector3 result = this.initialScale + value * this.amplitude;

		this.target.localScale = result;
	}
	
	protected override void PostSequence ()
	{
		if (this.target != null)
		{
            this.target.localScale = this.initialScale;
		}
		
		base.PostSequence();
	}
	#endregion
}
