/*
 * Blends the scene ambient light toward the to colour. It starts from whatever ambient light is
 * current, because PreSequence overwrites from with it on every run.
 */
using UnityEngine;

[AddComponentMenu("Example Studio/Sequencer/Tween/Light/Ambient Light (To)")]
public class AmbientLightToTweenSequence : TweenSequenceBase
{
	public Color from = Color.white;
	public Color to = Color.white;
	
	protected override void PreSequence()
	{
		from = RenderSettings.ambientLight;
		
		base.PreSequence();
	}
	
	protected override void Tween(float t)
	{
		float p = this.curve.Evaluate(t);
		Color c = from + (to - from) * p;
		
		RenderSettings.ambientLight = c;
	}
}
