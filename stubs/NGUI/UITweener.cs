// Replacement for NGUI (UI library): UITweener moves a value from its start to its end over `duration` in real
// time (unscaled, as NGUI's tweens run), eased by `method`, then calls onFinished once. TweenPosition
// (localPosition), TweenScale (localScale), TweenAlpha (the UIWidget's or else the UIPanel's alpha).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, BounceIn }

	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public float duration = 1f;
	public OnFinished onFinished;

	float _factor;
	float _lastTime;

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		_factor = duration > 0f ? Mathf.Min(1f, _factor + (now - _lastTime) / duration) : 1f;
		_lastTime = now;
		Sample(method == Method.BounceIn ? 1f - BounceOut(1f - _factor) : _factor);
		if (_factor < 1f) return;
		enabled = false;
		if (onFinished != null) onFinished(this);
	}

	static float BounceOut(float t)
	{
		const float k = 7.5625f, d = 2.75f;
		if (t < 1f / d) return k * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
		t -= 2.625f / d;
		return k * t * t + 0.984375f;
	}

	protected abstract void Sample(float t);

	// Starts a new tween on go (reusing the one there): from the current value, no onFinished yet.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.onFinished = null;
		tween._factor = 0f;
		tween._lastTime = Time.realtimeSinceStartup;
		tween.enabled = true;
		return tween;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float t) { transform.localPosition = from + (to - from) * t; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float t) { transform.localScale = from + (to - from) * t; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		return tween;
	}
}

public class TweenAlpha : UITweener
{
	public float from, to;

	float alpha
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.alpha : GetComponent<UIPanel>().alpha; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; else GetComponent<UIPanel>().alpha = value; }
	}

	protected override void Sample(float t) { alpha = from + (to - from) * t; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.alpha;
		tween.to = alpha;
		return tween;
	}
}
