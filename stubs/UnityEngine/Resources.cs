// Stand-in for UnityEngine.Resources (Unity engine): Load/LoadAll/LoadAsync over an in-memory registry the player fills with Register.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> s_Assets = new List<KeyValuePair<string, Object>>();

        static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim('/');
        public static void Register(string path, Object asset) { if (asset != null) lock (s_Assets) s_Assets.Add(new KeyValuePair<string, Object>(Norm(path), asset)); }
        public static void Unregister(string path) { lock (s_Assets) s_Assets.RemoveAll(kv => kv.Key == Norm(path)); }
        public static void Clear() { lock (s_Assets) s_Assets.Clear(); }

        static IEnumerable<Object> At(string path, Type type)
        {
            var p = Norm(path);
            KeyValuePair<string, Object>[] all; lock (s_Assets) all = s_Assets.ToArray();
            foreach (var kv in all) if (kv.Key == p && Object.IsAlive(kv.Value) && Match(kv.Value, type, out var r)) yield return r;
        }
        static bool Match(Object o, Type type, out Object result)
        {
            result = null;
            if (type.IsInstanceOfType(o)) { result = o; return true; }
            if (o is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface)) { result = go.GetComponent(type); return result != null; }
            return false;
        }

        public static Object Load(string path) => At(path, typeof(Object)).FirstOrDefault();
        public static Object Load(string path, Type systemTypeInstance) => At(path, systemTypeInstance).FirstOrDefault();
        public static T Load<T>(string path) where T : Object => (T)At(path, typeof(T)).FirstOrDefault();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var p = Norm(path);
            KeyValuePair<string, Object>[] all; lock (s_Assets) all = s_Assets.ToArray();
            var res = new List<Object>();
            foreach (var kv in all)
                if ((p.Length == 0 || kv.Key == p || kv.Key.StartsWith(p + "/")) && Object.IsAlive(kv.Value) && Match(kv.Value, systemTypeInstance, out var r)) res.Add(r);
            return res.ToArray();
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// The request is completed before it is returned, while Unity finishes the load on a later
        /// frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { var r = new ResourceRequest { m_Asset = Load(path, type) }; r.Complete(); return r; }
        /// <summary>
        /// This looks in the registry the same way Load does, not in the engine's built-in assets.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object => Load<T>(path);
        /// <summary>
        /// This does nothing here; Unity frees the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Done();
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.AllOfType(type, true).ToArray();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.AllOfType(typeof(T), true).Cast<T>().ToArray();
    }
}
