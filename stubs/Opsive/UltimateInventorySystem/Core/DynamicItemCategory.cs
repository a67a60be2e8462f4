// Stand-in for Opsive.UltimateInventorySystem.Core DynamicItemCategory, InventoryObjectType and Relation (Opsive UIS); only named as value types by the NodeCanvas AOT lists.
using System;

namespace Opsive.UltimateInventorySystem.Core
{
    [Serializable]
    public struct DynamicItemCategory
    {
        public ItemCategory Value;
    }

    public enum InventoryObjectType
    {
        ItemCategory,
        ItemDefinition,
        Item,
        Currency,
        CraftingRecipe
    }

    public enum Relation
    {
        None,
        Parent,
        Child,
        Sibling
    }
}
