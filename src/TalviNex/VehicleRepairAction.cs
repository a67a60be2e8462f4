/*
 * Repairs the user's vehicle with an item. TryRecover finds the vehicle under the user's root
 * transform, plays the item's repair effect and restores its RepairDurability. Only when that
 * succeeds does UpdateInventory consume one item and refresh the inventory UI. A missing vehicle,
 * or one already at full durability, posts a localized system message and leaves the item
 * untouched.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace TalviNex
{
    public class VehicleRepairAction : ItemAction
    {
        /// <summary>
        /// String table and entry keys for the two refusal messages.
        /// </summary>
        private const string TABLE_UI = "UI";
        private const string EMPTY_VEHICLE_KEY = "SM_CanNotUseNow_EmptyVehicle";
        private const string MAX_VEHICLE_DURABILITY_KEY = "SM_CanNotUseNow_MaxVehicleDuravility";

        public VehicleRepairAction()
        {
            m_Name = "VehicleRepair";
        }

        protected override bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            return true;
        }

        protected override void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            if (!TryRecover(itemInfo, itemUser))
            {
                return;
            }
            
            UpdateInventory(itemInfo);
        }
        
        private bool TryRecover(ItemInfo itemInfo, ItemUser itemUser)
        {
            Transform _tfUser = itemUser.transform.FindRootTransformWithException();
            // Includes inactive children, and a missing controller yields a null vehicle through
            // the null-conditional.
            IVehicle vehicle = _tfUser.GetComponentInChildren<VehicleController>(true)?.Vehicle;
            if (vehicle == null)
            {
                NotificationCenter.Notify(
                    NotificationPath.SystemMessage, Priority.Urgent,
                    new SystemMessageFormat(
                        LocalizationSettings.StringDatabase.GetLocalizedString(TABLE_UI, EMPTY_VEHICLE_KEY)
                    )
                );
                return false;
            }

            // Approximately treats a tiny float gap as full, so a max of 100 with a current of
            // 99.99999 already counts as repaired.
            if (Mathf.Approximately(vehicle.MaxValue, vehicle.CurrentValue))
            {
                NotificationCenter.Notify(
                    NotificationPath.SystemMessage, Priority.Urgent,
                    new SystemMessageFormat(
                        LocalizationSettings.StringDatabase.GetLocalizedString(TABLE_UI, MAX_VEHICLE_DURABILITY_KEY)
                    )
                );
                return false;
            }

            GameObject fxPrefab = itemInfo.Item.GetAttribute<Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<GameObject>>(
                    "RepairFX", true).GetValue();
            // The effect plays only when the item's RepairFX attribute holds a prefab, and it is
            // given the user's root transform.
            if (fxPrefab)
            {
                EffectManager.PlayEffect(fxPrefab, _tfUser);
            }
            
            int repairDurability = itemInfo.Item.GetAttribute<Opsive.UltimateInventorySystem.Core.AttributeSystem.Attribute<int>>(
                    "RepairDurability", true).GetValue();
            vehicle.Recover(repairDurability);

            return true;
        }

        private void UpdateInventory(ItemInfo itemInfo)
        {
            InventoryUIController inventoryUIController = UIManager.GetRootUI("DefaultUI").GetUIController<InventoryUIController>();
            
            // Removes a single item through an inline one-amount item info, leaving the caller's
            // itemInfo unchanged.
            itemInfo.ItemCollection?.RemoveItem((1, itemInfo));
            Debug.Log("[아이템 소모] '" + itemInfo.Item.name + "' 사용");

            inventoryUIController.Refresh();
            inventoryUIController.Cancel();
        }
    }
}
