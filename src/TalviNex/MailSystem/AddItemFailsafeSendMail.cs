using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace TalviNex.MailSystem
{
    /// <summary>
    /// Failsafe that adds what fits and sends the rest to the mailbox, in a mail of the catalog named after this
    /// failsafe.
    /// </summary>
    public struct AddItemFailsafeSendMail : IAddItemFailsafe
    {
        public const string CatalogID = nameof(AddItemFailsafeSendMail);

        public bool CancelAddItemIfFailed => false;

        void IAddItemFailsafe.Execute(Inventory inventory, ItemInfo itemInfo, int addedCount, InventoryUtility.NotificationType notification, bool sendMessage)
        {
            var remainedItem = itemInfo.Amount - addedCount;
            if (remainedItem > 0)
                MailBoxData.SendMail(CatalogID, new[] { new ItemDefinitionNameWithAmount(itemInfo.Item.ItemDefinition.name, remainedItem) });
        }
    }
}
