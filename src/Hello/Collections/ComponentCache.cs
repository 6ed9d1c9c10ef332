/*
 * Stores one array of components per component type and hands it back by type, creating and
 * keeping an empty array for any unknown type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Hello.Collections
{
    public class ComponentCache
    {
        public Dictionary<Type, Component[]> _caches = new Dictionary<Type, Component[]>();

        public void CreateCache<T>(T[] pList) where T : Component
        {
            _caches[typeof(T)] = pList;
        }

        public T[] GetCache<T>() where T : Component
        {
            Type _type = typeof(T);
            Component[] _list = null;

            if (_caches.TryGetValue(_type, out _list))
            {
                return _caches[_type] as T[];
            }

            // Stored so later lookups hit, which means HasType on an unknown type also adds an
            // entry.
            _list = new T[0];
            _caches.Add(_type, _list);

            return _list as T[];
        }

        public void Destroy()
        {
            _caches.Clear();
        }

        public bool HasType<T>() where T : Component
        {
            return GetCache<T>().Length > 0;
        }
    }
}
