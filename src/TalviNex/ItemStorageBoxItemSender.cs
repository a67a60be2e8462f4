/*
 * Moves item data between an ItemStorageBox inventory and other listeners. Enabling the component
 * empties the box's main collection. Disabling it, or calling SendItemInfoInItemStorage, passes
 * every item info in the inventory to the configured event. Items sent in are added by a coroutine
 * that waits until the box has an inventory with a main collection.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class ItemStorageBoxItemSender : MonoBehaviour
    {
        [SerializeField] private ItemStorageBox _itemStorageBox = null;
        [SerializeField] private UnityEvent<IReadOnlyList<ItemInfo>> _sendItemInfo = null;

        private void OnEnable()
        {
            // The inventory can still be null when the component is enabled; in that case nothing
            // is cleared.
            if (_itemStorageBox.Inventory == null)
            {
                return;
            }
            // 바로 가져가지 못하도록 아이템 정보 모두 지움
            _itemStorageBox.Inventory.MainItemCollection.RemoveAll(true);
        }
        private void OnDisable()
        {
            SendItemInfoInItemStorage();
        }

        public void SendItemInfoInItemStorage()
        {
            var allItems = _itemStorageBox.Inventory.AllItemInfos;
            _sendItemInfo.Invoke(allItems);
        }
        public void SendItemInfoToItemStorage(ItemInfo itemInfo)
        {
            StartCoroutine(SendItemInfoAfterInventoryIsActive(itemInfo));
        }
        /// <summary>
        /// Running as a coroutine lets items be handed over before the box's inventory exists; it
        /// ends at once if no box is assigned.
        /// </summary>
        private IEnumerator SendItemInfoAfterInventoryIsActive(ItemInfo itemInfo)
        {
            if (_itemStorageBox == null)
            {
                yield break;
            }

            // 아이템 스토리지 박스의 Inventory가 활성화될떄까지 기다림
            yield return new WaitUntil(() => _itemStorageBox.Inventory != null && _itemStorageBox.Inventory.MainItemCollection != null);

            // 아이템 넣음
            _itemStorageBox.Inventory.MainItemCollection.AddItem(itemInfo);
        }
    }
}
