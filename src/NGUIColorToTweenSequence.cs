/*
 * Tweens an NGUI widget's colour toward the to colour, starting from the colour the widget has
 * when PreSequence runs. With no target, PreSequence leaves from unchanged and Tween only logs a
 * warning.
 */
using UnityEngine;

[AddComponentMenu("Example Studio/Sequencer/Tween/Color/NGUI Color (To)")]
public class NGUIColorToTweenSequence : TweenSequenceBase
{
	public UIWidget target;
	private Color from = Color.white;
	public Color to = Color.white;
	
	protected override void PreSequence()
	{
		if(target != null){
			from = this.target.color;
		}
		
		base.PreSequence();
	}
	
	protected override void Tween(float t)
	{
		if(target == null){
			Debug.LogWarning(string.Format("Target not assigned on NGUIColorToTweenSequence {0}.", this.name));
			return;
		}
		
		float p = this.curve.Evaluate(t);
		Color c = from + (to - from) * p;
		
		this.target.color = c;
	}
}
