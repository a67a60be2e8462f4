// Stand-in for GameplayIngredients.Manager (GameplayIngredients): one instance per manager type, made on first Get (from its default prefab when one is registered) and kept across scenes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace GameplayIngredients
{
    public abstract class Manager : MonoBehaviour
    {
        static readonly Dictionary<Type, Manager> s_Managers = new Dictionary<Type, Manager>();
        static readonly HashSet<Type> s_Creating = new HashSet<Type>();

        public static T Get<T>() where T : Manager
        {
            if (TryGet(out T manager)) return manager;
            Debug.LogError($"Manager of type '{typeof(T)}' could not be accessed.");
            return null;
        }

        public static bool Has<T>() where T : Manager => s_Managers.TryGetValue(typeof(T), out var m) && m != null;

        /// <summary>
        /// GameplayIngredients creates its managers at startup and Get only logs an error when one
        /// is absent, whereas this stub looks for one in the scene or creates it on the first
        /// request.
        /// </summary>
        public static bool TryGet<T>(out T manager) where T : Manager
        {
            manager = null;
            if (s_Managers.TryGetValue(typeof(T), out var existing) && existing != null)
            {
                manager = (T)existing;
                return true;
            }
            manager = FindObjectOfType<T>();
            if (manager == null && !s_Creating.Contains(typeof(T)) && !typeof(T).IsAbstract)
            {
                s_Creating.Add(typeof(T));
                try { manager = Create<T>(); }
                finally { s_Creating.Remove(typeof(T)); }
            }
            if (manager == null) return false;
            s_Managers[typeof(T)] = manager;
            return true;
        }

        static T Create<T>() where T : Manager
        {
            GameObject go = null;
            var prefabAttr = typeof(T).GetCustomAttribute<ManagerDefaultPrefabAttribute>();
            var prefab = prefabAttr == null ? null : Resources.Load<GameObject>(prefabAttr.prefab);
            if (prefab != null)
            {
                go = Instantiate(prefab);
                go.name = typeof(T).Name;
            }
            else
            {
                go = new GameObject(typeof(T).Name);
            }
            DontDestroyOnLoad(go);
            var m = go.GetComponent<T>();
            if (m == null) m = go.AddComponent<T>();
            return m;
        }
    }
}
