// Stand-in for Opsive.UltimateInventorySystem.Core.AttributeSystem.AttributeCollection (Opsive UIS): attributes by name.
using System;
using System.Collections.Generic;

namespace Opsive.UltimateInventorySystem.Core.AttributeSystem
{
    [Serializable]
    public class AttributeCollection
    {
        private readonly List<AttributeBase> m_Attributes = new List<AttributeBase>();

        public int Count => m_Attributes.Count;
        public AttributeBase this[int index] => m_Attributes[index];

        public AttributeBase GetAttribute(string name)
        {
            foreach (var a in m_Attributes) if (a.Name == name) return a;
            return null;
        }

        public void SetAttribute(AttributeBase attribute)
        {
            if (attribute == null) return;
            var i = m_Attributes.FindIndex(a => a.Name == attribute.Name);
            if (i >= 0) m_Attributes[i] = attribute; else m_Attributes.Add(attribute);
        }

        public bool RemoveAttribute(string name) => m_Attributes.RemoveAll(a => a.Name == name) > 0;

        public static bool TryGetValue<T>(AttributeBase attribute, out T value)
        {
            if (attribute != null && attribute.GetValueAsObject() is T t) { value = t; return true; }
            if (attribute != null && attribute.GetValueAsObject() == null && !typeof(T).IsValueType && typeof(T).IsAssignableFrom(attribute.GetValueType())) { value = default; return true; }
            value = default;
            return false;
        }

        public List<AttributeBase>.Enumerator GetEnumerator() => m_Attributes.GetEnumerator();
        /// <summary>
        /// Empty in this stub, unlike the Opsive collection, which serializes its attributes; here
        /// they exist only in the in-memory list.
        /// </summary>
        public void Serialize() { }
        public void Deserialize() { }
    }
}
