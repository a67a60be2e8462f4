/*
 * Moves an item from the player's equipment back into the main item collection. Broomsticks may
 * only be unequipped while the player's VehicleDriver is present and not mounted, and every other
 * item is always allowed. A failed unequip posts the system message named by
 * FailureSystemMessageKey and logs an error, while success needs no further work here.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
    /// <summary>
    /// <see cref="InventoryUtility.PlayerEquipment"/>에 장착 된 상태로 인벤토리에 보유하고 있는 장비를 해제합니다.
    /// </summary>
    public class UnequipAction : ItemAction
    {
        /// <summary>
        /// Key passed to StringTableResources.GetSystemMessage for the failure notice; it is public
        /// so each action instance can set its own.
        /// </summary>
        public string FailureSystemMessageKey = "NotEnoughSlot";

        protected override bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            if (InventoryUtility.IsBroomstick(itemInfo))
            {
                GameObject player = PlayerCharacterFinder.GameObject;
                VehicleDriver pilot = player.GetComponentInChildren<VehicleDriver>(true);
                return pilot && !pilot.IsMounted;
            }

            return true;
        }

        protected override void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            if (!InventoryUtility.PlayerEquipment.TryUnequip(itemInfo, InventoryUtility.PlayerInventory.MainItemCollection))
            {
                NotificationCenter.Notify(
                    NotificationPath.SystemMessage, Priority.Urgent,
                    new SystemMessageFormat(
                        StringTableResources.GetSystemMessage(
                            FailureSystemMessageKey
                        )
                    )
                );

                Debug.LogError($"[{nameof(UnequipAction)}] 장비 해제 실패... ({itemInfo})");
                return;
            }
        }
    }
}
