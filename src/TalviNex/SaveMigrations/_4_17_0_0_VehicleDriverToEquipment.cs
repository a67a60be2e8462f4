/*
 * Moves the player's broomstick from the vehicle driver inventory save into the equipment
 * inventory save. It takes the first item with a positive amount from the vehicle inventory. If
 * the equipment save is missing, it creates one with that item as its only entry; otherwise it
 * replaces the item in the slot named Broomstick, finding the slot index through a snapshot of the
 * slot layout. The vehicle inventory is then emptied, and with no such item nothing changes.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.SaveSystem;
using PixelCrushers.QuestMachine;
using TalviNex.SaveMigrations;
using System.Linq;
using UnityEngine;

namespace TalviNex.SaveMigrations
{
    public class _4_17_0_0_VehicleDriverToEquipment : MigrationScript
    {
        /// <summary>
        /// Slot layout used to turn slot names into indices when editing the equipment save; array
        /// position is the slot index, so Broomstick resolves to index 0.
        /// </summary>
        public class PlayerEquipmentItemSlotsSnapshot : PlayerEquipmentMigrationProcessor.ItemSlotsSnapshot
        {
            // 참고할 버전
            public override string Version => VERSION;

            // 참고할 슬롯 이름 배열 (슬롯 인덱스 순)
            public override string[] ItemSlotNames => _itemSlots;

            // 변경된 슬롯 이름
            private readonly string[] _itemSlots = new string[]
            {
                "Broomstick" // 0
            };
        }

        private const string VERSION = "4.17.0.0";
        private const string SLOT_NAME_BROOMSTICK = "Broomstick";

        /// <summary>
        /// A single snapshot per migration instance, handed to MigrateEquipmentInventory for the
        /// slot-name lookup.
        /// </summary>
        private readonly PlayerEquipmentItemSlotsSnapshot _playerEquipmentItemSlotsSnapshot = new PlayerEquipmentItemSlotsSnapshot();

        public override string Version => VERSION;

        protected override void OnMigrate()
        {
            ItemAmount vehicleDriverInventoryFirstItem = GetItemAmountsInInventory(InventoryType.Vehicle,
                "VehicleDriver_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_Ellie_Vehicles").
                FirstOrDefault(item => item.Amount > 0);
            // Returning here also leaves the vehicle inventory as it was, because the removal at
            // the end is not reached.
            if (vehicleDriverInventoryFirstItem == ItemAmount.None || vehicleDriverInventoryFirstItem.Item == null)
            {
                return;
            }

            Debug.Log($"[{nameof(_4_17_0_0_VehicleDriverToEquipment)}] {vehicleDriverInventoryFirstItem.Item} 마이그레이션 중...");

            // The amount is fixed at 1, whatever the stack size in the vehicle inventory.
            IDAmountSaveData migrateTargetData = new IDAmountSaveData(vehicleDriverInventoryFirstItem.Item.ID, 1);

            if (!InventoryKeyExists("Equipment_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_EllieEquipment"))
            {
                // A new equipment save gets a single item collection whose only entry is the
                // broom.
                InventorySaver.InventorySaveData newEquipmentData = new InventorySaver.InventorySaveData()
                {
                    ItemIDAmountsPerCollection = new IDAmountSaveData[][]
                    {
                        new IDAmountSaveData[] { migrateTargetData }
                    }
                };

                CreateBoxedInventorySaveData("Equipment_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_EllieEquipment", newEquipmentData);
                Debug.Log($"[{nameof(_4_17_0_0_VehicleDriverToEquipment)}] Equipment_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_EllieEquipment를 추가했습니다.");
            }
            else
            {
                MigrateEquipmentInventory("Equipment_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_EllieEquipment",
                    _playerEquipmentItemSlotsSnapshot,
                    (processor, boxedData) =>
                    {
                        Debug.Log(JsonUtility.ToJson(boxedData, true));

                        // Overwrites whatever is stored at the Broomstick slot index of the
                        // existing save with the broom entry.
                        processor.ReplaceItemAmountBySlotIndex(boxedData,
                            processor.GetSlotIndexByName(SLOT_NAME_BROOMSTICK),
                            migrateTargetData);
                    });

                Debug.Log($"[{nameof(_4_17_0_0_VehicleDriverToEquipment)}] " +
                    $"VehicleDriver_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_Ellie_Vehicles에서 " +
                    $"Equipment_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_EllieEquipment로 빗자루를 이전했습니다.");
            }

            // Runs after either branch, so afterwards the broom is held only in the equipment
            // save.
            RemoveAllItemInInventory(InventoryType.Vehicle, "VehicleDriver_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_Ellie_Vehicles");
            Debug.Log($"[{nameof(_4_17_0_0_VehicleDriverToEquipment)}] " +
                $"VehicleDriver_Opsive.UltimateInventorySystem.SaveSystem.InventorySaver_Ellie_Vehicles의 내용을 지웠습니다.");
        }
    }
}
