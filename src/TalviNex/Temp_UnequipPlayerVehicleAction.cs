/*
 * Unequips through InventoryUtility.TryUnequipBroomstick using the player's equipment and main
 * collection. On failure it logs and skips the UI refresh; on success it refreshes the inventory
 * UI.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using System;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Player가 탑승 중이 아닐 때 장착되어 있는 빗자루를 해제합니다.
    /// </summary>
    [Obsolete("이 액션 대신 장비 기능에 관련 된 액션으로 변경되어야 합니다.")]
    public class Temp_UnequipPlayerVehicleAction : ItemAction
    {
        protected override bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            GameObject player = PlayerCharacterFinder.GameObject;
            // Searches inactive children too, so a disabled VehicleDriver still counts, and having
            // none makes the action unavailable.
            VehicleDriver pilot = player.GetComponentInChildren<VehicleDriver>(true);
            return pilot && !pilot.IsMounted;
        }

        protected override void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            if (!InventoryUtility.TryUnequipBroomstick(InventoryUtility.PlayerEquipment, InventoryUtility.PlayerInventory.MainItemCollection))
            {
                Debug.LogError("[Temp_UnequipPlayerVehicleAction] 장비 해제 실패...");
                return;
            }

            UIManager.GetRootUI("DefaultUI").GetUIController<InventoryUIController>().Refresh();
        }
    }
}
