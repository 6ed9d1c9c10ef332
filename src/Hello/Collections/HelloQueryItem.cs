/*
 * Pooled, chainable query over a list. Each filter step fetches a cleared item from the pool for
 * the result type and fills it from this item's list. It then returns this item to the pool, so
 * every call consumes its receiver and only the returned value may be used afterwards. Terminal
 * calls such as GetFirst or Write hand back plain values and likewise return the item.
 */
using System;
using System.Collections.Generic;


namespace Hello.Collections
{
	public class HelloQueryItem<T>
	{	
		/// <summary>
		/// Starts true, so an item made with new rather than fetched is refused by Dispose;
		/// QueryItemPool.Fetch sets it to false.
		/// </summary>
		internal bool isPooled = true;
			
		public T this [int pIndex] {
			get { return _items [pIndex]; }
			set { _items [pIndex] = value; }
		}

		#region FILTER AND RESOLVER METHODS

		public HelloQueryItem<T> FindAll (Predicate<T> pPredicate)
		{
			HelloQueryItem<T> _items = HelloQueryItem<T>.Fetch<T> ();
		
			for (int i = 0; i < this._items.Count; i++) {
				if (pPredicate (this._items [i])) {
					_items._items.Add (this._items [i]);
				}
			}

			Dispose ();
		
			return _items;
		}

		public HelloQueryItem<T> GetRange (int pIndex, int pCount)
		{
			HelloQueryItem<T> _items = HelloQueryItem<T>.Fetch<T> ();
		
			for (int i = 0; i < pCount; i++) {
				// Reads indices pIndex to pIndex + pCount - 1; a range past the end throws from
				// the list indexer.
				_items._items.Add (this._items [i + pIndex]);
			}
		
			Dispose ();
		
			return _items;
		}

		public HelloQueryItem<T2> ConvertAll<T2> (Func<T, T2> pConverter)
		{
			HelloQueryItem<T2> _items = HelloQueryItem<T>.Fetch<T2> ();

			for (int i = 0; i < this._items.Count; i++) {
				_items._items.Add (pConverter (this._items [i]));
			}
			
			Dispose ();

			return _items;
		}

		public HelloQueryItem<T> Map (Func<T, T> pFunc)
		{
			HelloQueryItem<T> _items = HelloQueryItem<T>.Fetch<T>();

			for (int i = 0; i < this._items.Count; i++) {
				_items._items.Add(pFunc(this._items[i]));
			}

			Dispose ();

			return _items;
		}

		public T GetFirst ()
		{
			T _item = _items [0];
			
			Dispose ();

			return _item;
		}

		public T GetLast ()
		{
			T _item = _items [_items.Count - 1];
			
			Dispose ();

			return _item;
		}

		public T GetRandom ()
		{
			// Range with int arguments excludes the upper bound, so any valid index can come out;
			// on an empty list it yields 0 and the read throws.
			int randIndex = UnityEngine.Random.Range (0, _items.Count);
			
			T _item = _items [randIndex];
			
			Dispose ();
			
			return _item;
		}

		public HelloQueryItem<T> GetRandom (int pCount)
		{
			HelloQueryItem<T> randomItem = HelloQueryItem<T>.Fetch<T> ();
			// Draws without repeats from a copy: with [a, b, c] and index 1, b is taken and the
			// copy becomes [a, c].
			HelloQueryItem<T> referenceItem = HelloQueryItem<T>.Fetch<T> (_items);

			for (int i = 0; i < pCount; i++) {
				int randIndex = UnityEngine.Random.Range (0, referenceItem._items.Count);
				randomItem._items.Add (referenceItem._items [randIndex]);
				referenceItem._items.RemoveAt (randIndex);
			}

			referenceItem.Dispose ();

			Dispose ();

			return randomItem;
		}
		#endregion

		#region WRITE FUNCTIONS
		
		public int Write (T[] pResult)
		{
			int i = 0;
			// Copies as many items as both sizes allow: a 2-slot array and 5 items copies 2 and
			// returns 2.
			for (; i < pResult.Length && i < _items.Count; i++) {
				pResult [i] = _items [i];
			}
		
			Dispose ();
		
			return i;
		}

		public void Write (IList<T> pResult)
		{
			pResult.Clear ();

			for (int i = 0; i < _items.Count; i++) {
				pResult.Add (_items [i]);
			}

			Dispose ();
		}

		public void WriteAdditive (List<T> pResult)
		{
			for (int i = 0; i < _items.Count; i++) {
				pResult.Add (_items [i]);
			}

			Dispose ();
		}

		#endregion

		List<T> _items = new List<T> ();

		public static HelloQueryItem<Q> Fetch<Q> (IList<Q> pData)
		{		
			HelloQueryItem<Q> _collection = HelloQueryItem<T>.Fetch<Q> ();
			_collection._items.AddRange (pData);
			return _collection;
		}
	
		public static HelloQueryItem<Q> Fetch<Q> ()
		{		
			HelloQueryItem<Q> _collection = QueryItemPool<Q>.Fetch ();
			_collection._items.Clear ();
			return _collection;
		}

		public int Count {
			get { return _items.Count; }
		}

		public void Dispose ()
		{		
			QueryItemPool<T>.Return (this);
		}
	}
}
