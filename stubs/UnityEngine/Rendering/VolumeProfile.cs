// Stand-in for UnityEngine.Rendering.VolumeProfile (Unity SRP volumes): the list of volume overrides, found by type.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
        public bool isDirty;
        public T Add<T>(bool overrides = false) where T : VolumeComponent => (T)Add(typeof(T), overrides);
        /// <summary>
        /// The overrides flag is ignored, and a second component of the same type is simply added.
        /// Unity throws when that type is already in the profile.
        /// </summary>
        public VolumeComponent Add(Type type, bool overrides = false)
        {
            var c = (VolumeComponent)CreateInstance(type);
            components.Add(c);
            isDirty = true;
            return c;
        }
        public void Remove<T>() where T : VolumeComponent => components.RemoveAll(c => c is T);
        public bool Has<T>() where T : VolumeComponent => components.Exists(c => c is T);
        public bool Has(Type type) => components.Exists(type.IsInstanceOfType);
        public bool TryGet<T>(out T component) where T : VolumeComponent => TryGet(typeof(T), out component);
        public bool TryGet<T>(Type type, out T component) where T : VolumeComponent
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) { component = (T)c; return true; }
            component = null;
            return false;
        }
        public void Reset() { }
    }
}
