/*
 * Calls InventoryUtility.TryUnequipBroomstick with the player's equipment and the main item
 * collection of the player inventory, then stops. The failed branch and the successful branch end
 * the command the same way.
 */
using Opsive.UltimateInventorySystem.Core;
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    public class SequencerCommandUnequipVehicle : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            var inventory = InventoryUtility.PlayerInventory;
            // 현재 플레이어가 사용 중인 빗자루 아이템을 인벤토리에 추가하고 장비를 해제한다 
            if (!InventoryUtility.TryUnequipBroomstick(InventoryUtility.PlayerEquipment, inventory.MainItemCollection))
            {
                Stop();
                return;
            }

            Stop();
        }
    }
}
