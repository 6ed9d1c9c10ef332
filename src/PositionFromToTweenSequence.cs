/*
 * Moves a Transform between two positions, either local or world. If isRelative is set, from and
 * to are treated as offsets from the position the target holds when Initialize runs.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Position/Position (From To)")]
public class PositionFromToTweenSequence : TweenSequenceBase 
{
	public Transform target;
	public bool isRelative;
	public bool local = true;
	private Vector3 origin = Vector3.zero;
    public Vector3 from = Vector3.zero;
    public Vector3 to = Vector3.zero;

	#region TweenSequenceBase implementation
	
	protected override void Initialize ()
	{
		this.origin = (this.local)? this.target.localPosition : this.target.position;
		
		// The offsets are folded into from and to once, overwriting those fields. With origin
		// (1,0,0) and from (0,2,0), from becomes (1,2,0).
		if(this.isRelative)
		{
			this.from = this.origin + this.from;
			this.to = this.origin + this.to;
		}
		
		base.Initialize();
	}
	
	protected override void PreSequence ()
	{
		base.PreSequence();
	}
	
	protected override void Tween (float t)
	{
		if(target == null)
		{
			Debug.LogWarning(string.Format("Target not assigned on PositionFromToTweenSequence {0}.", this.name));
			return;
		}

        float normalizedValue = this.curve.Evaluate(t);

        Vector3 position = this.from + (this.to - this.from) * normalizedValue;

		// The local flag chooses localPosition or position, both for this write and for the origin
		// read in Initialize.
		if(this.local)
			this.target.localPosition = position;
		else
			this.target.position = position;
	}
	#endregion
}
