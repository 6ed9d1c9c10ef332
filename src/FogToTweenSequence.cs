/*
 * Tweens the scene fog from its current settings to the to settings. PreSequence copies the live
 * RenderSettings fog values into a new from object. Tween blends the colour, the density and the
 * linear start and end by the curve value. PostSequence writes every to value, including the mode
 * and the on/off flag, which are never blended.
 */
using System;
using UnityEngine;

[AddComponentMenu("Example Studio/Sequencer/Tween/Fog/Fog (To)")]
public class FogToTweenSequence : TweenSequenceBase
{
	/// <summary>
	/// Not serialized and assigned only in PreSequence, which must have run before Tween reads it.
	/// </summary>
	FogSettings from;
	public FogSettings to;
	
	[Serializable]
	public class FogSettings{
		public float linearStart = 0f;
		public Color color = Color.white;
		public float exponentialDensity = 1f;
		public float linearEnd = 100f;
		public bool enabled = true;
		public FogMode mode = FogMode.Linear;
	}

	
	protected override void PreSequence()
	{
		from = new FogSettings();
		
		from.color = RenderSettings.fogColor;
		from.exponentialDensity = RenderSettings.fogDensity;
		from.linearStart = RenderSettings.fogStartDistance;
		from.linearEnd = RenderSettings.fogEndDistance;
		from.enabled = RenderSettings.fog;
		from.mode = RenderSettings.fogMode;
		
		base.PreSequence();
	}
	
	protected override void Tween(float t)
	{
		float p = this.curve.Evaluate(t);
		Color c = from.color + (to.color - from.color) * p;
		// For example, a curve value of 0.5 with from density 0.01 and to density 0.03 gives 0.02.
		float d = from.exponentialDensity + (to.exponentialDensity - from.exponentialDensity) * p;
		float s = from.linearStart + (to.linearStart - from.linearStart) * p;
		float e = from.linearEnd + (to.linearEnd - from.linearEnd) * p;
		
		RenderSettings.fogDensity = d;
		RenderSettings.fogStartDistance = s;
		RenderSettings.fogEndDistance = e;
		RenderSettings.fogColor = c;
	}
	
	protected override void PostSequence()
	{
		RenderSettings.fogMode = to.mode;
		RenderSettings.fogDensity = to.exponentialDensity;
		RenderSettings.fogStartDistance = to.linearStart;
		RenderSettings.fogEndDistance = to.linearEnd;
		RenderSettings.fogColor = to.color;
		RenderSettings.fog = to.enabled;
		
		base.PostSequence();
	}
}
