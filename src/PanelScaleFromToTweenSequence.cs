/*
 * Resizes an NGUI UIPanel's clip range between two 2D sizes and keeps its center. It writes the
 * components that the panel position tween leaves alone.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/NGUI/Panel Scale (From To)")]
public class PanelScaleFromToTweenSequence : TweenSequenceBase 
{
    public UIPanel target;
    public Vector2 from = Vector2.zero;
    public Vector2 to = Vector2.zero;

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

        // For example, from (100,50) to (200,50) at curve value 0.5 gives (150,50).
        Vector2 size = this.from + (this.to - this.from) * normalizedValue;

        // Only z and w, the clip width and height, change. The x and y values are read back from
        // the current clip range.
        target.clipRange = new Vector4(target.clipRange.x, target.clipRange.y, size.x, size.y);
	}
	#endregion
}
