using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Pools the views of a list by key: each key has its prefab, instances are made under the parent given to
    /// Initialize, and a returned instance is handed out again for the same key.
    /// </summary>
    [Serializable]
    public class GameObjectPool<TKey>
    {
        [Serializable]
        public struct Entry
        {
            public TKey Key;
            public GameObject Prefab;
        }

        [SerializeField] private List<Entry> _prefabs = new List<Entry>();

        private readonly Dictionary<TKey, Stack<IPooledGameObject>> _returned = new Dictionary<TKey, Stack<IPooledGameObject>>();
        private Transform _parent;

        public void Initialize(Transform parent) => _parent = parent;

        public bool TryGet<T>(TKey key, out T item) where T : class, IPooledGameObject
        {
            item = null;
            if (_returned.TryGetValue(key, out var stack) && stack.Count > 0)
                item = stack.Pop() as T;
            else
            {
                var entry = _prefabs.Find(e => EqualityComparer<TKey>.Default.Equals(e.Key, key));
                if (entry.Prefab)
                    item = UnityEngine.Object.Instantiate(entry.Prefab, _parent).GetComponent<T>();
            }

            item?.OnGet();
            return item != null;
        }

        public void Return(TKey key, IPooledGameObject item)
        {
            if (!_returned.TryGetValue(key, out var stack))
                _returned[key] = stack = new Stack<IPooledGameObject>();
            stack.Push(item);
            item.OnReturn();
        }
    }
}
