// Stand-in for Opsive.UltimateInventorySystem.Core.InventoryCollections.IInventory (Opsive UIS): what item collections know of their owner.
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using UnityEngine;

namespace Opsive.UltimateInventorySystem.Core.InventoryCollections
{
    public interface IInventory
    {
        GameObject gameObject { get; }
        ItemUser ItemUser { get; }
        ItemCollection MainItemCollection { get; }
        IReadOnlyList<ItemCollection> ItemCollectionsReadOnly { get; }
        ItemCollection GetItemCollection(string name);
        ItemCollection GetItemCollection(ItemCollectionID id);
        ItemInfo AddItem(ItemInfo itemInfo, ItemStack stackTarget = null);
        ItemInfo RemoveItem(ItemInfo itemInfo);
        int GetItemAmount(ItemDefinition itemDefinition, bool checkInherently = false, bool countStacks = false);
        bool HasItem(ItemInfo itemInfo);
        ItemInfo? CanAddItem(ItemInfo itemInfo, ItemCollection receivingCollection);
        ItemInfo? CanRemoveItem(ItemInfo itemInfo);
    }
}
