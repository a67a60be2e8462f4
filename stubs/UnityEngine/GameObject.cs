// Stand-in for UnityEngine.GameObject (Unity engine): hierarchy, components, active state, tags, scene membership.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal SceneData m_Scene;
        internal bool m_IsAsset;
        internal bool m_ActiveSelf = true;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Init(components != null && components.Contains(typeof(RectTransform)), false);
            if (components != null) foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool asset) { this.name = name; Init(rect, asset); }
        void Init(bool rect, bool asset)
        {
            m_IsAsset = asset;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset) { m_Scene = SceneManager.SceneForNewObjects; m_Scene.m_Roots.Add(this); }
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored as the layer; Unity rejects values outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, and null or empty becomes Untagged; Unity logs an
        /// error for a tag not defined in its tag manager.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        public bool CompareTag(string tag) => m_Tag == tag;
        public Scene scene => new Scene(RootData);
        public ulong sceneCullingMask => 0;
        internal GameObject Root => m_Transform.root.m_GameObject;
        internal SceneData RootData => Root.m_Scene;
        internal bool IsInLoadedScene { get { var r = Root; return !r.m_IsAsset && r.m_Scene != null && r.m_Scene.m_Loaded; } }

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
                return !Root.m_IsAsset && !m_Destroyed;
            }
        }
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now) PropagateActive(now);
        }
        internal void PropagateActive(bool now)
        {
            if (now)
            {
                foreach (var c in m_Components.ToArray()) { if (!activeInHierarchy) return; Lifecycle.Activate(c); }
                foreach (var ch in m_Transform.m_Children.ToArray()) if (ch.m_GameObject.m_ActiveSelf && activeInHierarchy) ch.m_GameObject.PropagateActive(true);
            }
            else
            {
                foreach (var ch in m_Transform.m_Children.ToArray()) if (ch.m_GameObject.m_ActiveSelf) ch.m_GameObject.PropagateActive(false);
                foreach (var c in m_Components.ToArray()) Lifecycle.Deactivate(c);
            }
        }

        internal void MoveToScene(SceneData s)
        {
            if (m_Transform.m_Parent != null || m_IsAsset) return;
            m_Scene?.m_Roots.Remove(this);
            m_Scene = s; s.m_Roots.Add(this);
        }

        // ---- components ----
        public Component AddComponent(Type componentType) => AddComponentInternal(componentType, true);
        public T AddComponent<T>() where T : Component => (T)AddComponentInternal(typeof(T), true);
        internal Component AddComponentInternal(Type type, bool activate)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform) && m_Transform is RectTransform) return m_Transform;
            if (type == typeof(RectTransform)) return ReplaceTransform();
            if (type.IsAbstract || type.IsInterface) { Debug.LogError("Cannot add component of abstract type " + type.Name); return null; }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && req != typeof(Transform) && !req.IsAbstract && GetComponent(req) == null) AddComponentInternal(req, activate);
            // There is no DisallowMultipleComponent check, so a second copy of such a component is
            // added here, where Unity refuses it.
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            ObjectCloner.FillDefaults(c);
            m_Components.Add(c);
            if (activate) Lifecycle.Added(c);
            return c;
        }

        RectTransform ReplaceTransform()
        {
            var old = m_Transform; var rt = new RectTransform { m_GameObject = this };
            rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (var c in old.m_Children) { c.m_Parent = rt; rt.m_Children.Add(c); }
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt; old.MarkDestroyed();
            return rt;
        }

        public Component GetComponent(Type type) { foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c; return null; }
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) { foreach (var c in m_Components) if (!c.m_Destroyed && c.GetType().Name == type) return c; return null; }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return component != null; }
        public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public void GetComponents(Type type, List<Component> results) { results.Clear(); results.AddRange(GetComponents(type)); }
        public int GetComponentCount() => m_Components.Count;
        public Component GetComponentAtIndex(int index) => m_Components[index];
        public T GetComponentAtIndex<T>(int index) where T : Component => (T)m_Components[index];
        public int GetComponentIndex(Component component) => m_Components.IndexOf(component);

        internal IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            foreach (var ch in m_Transform.m_Children.ToArray()) foreach (var c in ch.m_GameObject.InChildren(type, includeInactive)) yield return c;
        }
        internal IEnumerable<Component> InParent(Type type, bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                foreach (var c in t.m_GameObject.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
        public Component GetComponentInChildren(Type type) => InChildren(type, false).FirstOrDefault();
        public Component GetComponentInChildren(Type type, bool includeInactive) => InChildren(type, includeInactive).FirstOrDefault();
        public T GetComponentInChildren<T>() => (T)(object)InChildren(typeof(T), false).FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)InChildren(typeof(T), includeInactive).FirstOrDefault();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).ToArray();
        public T[] GetComponentsInChildren<T>() => InChildren(typeof(T), false).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(InChildren(typeof(T), includeInactive).Cast<T>()); }
        public Component GetComponentInParent(Type type) => InParent(type, false).FirstOrDefault();
        public Component GetComponentInParent(Type type, bool includeInactive) => InParent(type, includeInactive).FirstOrDefault();
        public T GetComponentInParent<T>() => (T)(object)InParent(typeof(T), false).FirstOrDefault();
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)InParent(typeof(T), includeInactive).FirstOrDefault();
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => InParent(type, includeInactive).ToArray();
        public T[] GetComponentsInParent<T>() => InParent(typeof(T), false).Cast<T>().ToArray();
        public T[] GetComponentsInParent<T>(bool includeInactive) => InParent(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(InParent(typeof(T), includeInactive).Cast<T>()); }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in m_Components.ToArray()) if (c is MonoBehaviour mb && !mb.m_Destroyed) any |= Lifecycle.SendMessage(mb, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        /// <summary>
        /// The options are ignored and every level sends with DontRequireReceiver, so no
        /// missing-receiver error is ever logged; Unity logs one under RequireReceiver when nothing
        /// up the chain answers.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent) t.m_GameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// Each level sends with DontRequireReceiver, so whatever the options, no missing-receiver
        /// error is ever logged; Unity logs one under RequireReceiver when nothing in the hierarchy
        /// answers.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (var ch in m_Transform.m_Children.ToArray()) ch.m_GameObject.BroadcastMessage(methodName, parameter, options);
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        // ---- find ----
        internal static IEnumerable<GameObject> AllActiveInScenes()
        {
            foreach (var s in SceneManager.AllLoaded())
                foreach (var r in s.m_Roots.ToArray())
                    foreach (var t in r.m_Transform.SelfAndDescendants())
                        if (t.m_GameObject.activeInHierarchy) yield return t.m_GameObject;
        }
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains('/'))
            {
                var rooted = name.StartsWith("/");
                var path = name.TrimStart('/');
                var first = path.Split('/')[0];
                var rest = path.Length > first.Length ? path.Substring(first.Length + 1) : null;
                foreach (var s in SceneManager.AllLoaded())
                    foreach (var r in s.m_Roots.ToArray())
                    {
                        if (r.name == first && r.activeInHierarchy)
                        {
                            var t = rest == null ? r.m_Transform : r.m_Transform.Find(rest);
                            if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                        }
                        if (!rooted) foreach (var d in r.m_Transform.SelfAndDescendants())
                            { var t = d.Find(path); if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject; }
                    }
                return null;
            }
            return AllActiveInScenes().FirstOrDefault(g => g.name == name);
        }
        /// <summary>
        /// An unknown tag simply finds nothing and gives null here; Unity throws a UnityException
        /// for a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => AllActiveInScenes().FirstOrDefault(g => g.m_Tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => AllActiveInScenes().Where(g => g.m_Tag == tag).ToArray();

        /// <summary>
        /// Only an empty object named after the type is made, with no mesh filter, renderer or
        /// collider, which Unity adds to its primitives.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (activeInHierarchy) PropagateActive(false);
            foreach (var ch in m_Transform.m_Children.ToArray()) ch.m_GameObject.DestroyNow();
            foreach (var c in m_Components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            var parent = m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(m_Transform);
            else m_Scene?.m_Roots.Remove(this);
            m_Transform.MarkDestroyed();
            MarkDestroyed();
            if (parent != null && parent.m_GameObject.activeInHierarchy) Lifecycle.ChildrenChanged(parent);
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
