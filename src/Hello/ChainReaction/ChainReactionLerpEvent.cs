/*
 * Interpolates a value from a start to an end over a duration with a caller-supplied lerp,
 * reporting each step through OnChange.
 */
using System;

namespace Hello.ChainReaction
{
	internal class ChainReactionLerpEvent<T> : ChainReactionEvent
	{   
		public delegate T  LerpProvider (T pFrom, T pTo, float pQuota);

		private Func<float> _timeProvider = () => { return UnityEngine.Time.deltaTime; };
		private LerpProvider Lerp;
		
		/// <summary>
		/// Value has changed.
		/// </summary>
		public Action<T> OnChange;
		
		private T _valueCached, _valueFrom, _valueTo;
		
		private float _duration, _time;
		
		public T value { get { return _valueCached; } }

		public ChainReactionLerpEvent (T pValueFrom, T pValueTo, float pDuration, LerpProvider pLerp)
		{
			_valueCached = pValueFrom;
			_valueFrom = pValueFrom;
			_valueTo = pValueTo;
			
			_duration = pDuration;

			Lerp = pLerp;

			CheckComplete = () => { return _time == 1; };
		}

		public override void Begin ()
		{
			_time = 0;

			base.Begin ();
		}

		public override void Update ()
		{
			_time += _timeProvider () / _duration;
			// Clamp01 makes the progress land exactly on 1, which the == 1 completion test needs.
			// For example, duration 0.53 with 0.1 s frames adds about 0.189 per update, so the
			// sixth update clamps 1.13 to 1.
			_time = UnityEngine.Mathf.Clamp01 (_time);
			
			_valueCached = Lerp (_valueFrom, _valueTo, _time);

			if(OnChange != null) OnChange(_valueCached);

			base.Update ();
		}
	}
}
