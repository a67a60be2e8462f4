// Stand-in for Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<T> (Opsive UIS): a typed attribute value.
using System;

namespace Opsive.UltimateInventorySystem.Core.AttributeSystem
{
    [Serializable]
    public class Attribute<T> : AttributeBase
    {
        protected T m_OverrideValue;

        public Attribute() { }
        public Attribute(string name, T value = default)
        {
            m_Name = name;
            m_OverrideValue = value;
        }

        public T Value => m_OverrideValue;
        public T OverrideValue => m_OverrideValue;
        public T GetValue() => m_OverrideValue;
        /// <summary>
        /// Both flags are ignored in this stub: the value is just stored and nothing is notified.
        /// </summary>
        public void SetOverrideValue(T value, bool setVariantTypeToOverride = true, bool notify = true) => m_OverrideValue = value;

        public override Type GetValueType() => typeof(T);
        public override object GetValueAsObject() => m_OverrideValue;
        public override AttributeBase Duplicate() => new Attribute<T>(m_Name, m_OverrideValue);
    }
}
