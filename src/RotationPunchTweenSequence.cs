/*
 * Swings a Transform's rotation away from its rest orientation by a random offset drawn per play,
 * then back, driven by the curve. Initialize stores the rest angles. PreSequence restores them and
 * draws the offset. Tween adds the scaled offset to the rest angles, and PostSequence resets the
 * rotation.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Rotation/Rotation (Punch)")]
public class RotationPunchTweenSequence : TweenSequenceBase 
{
    private Vector3 extremeRotation = Vector3.zero;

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
            // The rest rotation is stored as Euler angles in 0..360, as eulerAngles returns them.
            // Quaternion.Euler rebuilds it each time it is used.
            this.initialRotation = this.local ? this.target.localRotation.eulerAngles : this.target.rotation.eulerAngles;
		}
	}
	
	protected override void PreSequence ()
	{
		if (this.target != null)
		{
			if(this.local)
                                this.target.localRotation = Quaternion.Euler(this.initialRotation);
			else
                                this.target.rotation = Quaternion.Euler(this.initialRotation);

            // onUnitSphere gives a unit direction, which is then scaled per axis. With amplitude
            // (30,0,0), the x offset lies within ±30 degrees and the other axes are zero.
            this.extremeRotation = Vector3.Scale(this.amplitude, Random.onUnitSphere);
		}

        base.PreSequence();
    }

	protected override void Tween (float t)
	{
		if (target == null)
		{
			Debug.LogWarning(string.Format("Target not assigned on RotationPunchTweenSequence {0}.", this.name));
			return;
		}
		
		float value = this.curve.Evaluate(t);

        // The offset is added in Euler space, so a curve value of 1 reaches exactly the drawn
        // offset.
        Quaternion result = Quaternion.Euler(this.initialRotation + value * this.extremeRotation);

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
