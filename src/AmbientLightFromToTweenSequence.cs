/*
 * Blends the scene ambient light from the from colour to the to colour, using the curve value at t
 * as the weight.
 */
using UnityEngine;

[AddComponentMenu("Example Studio/Sequencer/Tween/Light/Ambient Light (From To)")]
public class AmbientLightFromToTweenSequence : TweenSequenceBase
{
	public Color from = Color.white;
	public Color to = Color.white;
	
	protected override void Tween(float t)
	{
		float p = this.curve.Evaluate(t);
		Color c = from + (to - from) * p;
		
		RenderSettings.ambientLight = c;
	}
}
