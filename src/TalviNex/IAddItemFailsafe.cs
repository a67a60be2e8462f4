/*
 * Interface with a flag and an Execute method taking the inventory, item info, added count,
 * notification type and a send-message flag; implementers decide the behaviour.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace TalviNex
{
    public interface IAddItemFailsafe
    {
        bool CancelAddItemIfFailed { get; }
        
        void Execute(
            Inventory inventory, ItemInfo itemInfo, int addedCount, InventoryUtility.NotificationType notification, bool sendMessage
        );
    }
}
