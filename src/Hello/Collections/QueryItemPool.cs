/*
 * Keeps a separate static stack of reusable query items for each element type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Hello.Collections
{
	public static class QueryItemPool<T>
	{
		public static void Init (int pPoolSize)
		{
			for (int i = 0; i < pPoolSize; i++) {
				_pool.Add (new HelloQueryItem<T> ());
			}
		}

		public static HelloQueryItem<T> Fetch ()
		{
			if (_pool.Count <= 0) {
				// An empty pool grows by exactly one item, since Count is 0 here; Init can also be
				// called up front to prewarm.
				Init (_pool.Count + 1);
			}
		
			HelloQueryItem<T> _item = _pool [_pool.Count - 1];

			_pool.RemoveAt (_pool.Count - 1);
		
			_item.isPooled = false;
		
			return _item;
		}

		public static void Return (HelloQueryItem<T> pItem)
		{
			// Stops a second Dispose from listing one item in the pool twice.
			if (pItem.isPooled)
			{
				Debug.LogError (" can't return item to pool. is already there");
				return;
			}

			pItem.isPooled = true;
			
			_pool.Add (pItem);
		}

		private static List<HelloQueryItem<T>> _pool = new List<HelloQueryItem<T>> ();
	}
}
