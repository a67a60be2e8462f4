/*
 * Holds what the storage box UI needs: the user's inventory, the storage inventory, the callbacks
 * for closing, putting in and putting out, and an item predicate named DisableFilter. The
 * constructor copies each argument into its public field without checking for null.
 */
using System;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace TalviNex
{
    public class ItemStorageBoxUIData : IUIData
    {
        public Inventory UserInventory;
        public Inventory StorageInventory;
        
        public Action CloseCallback;
        public Action PutInCallback;
        public Action PutOutCallback;
        public Func<Item, bool> DisableFilter;

        public ItemStorageBoxUIData(Inventory userInventory, Inventory storageInventory, Action closeCallback, Action putInCallback,  Action putOutCallback, Func<Item, bool> disableFilter)
        {
            UserInventory = userInventory;
            StorageInventory = storageInventory;
            CloseCallback = closeCallback;
            PutInCallback = putInCallback;
            PutOutCallback = putOutCallback;
            DisableFilter = disableFilter;
        }
    }
}
