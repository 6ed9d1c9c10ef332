using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs tweens on named channels against its own clock (Time.time unless another is given). A new
/// tween on a channel replaces the one running there.
/// </summary>
public class EasyAnimate
{
	public abstract class StateBase
	{
		public float StartTime;
		public float duration;
		public Action onCompleted;

		internal abstract void Apply(float pQ);
	}

	public class State<T> : StateBase
	{
		public delegate T EAInterpolate(T a, T b, float t);

		public T startValue;
		public T endValue;
		public EAInterpolate interpolator;
		public Action<T> setter;

		internal override void Apply(float pQ)
		{
			// Timeouts set neither, and value-only tweens no setter.
			if (interpolator != null && setter != null) setter(interpolator(startValue, endValue, pQ));
		}
	}

	private Func<float> _timeSource;
	private Dictionary<string, StateBase> _channels = new Dictionary<string, StateBase>();
	private bool _isPaused;
	private float _pauseTime;

	public EasyAnimate() : this(null) { }

	public EasyAnimate(Func<float> pTimeSource)
	{
		_timeSource = pTimeSource ?? (() => Time.time);
	}

	public float Now()
	{
		return _timeSource();
	}

	public void Set<T>(string pChannel, State<T> pState)
	{
		_channels[pChannel] = pState;
	}

	public void Update()
	{
		if (_isPaused) return;
		float now = Now();
		foreach (var pair in new List<KeyValuePair<string, StateBase>>(_channels))
		{
			StateBase state;
			// A callback earlier in this pass may have replaced or cleared the channel.
			if (!_channels.TryGetValue(pair.Key, out state) || state != pair.Value) continue;
			float q = state.duration > 0 ? Mathf.Clamp01((now - state.StartTime) / state.duration) : 1;
			state.Apply(q);
			if (q >= 1) Finish(pair.Key, state);
		}
	}

	private void Finish(string pChannel, StateBase pState)
	{
		// Removed before the callback, so the callback may start a new tween on the same channel.
		_channels.Remove(pChannel);
		if (pState.onCompleted != null) pState.onCompleted();
	}

	public void Clear()
	{
		_channels.Clear();
	}

	public void Complete(string pChannel)
	{
		StateBase state;
		if (!_channels.TryGetValue(pChannel, out state)) return;
		state.Apply(1);
		Finish(pChannel, state);
	}

	public void CompleteAll()
	{
		foreach (var channel in new List<string>(_channels.Keys)) Complete(channel);
	}

	public void PauseAll()
	{
		if (_isPaused) return;
		_isPaused = true;
		_pauseTime = Now();
	}

	public void UnpauseAll()
	{
		if (!_isPaused) return;
		_isPaused = false;
		// Every tween starts later by the paused time, so that time does not count.
		float paused = Now() - _pauseTime;
		foreach (var state in _channels.Values) state.StartTime += paused;
	}

	public bool IsAnimating()
	{
		return _channels.Count > 0;
	}
}
