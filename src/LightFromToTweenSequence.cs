/*
 * Drives a Light's color and intensity between two LightSettings values set in the inspector. On
 * each Tween call it maps the base sequence's normalized time through the curve.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Light/Light (From To)")]
public class LightFromToTweenSequence : TweenSequenceBase 
{
	public Light lightTarget;
    public LightSettings from;
    
	public LightSettings to;

	#region TweenSequenceBase implementation

	protected override void Tween (float t)
	{
		float normalizedValue = this.curve.Evaluate(t);
		
		// This is a linear blend, so a curve value of 0.5 between intensity 0 and 2 gives 1. Curve
		// values outside 0..1 overshoot the endpoints.
		Color lightColor = this.from.color + (this.to.color - this.from.color)*normalizedValue;
		float lightIntensity = this.from.intensity + (this.to.intensity - this.from.intensity)*normalizedValue;
		
		this.lightTarget.color = lightColor;
		this.lightTarget.intensity = lightIntensity;
	}
	#endregion

	[System.Serializable]
	public class LightSettings
	{
		public Color color = Color.white;
		public float intensity = 1.0f; 	
	}
	
}
