/*
 * Pairs an inventory ItemCollection with one ItemStack so the pair can serve as an equatable value
 * identifying where an item sits. It can be built from both parts, from a stack alone (taking the
 * stack's own collection) or from an ItemInfo. It converts back to an ItemInfo carrying either the
 * stack's full amount or a caller-chosen amount.
 */
using System;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;
using Item = Opsive.UltimateInventorySystem.Core.Item;

namespace TalviNex
{
    public struct ItemLocation : IEquatable<ItemLocation>
    {
        public ItemCollection ItemCollection { get; }
        public ItemStack ItemStack { get; }

        public ItemLocation(ItemCollection itemCollection, ItemStack itemStack)
        {
            ItemCollection = itemCollection;
            ItemStack = itemStack;
        }

        /// <summary>
        /// Reads itemStack.ItemCollection directly, so passing a null stack throws here.
        /// </summary>
        public ItemLocation(ItemStack itemStack)
        {
            ItemCollection = itemStack.ItemCollection;
            ItemStack = itemStack;
        }
        
        public ItemLocation(ItemInfo itemInfo)
        {
            ItemCollection = itemInfo.ItemCollection;
            ItemStack = itemInfo.ItemStack;
        }

        

        /// <summary>
        /// GetItem and CreateItemInfo dereference ItemStack unchecked, so a default ItemLocation
        /// fails there; this check guards them.
        /// </summary>
        public bool IsValid() => ItemCollection != null && ItemStack != null && ItemStack.Item != null;

        public Item GetItem() => ItemStack.Item;

        public ItemInfo? GetItemInfo()
        {
            // Only the stack is checked; ItemCollection may still be null in the result.
            if (ItemStack is null) return null;

            return new ItemInfo(ItemStack.ItemAmount, ItemCollection, ItemStack);
        }

        public ItemInfo CreateItemInfo(int amount)
        {
            // The amount is used as given and is not compared against the stack's amount.
            return new ItemInfo(
                new ItemAmount(ItemStack.Item, amount)
                , ItemCollection
                , ItemStack);
        }

        public bool Equals(ItemLocation other) =>
            Equals(ItemCollection, other.ItemCollection) && Equals(ItemStack, other.ItemStack);

        public override bool Equals(object obj) => obj is ItemLocation other && Equals(other);

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by 397 keeps swapped pairs from hashing alike; null members count as
                // 0, so a default location hashes to 0.
                return ((ItemCollection != null ? ItemCollection.GetHashCode() : 0) * 397) ^
                       (ItemStack != null ? ItemStack.GetHashCode() : 0);
            }
        }

        public static bool operator ==(ItemLocation left, ItemLocation right) => left.Equals(right);

        public static bool operator !=(ItemLocation left, ItemLocation right) => !left.Equals(right);
    }
}
