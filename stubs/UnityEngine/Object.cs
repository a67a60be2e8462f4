// Stand-in for UnityEngine.Object (Unity engine): identity, name, null-after-Destroy, Instantiate/Destroy/Find. Also holds HideFlags and the FindObjects* enums.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum FindObjectsSortMode { None, InstanceID }
    public enum FindObjectsInactive { Exclude, Include }

    public class Object
    {
        static int s_NextId;
        internal static readonly List<Object> s_Live = new List<Object>();
        int m_InstanceID;
        string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        public Object() { m_InstanceID = --s_NextId * 2; lock (s_Live) s_Live.Add(this); }

        public string name { get => GetNameInternal(); set => SetNameInternal(value); }
        internal virtual string GetNameInternal() => m_Name;
        internal virtual void SetNameInternal(string value) => m_Name = value ?? "";
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_InstanceID;
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
        public override string ToString() => IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
        public static implicit operator bool(Object exists) => IsAlive(exists);
        public static bool operator ==(Object x, Object y)
        {
            bool xa = IsAlive(x), ya = IsAlive(y);
            if (!xa && !ya) return true;
            if (!xa || !ya) return false;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => ObjectCloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => ObjectCloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => ObjectCloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => ObjectCloner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => ObjectCloner.Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        internal Object CloneShallow() { var c = (Object)MemberwiseClone(); c.SetNewId(); return c; }
        void SetNewId() { m_InstanceID = --s_NextId * 2; m_Destroyed = false; m_DestroyQueued = false; lock (s_Live) s_Live.Add(this); }

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj) || obj.m_DestroyQueued) return;
            if (t <= 0f) { obj.m_DestroyQueued = true; PlayerLoopRunner.QueueDestroy(obj); }
            else PlayerLoopRunner.QueueDestroyAfter(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored, so any live object is destroyed at once, unlike Unity,
        /// which refuses to destroy assets unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (IsAlive(obj)) obj.DestroyNow(); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene);
        }

        internal virtual void DestroyNow() => MarkDestroyed();
        internal void MarkDestroyed() { m_Destroyed = true; lock (s_Live) s_Live.Remove(this); }

        // ---- Find ----
        internal static IEnumerable<Object> AllOfType(Type type, bool includeInactive)
        {
            Object[] snapshot; lock (s_Live) snapshot = s_Live.ToArray();
            foreach (var o in snapshot)
            {
                if (o.m_Destroyed || !type.IsInstanceOfType(o)) continue;
                if (o is GameObject g) { if (g.IsInLoadedScene && (includeInactive || g.activeInHierarchy)) yield return o; }
                else if (o is Component c) { var cg = c.gameObject; if (cg != null && cg.IsInLoadedScene && (includeInactive || (cg.activeInHierarchy && (!(c is Behaviour b) || b.enabled)))) yield return o; }
                else yield return o;
            }
        }
        public static Object FindObjectOfType(Type type) => AllOfType(type, false).FirstOrDefault();
        public static Object FindObjectOfType(Type type, bool includeInactive) => AllOfType(type, includeInactive).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)AllOfType(typeof(T), false).FirstOrDefault();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)AllOfType(typeof(T), includeInactive).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => AllOfType(type, false).ToArray();
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) => AllOfType(type, includeInactive).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object => AllOfType(typeof(T), false).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => AllOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static T FindFirstObjectByType<T>(FindObjectsInactive inactive) where T : Object => FindObjectOfType<T>(inactive == FindObjectsInactive.Include);
        public static T FindAnyObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static T FindAnyObjectByType<T>(FindObjectsInactive inactive) where T : Object => FindObjectOfType<T>(inactive == FindObjectsInactive.Include);
        public static Object FindFirstObjectByType(Type type) => FindObjectOfType(type);
        public static Object FindAnyObjectByType(Type type) => FindObjectOfType(type);
        /// <summary>
        /// Sort mode is ignored and results come in the order objects entered the live list, unlike
        /// Unity, which sorts by instance ID when InstanceID is requested.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindObjectsOfType<T>();
        public static T[] FindObjectsByType<T>(FindObjectsInactive inactive, FindObjectsSortMode sortMode) where T : Object => FindObjectsOfType<T>(inactive == FindObjectsInactive.Include);
        public static Object[] FindObjectsByType(Type type, FindObjectsSortMode sortMode) => FindObjectsOfType(type);
        public static Object[] FindObjectsByType(Type type, FindObjectsInactive inactive, FindObjectsSortMode sortMode) => FindObjectsOfType(type, inactive == FindObjectsInactive.Include);
    }
}
