/*
 * Two failsafe strategies that run after an inventory add, both driven by how much of the
 * requested amount did not fit. Each holds the world object that carried the item, a success event
 * and an optional callback that runs before destruction. The drop variant keeps what fit, spawns
 * the leftover as a new item object and always destroys the source. The story variant keeps the
 * source object alive whenever anything is left over, so the item can be picked up again.
 */
using System;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

namespace TalviNex
{
    public struct AddItemFailsafeDropItem : IAddItemFailsafe
    {
        private GameObject _gameObject;
        private UnityEvent  _onGetItemSucceed;
        private Action _onBeforeDestroy;

        /// <summary>
        /// Returned as false, unlike the story variant, so a shortfall is handled in Execute by
        /// dropping the leftover instead of rejecting the add.
        /// </summary>
        public bool CancelAddItemIfFailed => false;

        public AddItemFailsafeDropItem(GameObject gameObject, UnityEvent onGetItemSucceed, Action onBeforeDestroy = null)
        {
            _gameObject = gameObject;
            _onGetItemSucceed = onGetItemSucceed;
            _onBeforeDestroy = onBeforeDestroy;
        }

        void IAddItemFailsafe.Execute(Inventory inventory, ItemInfo itemInfo, int addedCount, InventoryUtility.NotificationType notification, 
            bool sendMessage)
        {
            // Leftover is the requested amount minus what was stored, e.g. picking up 5 with room
            // for 3 leaves 2 to spawn at the inventory owner's position.
            var remainedItem = itemInfo.Amount - addedCount;
            if (remainedItem > 0) {
                ItemObjectFactory.CreateItemObject(new ItemInfo(itemInfo, remainedItem), inventory.gameObject.transform.position, Vector3.zero, null);
                
                var localizedMessage = new LocalizedString("UI", "SM_NotEnoughSlot");
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Default, new SystemMessageFormat(localizedMessage.GetLocalizedString()));
            }
            // Succeed to Get item
            else {
                _onGetItemSucceed?.Invoke();
            }
            
            //Destroy Gameobject
            _onBeforeDestroy?.Invoke();
            UnityEngine.Object.Destroy(_gameObject);
        }
    }
    
    public struct AddItemFailsafeStoryItem : IAddItemFailsafe
    {
        private GameObject _gameObject;
        private UnityEvent  _onGetItemSucceed;
        private Action _onBeforeDestroy;

        public bool CancelAddItemIfFailed => true;
        
        public AddItemFailsafeStoryItem(GameObject gameObject, UnityEvent onGetItemSucceed, Action onBeforeDestroy = null)
        {
            _gameObject = gameObject;
            _onGetItemSucceed = onGetItemSucceed;
            _onBeforeDestroy = onBeforeDestroy;
        }

        void IAddItemFailsafe.Execute(Inventory inventory, ItemInfo itemInfo, int addedCount, InventoryUtility.NotificationType notification, bool sendMessage)
        {
            var remainedItem = itemInfo.Amount - addedCount;
            // On a shortfall only the message is shown and the source object is not destroyed, so
            // the item stays in the world.
            if (remainedItem > 0) {
                var localizedMessage = new LocalizedString("UI", "SM_NotEnoughSlot");
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Default,
                    new SystemMessageFormat(localizedMessage.GetLocalizedString()));
            }
            // Succeed to Get item
            else {
                _onGetItemSucceed?.Invoke();
                _onBeforeDestroy?.Invoke();
                UnityEngine.Object.Destroy(_gameObject);
            }
        }
    }
}
