/*
 * Waits a set time: each Update subtracts the provider's value from the remaining time, and the
 * event completes once it reaches zero or below.
 */
using System;

using UnityEngine;

namespace Hello.ChainReaction
{
	public class ChainReactionDelayEvent : ChainReactionEvent
	{
		private Func<float> _timeProvider = () => { return Time.deltaTime; };
		
		private float _time;

		public ChainReactionDelayEvent (float pTime, Func<float> pTimeProvider = null)
		{
			_time = pTime;
			
			if(pTimeProvider != null)
			{
				_timeProvider = pTimeProvider;
			}
			
			CheckComplete = () => { return _time <= 0; };
		}
		
		public override void Update ()
		{
			_time -= _timeProvider ();
			
			base.Update ();	
		}
	}
}
