/*
 * A growable array list behind IList<T>, in which size marks the valid prefix of _buffer. Capacity
 * starts at 32 and doubles. Clear keeps the buffer, while Release drops it. ToArray trims the
 * buffer to exactly size and hands back that buffer itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Hello.Collections
{
    public class HelloList<T> : IEnumerable, IList<T>
    {
        #region --| Variables

        /// <summary>
        /// Capacity can exceed size. Slots at index size or above are not part of the list.
        /// </summary>
        T[] _buffer;
        public int size = 0;

        #endregion

        #region --| 상소접근법 |--

        /// <summary>
        /// Only the non-generic path throws. foreach on HelloList&lt;T&gt; binds to the generic
        /// enumerator below.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            throw new UnityException();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // A list whose buffer was never allocated or was released yields nothing.
            if (_buffer != null)
            {
                for (int i = 0; i < size; ++i)
                    yield return _buffer[i];
            }
            yield break;
        }

        public T this[int i]
        {
            // Bounds are those of the backing array, not size, so an index between size and
            // capacity returns whatever that slot holds.
            get { return _buffer[i]; }
            set { _buffer[i] = value; }
        }

        #endregion

        #region --| Base Logics

        void AllocateMore()
        {
            // Capacity goes 32, 64, 128 and so on.
            T[] newList = (_buffer == null) ? new T[32] : new T[Mathf.Max(_buffer.Length << 1, 32)];
            if (_buffer != null && size > 0) _buffer.CopyTo(newList, 0);
            _buffer = newList;
        }

        void Trim()
        {
            
          
            // An empty list drops its buffer entirely, which makes ToArray return null.
            if (size > 0)
            {
                if (size < _buffer.Length)
                {
                    T[] newList = new T[size];
                    for (int i = 0; i < size; ++i) newList[i] = _buffer[i];
                    _buffer = newList;
                }
            }
            else
            {
                _buffer = null;
            }
        }
        /// <summary>
        /// 데이터 삭제
        /// </summary>
        public void Clear()
        { 
            // Only the count resets. Old references stay in the buffer until they are overwritten.
            size = 0; 
        }

        /// <summary>
        /// 데이터 완전 삭제
        /// </summary>
        public void Release() 
        { 
            size = 0; _buffer = null; 
        }

        /// <summary>
        /// 데이터 추가
        /// </summary>
        /// <param name="item">Item.</param>
        public void Add(T item)
        {
            if (_buffer == null || size == _buffer.Length) AllocateMore();
            _buffer[size++] = item;
        }
        /// <summary>
        /// 특정 위치에 데이터를 추가 그사이 데이터는 뒤로 밀려남
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="item">Item.</param>
        public void Insert(int index, T item)
        {
            if (_buffer == null || size == _buffer.Length) AllocateMore();
            // An index at or past size appends. Insert(10, x) on three items puts x at index 3.
            if (index < size)
            {
                // The capacity check above guarantees that _buffer[size] exists for the shift
                // right.
                for (int i = size; i > index; --i) _buffer[i] = _buffer[i - 1];
                _buffer[index] = item;
                ++size;
            }
            else Add(item);
        }
        /// <summary>
        /// 배열에 찾고 있는 아이템이 포함되어 있는가
        /// </summary>
        /// <param name="item">Item.</param>
        public bool Contains(T item)
        {
            if (_buffer == null) return false;
            EqualityComparer<T> comp = EqualityComparer<T>.Default;
            for (int i = 0; i < size; ++i) if (comp.Equals(_buffer[i], item)) return true;
            return false;
        }
        /// <summary>
        /// 해당 아이템 삭제
        /// </summary>
        /// <returns><c>true</c>, if remove was removed, <c>false</c> otherwise.</returns>
        /// <param name="item">Item.</param>
        public bool Remove(T item)
        {
            if (_buffer != null)
            {
                EqualityComparer<T> comp = EqualityComparer<T>.Default;

                for (int i = 0; i < size; ++i)
                {
                    if (comp.Equals(_buffer[i], item))
                    {
                        // Only the first match is removed. Later items shift left by one.
                        --size;
                        _buffer[i] = default(T);
                        for (int b = i; b < size; ++b) _buffer[b] = _buffer[b + 1];
                        return true;
                    }
                }
            }
            return false;
        }

        public void RemoveAt(int index)
        {
            // An index at or past size is ignored.
            if (_buffer != null && index < size)
            {
                --size;
                _buffer[index] = default(T);
                for (int b = index; b < size; ++b) _buffer[b] = _buffer[b + 1];
            }
        }

        public T Pop()
        {
            if (_buffer != null && size != 0)
            {
                // Clears the vacated slot. An empty list returns default(T).
                T val = _buffer[--size];
                _buffer[size] = default(T);
                return val;
            }
            return default(T);
        }

        /// <summary>
        /// The returned array is the internal buffer, so writing to it changes the list.
        /// </summary>
        public T[] ToArray() { Trim(); return _buffer; }


        public void Sort(Comparison<T> comparer)
        {
            // Bubble sort repeats passes until one makes no swap. Equal items are never swapped,
            // so their order is kept.
            bool changed = true;

            while (changed)
            {
                changed = false;

                for (int i = 1; i < size; ++i)
                {
                    if (comparer(_buffer[i - 1], _buffer[i]) > 0)
                    {
                        T temp = _buffer[i];
                        _buffer[i] = _buffer[i - 1];
                        _buffer[i - 1] = temp;
                        changed = true;
                    }
                }
            }
        }

        #endregion

        #region --| IList

        public int IndexOf(T item)
        {
            // Returns the first match, or -1 when none matches, including for an empty list.
            EqualityComparer<T> comp = EqualityComparer<T>.Default;
            for (int i = 0; i < size; ++i)
            {
                if (comp.Equals(_buffer[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion


        #region --| ICollection

        public void CopyTo(T[] array, int arrayIndex)
        {
            for (int i = 0; i < size; ++i)
            {
                // Copies size items starting at arrayIndex. The target must have room for all of
                // them.
                array[i + arrayIndex] = _buffer[i];
            }
        }
        public int Count { get { return size; } }
        public bool IsReadOnly { get { return false; } }

        #endregion

    }
}
