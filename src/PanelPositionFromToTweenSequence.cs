/*
 * Moves an NGUI UIPanel's clip-range center between two 2D points and leaves the clip size
 * untouched.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/NGUI/Panel Position (From To)")]
public class PanelPositionFromToTweenSequence : TweenSequenceBase 
{
    public UIPanel target;
    /// <summary>
    /// Vector3.zero converts implicitly to Vector2, which drops z.
    /// </summary>
    public Vector2 from = Vector3.zero;
    public Vector2 to = Vector3.zero;

	#region TweenSequenceBase implementation
	
	protected override void Initialize ()
	{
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

        Vector2 position = this.from + (this.to - this.from) * normalizedValue;
        // clipRange packs the center into x,y and the size into z,w. Only the first two are
        // rewritten here, so a size tween on the same panel writes different components.
        target.clipRange = new Vector4(position.x, position.y, target.clipRange.z, target.clipRange.w);
	}
	#endregion
}
