/*
 * A catalog registry over the player's item collection. An item is listed only while that
 * collection holds it. A location is valid only when it points at this collection and at a stack
 * the collection contains.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TalviNex
{
    public sealed class PlayerCatalogItemRegistry : ICatalogItemRegistry
    {
        ItemCollection _playerItemRegistry;
        #region ICatalogItemRegistry


        public IEnumerable<ItemInfo> ItemInfos { get; }

        #endregion
        #region Constructor
        public PlayerCatalogItemRegistry(ItemCollection playerItemRegistry)
        {
            _playerItemRegistry = playerItemRegistry;
        }
        #endregion

        #region Behaviour
        /// <summary>
        /// Unlike the merchant registry, there is no catalog data here, so an item that is no
        /// longer held is not listed.
        /// </summary>
        public bool IsListed(Item item) => _playerItemRegistry.HasItem(item, true);
        /// <summary>
        /// The stack check runs only when the collection matches.
        /// </summary>
        public bool VerifyItemLocation(ItemLocation location)
        {
            var isItemCollectionMatched = _playerItemRegistry.Equals(location.ItemCollection);
            var isItemStackMatched = isItemCollectionMatched && _playerItemRegistry.ContainsItemStack(location.ItemStack);
            return isItemCollectionMatched && isItemStackMatched;
        }
        #endregion
    }
}
