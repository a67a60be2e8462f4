// Stand-in for ES3Internal (Easy Save 3 internals): turning values into JSON and back with Unity's field rules (public or [SerializeField] fields), handing on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace ES3Internal
{
    public static class ES3IO
    {
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            Converters = { new UnityObjectConverter() }
        });

        public static string TypeName(Type type) => type.FullName + "," + type.Assembly.GetName().Name;

        public static Type ResolveType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var t = Type.GetType(name);
            if (t != null) return t;
            var typeName = name.Substring(0, Math.Max(0, name.LastIndexOf(',')));
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = asm.GetType(typeName)) != null) return t;
            return null;
        }

        public static JToken ToToken(object value, Type declared) =>
            value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);

        public static object FromToken(JToken token, Type type) =>
            token == null || token.Type == JTokenType.Null ? (type.IsValueType ? Activator.CreateInstance(type) : null) : token.ToObject(type, serializer);

        class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                        if (f.IsPublic || f.IsDefined(typeof(UnityEngine.SerializeField)) || f.IsDefined(typeof(UnityEngine.SerializeReference)) || f.IsDefined(typeof(JsonPropertyAttribute)))
                            members.Add(f);
                    }
                }
                return members;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var props = base.CreateProperties(type, memberSerialization);
                foreach (var p in props) { p.Readable = true; p.Writable = true; }
                return props.GroupBy(p => p.PropertyName).Select(g => g.First()).ToList();
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                return c;
            }
        }

        /// <summary>
        /// Fields holding a UnityEngine.Object are written as null and left as they were on load in
        /// this stub, while Easy Save 3 saves such fields as references.
        /// </summary>
        class UnityObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(UnityEngine.Object).IsAssignableFrom(objectType);
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer s) => writer.WriteNull();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
            {
                JToken.Load(reader);
                return existingValue;
            }
        }
    }
}
