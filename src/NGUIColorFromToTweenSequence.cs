/*
 * Sets an NGUI widget's colour to a blend of from and to, weighted by the curve value at t. When
 * no target is assigned, it warns and does nothing.
 */
using UnityEngine;

[AddComponentMenu("Example Studio/Sequencer/Tween/Color/NGUI Color (From To)")]
public class NGUIColorFromToTweenSequence : TweenSequenceBase
{
	public UIWidget target;
	public Color from = Color.white;
	public Color to = Color.white;
	
	protected override void Tween(float t)
	{
		if(target == null){
			Debug.LogWarning(string.Format("Target not assigned on NGUIColorFromToTweenSequence {0}.", this.name));
			return;
		}
		
		float p = this.curve.Evaluate(t);
		Color c = from + (to - from) * p;
		
		this.target.color = c;
	}
}
