/*
 * Acts as a fallback for adding items: when fewer items than requested reached the inventory, it
 * looks up a cached storage box by its id and adds the item there, with notifications switched to
 * their storage forms. If the id isn't cached, nothing happens.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace TalviNex
{
    public readonly struct AddItemFailsafeSendStorageBox : IAddItemFailsafe
    {
        /// <summary>
        /// Key looked up in ItemStorageBoxCache on each Execute; set only by the constructor.
        /// </summary>
        private readonly string _storageId;

        public bool CancelAddItemIfFailed => true;

        public AddItemFailsafeSendStorageBox(string storageId)
        {
            _storageId = storageId;
        }
        void IAddItemFailsafe.Execute(Inventory inventory, ItemInfo itemInfo, int addedCount, InventoryUtility.NotificationType notification, bool sendMessage)
        {
            // A full add needs no fallback: with Amount 5, addedCount 5 returns here, while
            // addedCount 3 goes on.
            if (addedCount >= itemInfo.Amount)
                return;

            if (ItemStorageBoxCache.TryGetValue(_storageId, out var itemStorageBox))
            {
                // The player's notifications become the storage ones, the storage ones stay, and
                // None stays None.
                notification = notification switch
                {
                    InventoryUtility.NotificationType.Default or InventoryUtility.NotificationType.Storage => InventoryUtility.NotificationType.Storage,
                    InventoryUtility.NotificationType.Default_NoKeyGuide or InventoryUtility.NotificationType.Storage_NoKeyGuide => InventoryUtility.NotificationType.Storage_NoKeyGuide,
                    _ => InventoryUtility.NotificationType.None
                };
                // The item info is passed as received, with its original Amount.
                InventoryUtility.AddItem(itemStorageBox.Inventory, itemInfo, null, notification, sendMessage: sendMessage);
            }
        }
    }
}
