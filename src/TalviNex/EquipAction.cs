using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;

namespace TalviNex
{
    // The counterpart of UnequipAction: equips an item of the bag into its slot of InventoryUtility.PlayerEquipment
    // (the inventory page offers it through the "EquipAction" item action set for items of the Equippable category).
    public class EquipAction : ItemAction
    {
        public string FailureSystemMessageKey = "NotEnoughSlot";

        protected override bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            var equipment = InventoryUtility.PlayerEquipment;
            return equipment && equipment.TryGetSuitableSlotByItem(itemInfo, out _);
        }

        protected override void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            if (!InventoryUtility.PlayerEquipment.TryEquip(itemInfo))
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Urgent,
                    new SystemMessageFormat(StringTableResources.GetSystemMessage(FailureSystemMessageKey)));
        }
    }
}
