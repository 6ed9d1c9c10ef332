/*
 * Tweens a Light's color and intensity from the values it has when the sequence starts toward the
 * target set in the inspector. PreSequence captures the start values and Tween blends from them.
 */
using UnityEngine;

[AddComponentMenu("RenvaTra/Sequencer/Tween/Light/Light (To)")]
public class LightToTweenSequence : TweenSequenceBase 
{
	public Light lightTarget;
    /// <summary>
    /// This field is not serialized, so it stays null until PreSequence fills it. Tween reads it,
    /// so PreSequence has to run first.
    /// </summary>
    LightSettings from;
	public LightSettings to;

	#region TweenSequenceBase implementation
	protected override void PreSequence ()
	{
		// A fresh object is made on each run, so a replay starts from the light's current state
		// rather than from the first run's.
		this.from = new LightSettings();
		this.from.color = this.lightTarget.color;
		this.from.intensity = this.lightTarget.intensity;
		
		base.PreSequence();
	}
	
	protected override void Tween (float t)
	{
		float normalizedValue = this.curve.Evaluate(t);
		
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
