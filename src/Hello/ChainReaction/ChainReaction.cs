/*
 * Runs queued events one after another, pumped by Update each frame. Update ticks the current
 * event and advances when its CheckComplete reports true. Next ends the old event and begins the
 * following one. When the queue is empty it calls Complete instead, which stops the chain and
 * fires OnComplete.
 */
using UnityEngine;

using System;

namespace Hello.ChainReaction
{
	internal class ChainReaction
	{
		private ChainReactionEventList _list = new ChainReactionEventList();

		public Action OnComplete;

		/// <summary>
		/// Starts true so the first Update, finding no current event, calls Next and begins the
		/// head of the queue.
		/// </summary>
		private bool _isRunning = true;

		private bool _isPaused = false;

		public void  Dispose ()
		{
			_list.Dispose();
			// After Dispose the list is null, so the chain must not be updated or added to again.
			_list = null;
			OnComplete = null;
		}

		public void Add (ChainReactionEvent pEvent)
		{
			_list.Add(pEvent);
			// Adding to a finished chain restarts it, so OnComplete can queue more events; a paused
			// chain waits for Resume.
			_isRunning = !_isPaused;
		}

		public void AddDelay (float pTime)
		{
			Add (new ChainReactionDelayEvent(pTime));
		}

		public void AddAction(Action pAction)
		{
			Add (new ChainReactionEvent() { 
				OnBegin = () => {
					pAction();
				}
			});
		}

		public void Pause ()
		{
			_isPaused = true;
			_isRunning = false;
		}

		public void Resume ()
		{
			_isPaused = false;
			_isRunning = true;
		}

		public void Update ()
		{
			if(_isRunning)
			{
				if(_list.current != null)
				{
					_list.current.Update();

					if(_list.current.CheckComplete())
					{
						Next ();
					}
				}
				else
				{
					Next ();
				}
			}
		}

		private void Complete ()
		{           
			_isRunning = false;
			
			if(OnComplete != null) OnComplete();
		}
		
		private void Next ()
		{
			if(_list.current != null)
			{
				_list.current.End();
			}
		
			_list.Next();
			
			if(_list.current != null)
			{
				_list.current.Begin();
			}
			else
			{
				Complete ();
			}
		}
	}
}
