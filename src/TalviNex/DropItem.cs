/*
 * A pickup object in the world that shows its item's icon and either the item's name or a
 * localized tooltip, and moves its item into an inventory when picked up. PickupInteraction uses
 * the player inventory for interactors tagged Player and otherwise the inventory under the
 * interactor's root. Pickup then adds the item through a failsafe that receives this GameObject,
 * the success event and the destroy callback.
 */
using System;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.ContentDatabase;
using TalviNex.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex
{
    /// <summary>
    /// 프로젝트 특성으로 인해 예외적인 처사를 가하는 아이템 오브젝트
    /// </summary>
    public class DropItem : ItemObject
    {
        /// <summary>
        /// Holds the name of the _icon field as a string.
        /// </summary>
        public const string NAMEOF_ICON = "_icon";
        
        // -- Serialize Fields --
        [SerializeField] private SpriteRenderer _icon;
        [SerializeField] private TMP_Text _itemNameText;
        [SerializeField] private bool _useItemName;
        [SerializeField] private LocalizedString _tooltipString;
        [SerializeField] private LocalizedString _notEnoughSlotMessage;
        /// <summary>
        /// When set, pickup uses the story-item failsafe instead of the drop-item one.
        /// </summary>
        [SerializeField] private bool _checkIsStoryItem;

        [SerializeField] public UnityEvent _onGetItemSucceed = new UnityEvent();
        // -- ~Fields   --

        private Action _beforeDestroyCallback;

        /// <summary>
        /// Shows the current item once the object starts; call UpdateVisual again after changing
        /// the item.
        /// </summary>
        private void Start()
        {
            UpdateVisual();
        }
        // -- Public Methods --
        public void SetBeforeDestroyCallback(Action callback)
        {
            // Replaces any earlier callback; it is only passed on to the failsafe at pickup time.
            _beforeDestroyCallback = callback;
        }
        public void PickupInteraction(GameObject interactor, string label)
        {
            Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory playerInventory;
            if (interactor.CompareTag("Player"))
            {
                playerInventory = InventorySystemManager.GetInventoryIdentifier(InventoryUtility.INVENTORY_ID_PLAYER).Inventory;
            }
            else
            {
                // Any other interactor must have an Inventory somewhere under its root transform.
                playerInventory = interactor.transform.FindRootTransformWithException().GetComponentInChildren<Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory>();
            }
            Pickup(playerInventory);
        }
        // -- ~Methods --
        // -- Private Methods --
        private void Pickup(Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory inventory)
        {
            if (!_checkIsStoryItem)
                InventoryUtility.AddItemWithFailsafe(inventory, m_ItemInfo, new AddItemFailsafeDropItem(gameObject, _onGetItemSucceed, _beforeDestroyCallback), null, InventoryUtility.NotificationType.Default, true);
            else
                InventoryUtility.AddItemWithFailsafe(inventory, m_ItemInfo, new AddItemFailsafeStoryItem(gameObject, _onGetItemSucceed, _beforeDestroyCallback), null, InventoryUtility.NotificationType.Default, true);
        }
        public void UpdateVisual()
        {
            var item = m_ItemInfo.Item;
            // With no item the icon sprite is cleared.
            _icon.sprite = item != null ? InventoryPredefinedRule.Default.GetItemIcon(item) : null;
            if (_itemNameText)
            {
                // The name label is optional; when present it shows either the item's name or the
                // tooltip string, whatever the item is.
                if (_useItemName)
                {
                    _itemNameText.text = item != null ? InventoryPredefinedRule.Default.GetItemName(item) : string.Empty;
                }
                else
                {
                    _itemNameText.text = _tooltipString.GetLocalizedString();
                }
            }
        }
        // -- ~Methods --
    }
}
