/*
 * Rotates a Transform between two Euler-angle triples. Each angle is interpolated separately
 * before the quaternion is built.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Rotation/Rotation (From To)")]
public class RotationFromToTweenSequence : TweenSequenceBase 
{
	public Transform target;
	public bool local = true;
	
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.zero;
	
	#region TweenSequenceBase implementation
	
	protected override void Tween (float t)
	{
		if (target == null)
		{
			Debug.LogWarning(string.Format("Target not assigned on RotationFromToTweenSequence {0}.", this.name));
			return;
		}
		
		float normalizedValue = this.curve.Evaluate(t);

        // This is a per-component lerp rather than a quaternion slerp. A y sweep from 0 to 360
        // degrees makes a full turn instead of none, and the path need not be the shortest arc.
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
