/*
 * Jitters a Transform around its rest position, using a fresh random offset on every Tween call.
 * Amplitude scales the offset per axis and the curve scales it over time. The rest position comes
 * from Initialize and is reapplied before and after each run, so the jitter does not accumulate.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Position/Position (Shake)")]
public class PositionShakeTweenSequence : TweenSequenceBase 
{
    private Vector3 initialPosition = Vector3.zero;

	public Transform target;

	public bool local = true;
	public Vector3 amplitude = Vector3.zero;
	

	#region TweenSequenceBase implementation
	
	protected override void Initialize ()
	{
		base.Initialize();
		
		if(this.target != null)
		{
			// The rest position is captured only once, so any moves made outside the sequence are
			// overwritten when PreSequence runs.
			this.initialPosition = this.local ? this.target.localPosition : this.target.position;
		}
	}
	
	protected override void PreSequence ()
	{
		if (this.target != null)
		{
			if(this.local)
					this.target.localPosition = this.initialPosition;
			else
					this.target.position = this.initialPosition;
		}
		
		base.PreSequence();
	}
	
	protected override void Tween (float t)
	{
		if (target == null)
		{
			Debug.LogWarning(string.Format("Target not assigned on PositionShakeTweenSequence {0}.", this.name));
			return;
		}
		
		float value = this.curve.Evaluate(t);

        // insideUnitSphere has components in -1..1. With amplitude (0.5,0,0) and curve value 2,
        // the x offset stays within ±1 and y and z stay zero.
        Vector3 result = this.initialPosition + Vector3.Scale(Random.insideUnitSphere, this.amplitude * value);

		if(this.local)
			this.target.localPosition = result;
		else
			this.target.position = result;
	}
	
	protected override void PostSequence ()
	{
		if (this.target != null)
		{
			if(this.local)
					this.target.localPosition = this.initialPosition;
			else
					this.target.position = this.initialPosition;
		}
		
		base.PostSequence();
	}
	#endregion
}
