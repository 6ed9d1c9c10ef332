/*
 * Drives the camera's field of view from a curve: each frame it adds additionalFov times the curve
 * value, clamped to 0–1, at the time since the last pulse. The static Pulse restarts the curve
 * through the instance registered in Start or OnEnable, at most once per pulseLimitInSeconds.
 */
using UnityEngine;

public class FxFov : MonoBehaviour {
	
	private static FxFov instance;

	[SerializeField]
	private AnimationCurve curve;
	
	private float baseFov;

	private float start;
	
	private float lastPulse;
	
	[SerializeField]
	private float additionalFov;
	
	[SerializeField]
	private float pulseLimitInSeconds = 10f;
	
	private void Start()
	{
		instance = this;
		
		baseFov = this.camera.fov;
		start = 0;
		lastPulse = 0;
	}
	
	private void OnDisable()
	{
		if (Object.ReferenceEquals(instance, this))
			instance = null;
	}
	
	private void OnEnable()
	{
		instance = this;
		lastPulse = 0;
	}
	
	private void Update()
	{
		float timeAlive = Time.time - start;
		float value = Mathf.Clamp01(curve.Evaluate(timeAlive));
		this.camera.fov = baseFov + additionalFov * value;
	}
	
	public static void Pulse()
	{
		if (!instance)
			return;
		
		if (Time.time - instance.lastPulse < instance.pulseLimitInSeconds)
			return;

		instance.lastPulse = Time.time;
		// Abs makes a pulse always widen the view, even if a negative value was set.
		instance.additionalFov = Mathf.Abs(instance.additionalFov);
		instance.start = Time.time;
	}
	
	public static void PulseDown()
	{
	}
}
