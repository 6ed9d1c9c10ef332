/*
 * Queue of pending events built on List: Next moves the front item into current, or sets current
 * to null when empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Hello.ChainReaction
{
	internal class ChainReactionEventList: List<ChainReactionEvent>
	{
		private ChainReactionEvent _current;
		
		public ChainReactionEvent current { get { return _current; } }
		
		public void Dispose()
		{
			_current = null;
		}
		
		public void Next ()
		{
			if(Count > 0)
			{
				_current = this[0];
				RemoveAt(0);
			}
			else
			{
				_current = null;
			}
		}
	}
}
