/*
 * Stores spare objects in lists keyed by string, creating a list the first time a key is added and
 * handing objects out oldest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ModernWarplanes.ObjectPool
{
    public class Pool<T>
    {
        private Dictionary<string, List<T>> _pool = new Dictionary<string, List<T>>();

        public Pool()
        {
        }

        /// <summary>
        /// Returns default(T), which is null for reference types, when the key is unknown or its
        /// list is empty; otherwise it removes and returns the first entry. After Add(k, a) and
        /// Add(k, b), it gives a, then b, then null.
        /// </summary>
        public T Get(string key)
        {
            List<T> _objectsList = null;
            _pool.TryGetValue(key, out _objectsList);

            if (_objectsList == null || _objectsList.Count == 0)
            {
                return default(T);
            }
            
            T _object = _objectsList[0];
            _objectsList.RemoveAt(0);

            return _object;
        }

        /// <summary>
        /// Nothing checks for duplicates, so the same object can be queued twice unless Contains is
        /// called first.
        /// </summary>
        public void Add(string key, T pooledObject)
        {
            List<T> _objectsList = null;
            _pool.TryGetValue(key, out _objectsList);

            if (_objectsList == null)
            {
                _objectsList = new List<T>();
                _pool.Add(key, _objectsList);
            }

            _objectsList.Add(pooledObject);
        }

        public bool Contains(string key, T pooledObject)
        {
            List<T> _objectsList = null;
            _pool.TryGetValue(key, out _objectsList);

            if (_objectsList == null || _objectsList.Count == 0)
            {
                return false;
            }

            foreach(T obj in _objectsList)
            {
                if(obj.Equals(pooledObject))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The cast to GameObject makes == use Unity's comparison, which also treats destroyed
        /// objects as null, so entries destroyed by a scene change are removed.
        /// </summary>
        public void ClearNullRefs()
        {
            foreach(List<T> list in _pool.Values)
            {
                if(list != null && list.Count > 0)
                {
                    list.RemoveAll(x => (x as GameObject) == null);
                }
            }
        }
    }
}
