// Stand-in for Opsive.UltimateInventorySystem.Core.DataStructures AttributeInfo and ItemCategoryWithString (Opsive UIS); only named as value types by the NodeCanvas AOT lists.
using System;

namespace Opsive.UltimateInventorySystem.Core.DataStructures
{
    [Serializable]
    public struct AttributeInfo
    {
        public string Name;
    }

    [Serializable]
    public struct ItemCategoryWithString
    {
        public ItemCategory ItemCategory;
        public string Value;
    }
}
