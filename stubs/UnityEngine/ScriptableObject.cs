// Stand-in for UnityEngine.ScriptableObject (Unity engine): data asset; CreateInstance calls Awake/OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal bool m_Enabled;
        /// <summary>
        /// Creating an instance with new logs nothing here, while Unity warns that CreateInstance
        /// should be used instead.
        /// </summary>
        public ScriptableObject() { }

        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in SafeTypes(a))
                    if ((t.Name == className || t.FullName == className) && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
            return null;
        }
        static Type[] SafeTypes(System.Reflection.Assembly a) { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); } }
        public static ScriptableObject CreateInstance(Type type)
        {
            if (type.IsAbstract) { Debug.LogError("Instance of " + type.Name + " couldn't be created because it is abstract."); return null; }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            ObjectCloner.FillDefaults(so);
            if (PlayerLoopRunner.Suspended) PlayerLoopRunner.AddPendingAsset(so); else so.Initialize();
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        internal void Initialize()
        {
            Lifecycle.Call(this, "Awake");
            if (!m_Destroyed) { m_Enabled = true; Lifecycle.Call(this, "OnEnable"); }
        }
        public void SetDirty() { }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (m_Enabled) { m_Enabled = false; Lifecycle.Call(this, "OnDisable"); }
            Lifecycle.Call(this, "OnDestroy");
            MarkDestroyed();
        }
    }
}
