/*
 * Rotates a Transform from its orientation at sequence start to fixed Euler angles, in local or
 * world space.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Rotation/Rotation (To)")]
public class RotationToTweenSequence : TweenSequenceBase 
{
	public Transform target;
    private Vector3 from = Vector3.zero;

	public bool local = true;
	public Vector3 to = Vector3.zero;
	
	#region TweenSequenceBase implementation

	protected override void PreSequence ()
	{
		if (this.target != null)
		{
			// eulerAngles returns angles in 0..360, so a start of -10 degrees reads as 350. A
			// target of 0 then sweeps back 350 degrees instead of forward 10.
			this.from = this.local ? this.target.localRotation.eulerAngles : this.target.rotation.eulerAngles;
		}
		
		base.PreSequence();
	}
	
	protected override void Tween (float t)
	{
		if (target == null)
		{
			Debug.LogWarning(string.Format("Target not assigned on RotationToTweenSequence {0}.", this.name));
			return;
		}
		
		float normalizedValue = this.curve.Evaluate(t);

        // Each axis is lerped on its own, and the result becomes a quaternion only afterwards.
        Vector3 euler = new Vector3(from.x + (to.x - from.x) * normalizedValue,
                                    from.y + (to.y - from.y) * normalizedValue,
                                    from.z + (to.z - from.z) * normalizedValue);

        Quaternion result = Quaternion.Euler(euler);

		if(this.local)
			this.target.localRotation = result;
		else
			this.target.rotation = result;
	}
	#endregion
}
