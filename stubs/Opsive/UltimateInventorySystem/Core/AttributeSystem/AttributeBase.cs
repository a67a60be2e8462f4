// Stand-in for Opsive.UltimateInventorySystem.Core.AttributeSystem.AttributeBase (Opsive UIS): a named value on a category, definition or item.
using System;

namespace Opsive.UltimateInventorySystem.Core.AttributeSystem
{
    [Serializable]
    public abstract class AttributeBase
    {
        protected string m_Name;
        public string Name { get => m_Name; set => m_Name = value; }
        public abstract Type GetValueType();
        public abstract object GetValueAsObject();
        public abstract AttributeBase Duplicate();
    }
}
