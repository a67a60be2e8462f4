// Stand-in for Opsive.Shared.Utility.Serialization (Opsive shared): an object's fields kept as typed JSON (Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Opsive.Shared.Utility
{
    public enum MemberVisibility
    {
        None,
        Public,
        AllPublic,
        All
    }

    [Serializable]
    public class Serialization
    {
        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.Namespace != null && objectType.Namespace.StartsWith("System")) return base.GetSerializableMembers(objectType);
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                            members.Add(f);
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo) property.Readable = property.Writable = true;
                return property;
            }
        }

        private class UnityObjectConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(UnityEngine.Object).IsAssignableFrom(objectType);
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteNull();
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                reader.Skip();
                return null;
            }
        }

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings {
            TypeNameHandling = TypeNameHandling.All,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ContractResolver = new FieldResolver(),
            Converters = { new UnityObjectConverter() },
        };

        public string Data;

        public static Serialization Serialize(object obj) => new Serialization { Data = JsonConvert.SerializeObject(obj, s_Settings) };

        /// <summary>
        /// Both serializeUnityObjects and visibility are ignored in this stub, which writes every
        /// field not marked NonSerialized and always stores Unity object references as null,
        /// whereas the Opsive class uses these arguments to choose members and keep Unity object
        /// references.
        /// </summary>
        public void Serialize(object obj, bool serializeUnityObjects, MemberVisibility visibility = MemberVisibility.Public) => Data = JsonConvert.SerializeObject(obj, s_Settings);

        public object DeserializeFields(MemberVisibility visibility = MemberVisibility.Public)
        {
            if (string.IsNullOrEmpty(Data)) return null;
            try { return JsonConvert.DeserializeObject(Data, s_Settings); }
            catch (JsonException) { return null; }
        }
    }
}
