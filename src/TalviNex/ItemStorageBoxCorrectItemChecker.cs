/*
 * Checks whether a storage box holds exactly a required number of items, matched either by item
 * category or by item definition, and raises a serialized event when it does. Counts come from
 * ItemStorageBoxCache, keyed by the box's StorageID. ReturnItem separately hands the box's whole
 * main collection and the player's main collection to InventoryUtility.GiveAllItems.
 */
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class ItemStorageBoxCorrectItemChecker : MonoBehaviour
    {
        [SerializeField]
        private ItemStorageBox _itemStorageBox;

        [SerializeField]
        private bool _useItemCategory;

        [SerializeField]
        [ShowIf(nameof(_useItemCategory))]
        private ItemCategory _requiredCategory;

        [SerializeField]
        [HideIf(nameof(_useItemCategory))]
        private ItemDefinition _requiredItemDefinition;

        [SerializeField]
        private int _requiredQuantity = 1;

        [SerializeField]
        private UnityEvent _onCheckHasCorrectItem;
        /// <summary>
        /// Forwards subscriptions to the serialized UnityEvent, so code listeners and inspector
        /// listeners share one invocation list.
        /// </summary>
        public event UnityAction OnCheckHasCorrectItem
        {
            add => _onCheckHasCorrectItem.AddListener(value);
            remove => _onCheckHasCorrectItem.RemoveListener(value);
        }

        public bool HasCorrectItem()
        {
            // _useItemCategory picks which of the two inspector fields is used; the other one is
            // ignored even if it is set.
            var hasItemCount = _useItemCategory ?
                ItemStorageBoxCache.GetItemCount(_itemStorageBox.StorageID, _requiredCategory) :
                ItemStorageBoxCache.GetItemCount(_itemStorageBox.StorageID, _requiredItemDefinition);
            // Exact match, not a minimum: with _requiredQuantity 1, a box holding 2 matching items
            // returns false.
            return _requiredQuantity == hasItemCount;
        }

        public void ReturnItem()
        {
            var playerItemCollection = InventorySystemManager.GetInventoryIdentifier(InventoryUtility.INVENTORY_ID_PLAYER).Inventory.MainItemCollection;
            var storageBoxItemCollection = _itemStorageBox.Inventory.MainItemCollection;
            InventoryUtility.GiveAllItems
            (
                storageBoxItemCollection,
                playerItemCollection,
                InventoryUtility.NotificationType.Default
            );
        }
        
        public void InvokeHasCorrectItemEvent()
        {
            if (HasCorrectItem())
            {
                _onCheckHasCorrectItem?.Invoke();
            }
        }
    }
}
