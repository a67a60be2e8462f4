// Stand-in for Unity's Instantiate (Unity engine, internal): copies a GameObject tree and its components' serialized fields, remapping references inside the copied tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        static readonly Assembly s_StubAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                if (original is ScriptableObject so)
                {
                    var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                    CopyFields(so, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
                    copy.name = so.name + "(Clone)";
                    copy.Initialize();
                    return copy;
                }
                var c = original.CloneShallow();
                c.name = original.name + "(Clone)";
                return c;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            PlayerLoopRunner.BeginBuild();
            try
            {
                var root = CloneTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                var t = root.transform;
                if (parent != null)
                {
                    if (pos.HasValue || !worldStays) t.SetParent(parent, false);
                    else { t.SetParent(parent, false); t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
                }
                else if (!pos.HasValue && srcGo.transform.parent != null) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot ?? Quaternion.identity; }
                foreach (var kv in new List<KeyValuePair<object, object>>(map))
                    if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map, 0);
            }
            finally { PlayerLoopRunner.EndBuild(); }
            Lifecycle.ChildrenChanged(parent);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, false);
            map[src] = go;
            go.tag = src.tag; go.layer = src.layer; go.isStatic = src.isStatic; go.hideFlags = src.hideFlags;
            go.m_ActiveSelf = src.m_ActiveSelf;
            CopyTransform(src.transform, go.transform);
            map[src.transform] = go.transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.m_GameObject = go;
                go.m_Components.Add(d);
                if (c is Behaviour b) ((Behaviour)d).m_Enabled = b.m_Enabled;
                map[c] = d;
                PlayerLoopRunner.AddPending(d);
            }
            foreach (var ch in src.transform.m_Children)
            {
                var cc = CloneTree(ch.m_GameObject, map);
                var ct = cc.transform;
                cc.m_Scene?.m_Roots.Remove(cc); cc.m_Scene = null;
                ct.m_Parent = go.transform; go.transform.m_Children.Add(ct);
            }
            return go;
        }

        static void CopyTransform(Transform s, Transform d)
        {
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
            if (s is RectTransform sr && d is RectTransform dr)
            {
                dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta; dr.anchoredPosition3D = sr.anchoredPosition3D;
            }
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var f)) return f;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (fi.IsLiteral || fi.IsNotSerialized || typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
                        if (t.Assembly != s_StubAssembly)
                        {
                            if (fi.IsInitOnly) continue;
                            bool serialized = fi.IsPublic || fi.IsDefined(typeof(SerializeField)) || fi.IsDefined(typeof(SerializeReference));
                            if (!serialized || !UnitySerializable(fi.FieldType, fi.IsDefined(typeof(SerializeReference)))) continue;
                        }
                        list.Add(fi);
                    }
                return s_Fields[type] = list.ToArray();
            }
        }

        static bool UnitySerializable(Type t, bool byReference)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && UnitySerializable(t.GetElementType(), byReference);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return UnitySerializable(t.GetGenericArguments()[0], byReference);
            if (byReference) return true;
            if (t.IsValueType) return true;
            return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false)
                && (!typeof(IDictionary).IsAssignableFrom(t) || typeof(ISerializationCallbackReceiver).IsAssignableFrom(t));
        }

        // Unity's serializer never leaves a serialized string, array, List or [Serializable] class field null.
        internal static void FillDefaults(object o, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in FieldsOf(o.GetType()))
            {
                if (f.DeclaringType.Assembly == s_StubAssembly || f.IsDefined(typeof(SerializeReference)) || f.GetValue(o) != null) continue;
                var t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (!t.IsValueType && !t.IsAbstract && !t.IsInterface && !typeof(Object).IsAssignableFrom(t) && !t.ContainsGenericParameters
                    && (typeof(UnityEventBase).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")))
                {
                    var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    try { v = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t); } catch { v = null; }
                    if (v != null) FillDefaults(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            if (src is ISerializationCallbackReceiver rs) try { rs.OnBeforeSerialize(); } catch (Exception e) { PlayerLoopRunner.Report(e); }
            foreach (var f in FieldsOf(src.GetType())) f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
            if (dst is ISerializationCallbackReceiver rd) try { rd.OnAfterDeserialize(); } catch (Exception e) { PlayerLoopRunner.Report(e); }
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case UnityEventBase e: return e.CloneFor(x => x != null && map.TryGetValue(x, out var r) ? (Object)r : x);
            }
            var type = v.GetType();
            // A struct's object references (a Selectable's explicit navigation) point into the copy, as Unity remaps them.
            if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && depth <= 12 && type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is var sf
                && sf.Any(f => typeof(Object).IsAssignableFrom(f.FieldType)))
            {
                var copy = System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(v);
                foreach (var f in sf) if (typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(copy, CloneValue(f.GetValue(copy), map, depth + 1));
                return copy;
            }
            if (type.IsValueType || depth > 12 || type.IsPointer || v is Type || v is Delegate) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array arr)
            {
                if (arr.Rank != 1) return arr;
                var na = Array.CreateInstance(type.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v; var nl = (IList)Activator.CreateInstance(type, src.Count);
                map[v] = nl;
                foreach (var x in src) nl.Add(CloneValue(x, map, depth + 1));
                return nl;
            }
            if (v is IDictionary dict && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(type);
                map[v] = nd;
                foreach (DictionaryEntry de in dict) nd[de.Key] = CloneValue(de.Value, map, depth + 1);
                return nd;
            }
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
            {
                try { var nc = Activator.CreateInstance(type, v); map[v] = nc; return nc; } catch { return v; }
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System") && !(type.Namespace ?? "").StartsWith("Newtonsoft"))
            {
                var nc = RuntimeHelpers.GetUninitializedObject(type);
                var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null) { try { nc = ctor.Invoke(null); } catch { } }
                // Fields that shared one plain [Serializable] instance keep sharing one copy
                // through the map, while Unity gives each such field its own copy unless it is
                // marked SerializeReference.
                map[v] = nc;
                CopyFields(v, nc, map, depth + 1);
                return nc;
            }
            return v;
        }
    }
}
