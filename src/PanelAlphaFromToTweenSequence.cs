/*
 * Fades an NGUI UIPanel's alpha between two fixed values. The Initialize and PreSequence overrides
 * only defer to the base.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/NGUI/Panel Alpha (From To)")]
public class PanelAlphaFromToTweenSequence : TweenSequenceBase 
{
	public UIPanel target;
	public float from = 0f;
	public float to = 1f;

	#region TweenSequenceBase implementation
	
	protected override void Initialize ()
	{
		base.Initialize();	
	}
	
	protected override void PreSequence ()
	{
        base.PreSequence();
    }

    protected override void Tween(float t)
    {
        // If no panel is assigned, every Tween call logs a warning and changes nothing.
        if (target == null)
        {
            Debug.LogWarning(string.Format("Target not assigned on PanelAlphaFromToTweenSequence {0}.", this.name));
            return;
        }

        float normalizedValue = this.curve.Evaluate(t);

        // With from 0 and to 1, the alpha equals the curve value directly.
        float alpha = this.from + (this.to - this.from) * normalizedValue;
        target.alpha = alpha;
    }
	#endregion
}
