/*
 * Limits a fixed-size item collection so that each slot holds at most a per-definition stack size,
 * which subclasses supply. CanAddItem picks a slot and clamps the amount, so it can return a
 * partial add. CanRemoveItem picks which stack to take from when none is given. Initialize must
 * run before any removal that names no collection, because that path reads the inventory that
 * Initialize stores.
 */
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;

namespace TalviNex
{
    public abstract class FixedSizeItemCollectionStackSizeRestrictionBase : IItemRestriction
    {
        private bool _isInitialized;
        private Inventory _inventory;

        public abstract int GetMaxStackSize(ItemDefinition item);
        
        public void Initialize(IInventory inventory, bool force)
        {
            // Setup is skipped only when this restriction is already initialised for the same
            // inventory and the call is not forced.
            if (_isInitialized && !force && inventory == _inventory) {
                return;
            }
            _inventory = (Inventory)inventory;
            _isInitialized = true;
        }
        
        public ItemInfo? CanAddItem(ItemInfo itemInfo, ItemCollection receivingCollection)
        {
            // Room in one stack is zero if the stack holds another item. Otherwise it is the
            // incoming amount capped by the space left, e.g. max 10, stack 7, incoming 5 gives 3.
            // A full or overfilled stack yields zero or less.
            int GetStackableAmount(ItemStack stack, ItemInfo br, int maxStackSize)
            {
                if (stack.Item != null && stack.Item.ID != br.Item.ID) {
                    return 0;
                }
                
                var amount = br.Amount;
                if (stack.Amount + br.Amount > maxStackSize) {
                    amount = maxStackSize - stack.Amount;
                }
                return amount;
            }

            var maxStackSize = GetMaxStackSize(itemInfo.Item.ItemDefinition);
            // Other collection types are not restricted and get the request back unchanged.
            if (!(receivingCollection is FixedSizeItemCollection collection)) {
                return itemInfo;
            }
            
            //Add to new Slot
            if (itemInfo.ItemStack == null) {
                ItemStack emptyStack = null;
                var emptyStackAmountToAdd = 0;
                // Scans in collection order. The first matching non-empty stack with room wins at
                // once. The first empty slot with room is kept only as a fallback, so a matching
                // stack later in the list still beats an earlier empty slot.
                foreach (var stack in collection.GetAllItemStacks()) {
                    var amountToAdd = GetStackableAmount(stack, itemInfo, maxStackSize);
                    if (amountToAdd <= 0) {
                        continue;
                    }
                    
                    //Choose the backmost empty slot
                    if (stack.Item == null && emptyStack == null) {
                        emptyStack = stack;
                        emptyStackAmountToAdd = amountToAdd;
                    }
                        
                    //Choose the backmost not empty slot. If there is no one, add on empty slot if found.  
                    if (stack.Item != null) {
                        return new ItemInfo(new ItemAmount(itemInfo.Item, amountToAdd), receivingCollection, stack);
                    }
                }
                
                //You did not found any stackable slot. Return an empty slot. 
                if (emptyStack != null) {
                    return new ItemInfo(new ItemAmount(itemInfo.Item, emptyStackAmountToAdd), receivingCollection, emptyStack);
                }
            }
            //Add to the Stack Slot
            else {
                var amountToAdd = GetStackableAmount(itemInfo.ItemStack, itemInfo, maxStackSize);
                if (amountToAdd > 0) {
                    return new ItemInfo(new ItemAmount(itemInfo.Item, amountToAdd), receivingCollection, itemInfo.ItemStack);
                }
            }
            
            // Null when no slot has room, or when the given stack holds a different item or is
            // full.
            return null;
        }

        public ItemInfo? CanRemoveItem(ItemInfo itemInfo)
        {
            if (itemInfo.ItemStack != null && itemInfo.ItemStack.Item != null) {
                // With an explicit occupied stack, removes up to what that stack holds, e.g.
                // asking for 6 from a stack of 4 gives 4.
                return new ItemInfo(itemInfo, Mathf.Min(itemInfo.Amount, itemInfo.ItemStack.Amount));
            }
            
            var itemCollection = itemInfo.ItemCollection ?? _inventory.MainItemCollection;
            ItemStack FindBackmostItemStack() {
                var maxStackSize = GetMaxStackSize(itemInfo.Item.ItemDefinition);
                ItemStack backmostEmptyItemStack = null;
                ItemStack backmostFilledItemStack = null;
                // Walks from the back. The first partly filled stack of this item ends the search,
                // and a full one is kept only as a fallback, e.g. max 10 with stacks 10, 4, 10
                // picks the 4.
                foreach (var stack in itemCollection.GetAllItemStacks().Reverse()) {
                    if (stack.Item != null && stack.Item.ID == itemInfo.Item.ID && 
                        backmostFilledItemStack == null) {
                        if (stack.Amount < maxStackSize) {
                            backmostFilledItemStack = stack;
                        }
                        else if (backmostEmptyItemStack == null && stack.Amount >= maxStackSize) {
                            backmostEmptyItemStack = stack;
                        }
                    }
                }
                return backmostFilledItemStack ?? backmostEmptyItemStack;
            }
            
            var itemStack = FindBackmostItemStack();
            if (itemStack != null) {
                return new ItemInfo(new ItemAmount(itemInfo.Item, Mathf.Min(itemInfo.Amount, itemStack.Amount)), itemCollection, itemStack);
            }
            
            return null;
        }
    }
}
