/*
 * Shakes a Transform's rotation around its rest orientation, drawing new random angles on every
 * Tween call. Initialize records the rest rotation, and it is reapplied before and after each run.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Rotation/Rotation (Shake)")]
public class RotationShakeTweenSequence : TweenSequenceBase 
{
    private Vector3 initialRotation = Vector3.zero;

	public Transform target;

	public bool local = true;
	public Vector3 amplitude = Vector3.zero;
	

	#region TweenSequenceBase implementation
	
	protected override void Initialize ()
	{
		base.Initialize();
		
		if(target != null)
		{
            // The rest rotation is kept as Euler angles so that per-axis offsets can be added in
            // Tween.
            this.initialRotation = this.local ? this.target.localRotation.eulerAngles : this.target.rotation.eulerAngles;
		}
	}
	
	protected override void PreSequence ()
	{
		if (this.target != null)
		{
			// Resetting first makes each run start from the recorded rest rotation, whatever the
			// transform holds beforehand.
			if(this.local)
                                this.target.localRotation = Quaternion.Euler(this.initialRotation);
			else
                                this.target.rotation = Quaternion.Euler(this.initialRotation);
		}
		
		base.PreSequence();
	}
	
	protected override void Tween (float t)
	{
		if (target == null)
		{
			Debug.LogWarning(string.Format("Target not assigned on RotationShakeTweenSequence {0}.", this.name));
			return;
		}
		
		float value = this.curve.Evaluate(t);

        // Random.value*2-1 lies in -1..1 and is drawn separately for each axis. With amplitude
        // (10,20,0) and curve value 0.5, x stays within ±5 degrees, y within ±10, and z is zero.
        // Unlike the position shake, the axes are bounded independently rather than by a sphere.
        Quaternion result = Quaternion.Euler(this.initialRotation + new Vector3(amplitude.x * value * (Random.value * 2 - 1),
                                                                                amplitude.y * value * (Random.value * 2 - 1),
                                                                                amplitude.z * value * (Random.value * 2 - 1)));

		if(this.local)
			this.target.localRotation = result;
		else
			this.target.rotation = result;
	}
	
	protected override void PostSequence ()
	{
		if (this.target != null)
		{
			if(this.local)
                                this.target.localRotation = Quaternion.Euler(this.initialRotation);
			else
                                this.target.rotation = Quaternion.Euler(this.initialRotation);
		}
		
		base.PostSequence();
	}
	#endregion
}
