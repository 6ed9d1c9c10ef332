/*
 * Moves a Transform from wherever it is when the sequence starts to a fixed destination, in local
 * or world space.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Position/Position (To)")]
public class PositionToTweenSequence : TweenSequenceBase 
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
			// The start is captured on every run, unlike the from-to variant. With no target, from
			// keeps its previous value and Tween only warns.
			this.from = this.local ? this.target.localPosition : this.target.position;
		}
		
		base.PreSequence();
	}
	
	protected override void Tween (float t)
	{
		if (target == null)
		{
			Debug.LogWarning(string.Format("Target not assigned on PositionTweenSequence {0}.", this.name));
			return;
		}
		
		float normalizedValue = this.curve.Evaluate(t);

        // From (0,0,0) to (4,0,0) at curve value 0.25 gives (1,0,0).
        Vector3 position = this.from + (this.to - this.from) * normalizedValue;

		if(this.local)
			this.target.localPosition = position;
		else
			this.target.position = position;
	}
	#endregion
}
