/*
 * Jitters a Transform's local scale around its rest scale, with a new random offset on each Tween
 * call. The scale is reset to rest before and after each run.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Scale/Scale (Shake)")]
public class ScaleShakeTweenSequence : TweenSequenceBase 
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
			Debug.LogWarning(string.Format("Target not assigned on ScaleShakeTweenSequence {0}.", this.name));
			return;
		}
		
		float value = this.curve.Evaluate(t);

        // insideUnitSphere is scaled per axis, so with amplitude (0.2,0.2,0.2) and curve value 1
        // each axis moves at most 0.2 from rest. The offset can be negative, so an amplitude
        // larger than the rest scale can flip that axis's sign.
        Vector3 result = this.initialScale + Vector3.Scale(UnityEngine.Random.insideUnitSphere, this.amplitude * value);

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
