// Rows made in code: assets and serialized classes with their fields set by name (as the editor saves them, then
// loaded: OnBeforeSerialize/OnAfterDeserialize), and the content database the game loads from Resources.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TalviNex.Player
{
    public static class Rows
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>An asset as Unity loads it: its fields set, then Awake/OnEnable.</summary>
        public static T Asset<T>(string name, params object[] fields) where T : ScriptableObject
        {
            T asset = null;
            PlayerLoopRunner.Build(() => { asset = ScriptableObject.CreateInstance<T>(); asset.name = name; Load(asset, fields); });
            return asset;
        }

        public static T Make<T>(params object[] fields) => (T)Make(typeof(T), fields);

        /// <summary>A serialized class as Unity loads it: through its parameterless constructor, or none where it has none.</summary>
        public static object Make(Type type, params object[] fields) =>
            Load(type.GetConstructor(Any & ~BindingFlags.Static, Type.EmptyTypes) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type), fields);

        public static Type Nested(Type outer, string name) => outer.GetNestedType(name, Any);

        static T Load<T>(T o, object[] fields)
        {
            for (int i = 0; i < fields.Length; i += 2) Set(o, (string)fields[i], fields[i + 1]);
            if (o is ISerializationCallbackReceiver r) { r.OnBeforeSerialize(); r.OnAfterDeserialize(); }
            return o;
        }

        /// <summary>Sets a serialized field (or an auto-property's backing field); <paramref name="o"/> a Type sets a static one. An object[] value becomes the field's array or list.</summary>
        public static void Set(object o, string name, object value)
        {
            var type = o as Type ?? o.GetType();
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Any) ?? t.GetField($"<{name}>k__BackingField", Any);
                if (f == null) continue;
                f.SetValue(o is Type ? null : o, Convert(value, f.FieldType));
                return;
            }
            throw new MissingFieldException(type.Name, name);
        }

        static object Convert(object value, Type type)
        {
            if (value is not object[] items || type.IsInstanceOfType(value)) return value;
            if (type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                items.CopyTo(array, 0);
                return array;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in items) list.Add(item);
            return list;
        }

        /// <summary>Puts the content database with these tables where the game loads it from (Resources), drops the previous one and boots.</summary>
        public static void Database(params ContentTableBase[] tables)
        {
            Tables(tables);
            Boot.Start(null, null);
        }

        /// <summary>The same without the boot: a job that has built its scene swaps the tables its game code reads next.</summary>
        public static void Tables(params ContentTableBase[] tables)
        {
            var old = Resources.Load<ContentDatabaseAsset>(ContentDatabaseAsset.ASSET_PATH);
            if (old) foreach (var table in old.Tables) Object.DestroyImmediate(table);
            Resources.Unregister(ContentDatabaseAsset.ASSET_PATH);
            Resources.Register(ContentDatabaseAsset.ASSET_PATH, Asset<ContentDatabaseAsset>("ContentDatabaseAsset", "Tables", tables));
            Set(typeof(ContentDatabaseAsset), "_instance", null);
            // The handler's table cache is cleared at boot too, but tables initialised earlier in the same phase would read the old ones.
            ((IDictionary)typeof(ContentDatabaseHandler).GetField("_cachedTables", Any).GetValue(null)).Clear();
        }
    }
}
