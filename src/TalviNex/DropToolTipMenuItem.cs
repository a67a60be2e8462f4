/*
 * Backs the Drop entry of the inventory tooltip menu. It enables or disables that entry according
 * to the drop rules. When the drop is chosen, it either drops a single item at once or hands the
 * stack to the counter UI. The handler is reached through the OpenCounterOrDropByAmount event,
 * which is registered in Awake and removed in OnDestroy so that it does not outlive this object.
 */
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core.DataStructures;

using UnityEngine;

using Label = NaughtyAttributes.LabelAttribute;

namespace TalviNex
{
    public class DropToolTipMenuItem : MonoBehaviour
    {
        [SerializeField]
        [Label("인벤토리 UI")]
        private InventoryUI _inventoryUI;

        [SerializeField]
        [Label("현재의 MenuItem")]
        private InventoryTooltipMenuItem _inventoryTooltipMenuItem;

        [SerializeField]
        private DropItemCounterUI _dropItemCounterUI;

        /// <summary>
        /// Runs in the editor. It looks up the menu item on this GameObject if none is assigned,
        /// and logs an error when that item is not the Drop type.
        /// </summary>
        private void OnValidate()
        {
            if (_inventoryTooltipMenuItem == null)
            {
                _inventoryTooltipMenuItem = GetComponent<InventoryTooltipMenuItem>();
            }

            if (_inventoryTooltipMenuItem.GetMenuItemType() != InventoryTooltipMenuItems.TooltipMenuItemType.Drop)
            {
                Debug.LogError("[DropToolTipMenuItem] 해당 기능은 Drop Menu Item을 위한 기능입니다. Drop Menu Item을 입력해주세요.");
            }
        }

        private void Awake()
        {
            EventHandler.RegisterEvent<ItemInfo>("OpenCounterOrDropByAmount",
                OpenCounterOrDropByAmount);
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<ItemInfo>("OpenCounterOrDropByAmount",
                OpenCounterOrDropByAmount);
        }

        /// <summary>
        /// Runs the item check before the global drop check, and the first check that fails
        /// disables the entry with its message. On success only IsDisabled is cleared, so any
        /// earlier message stays on the menu item.
        /// </summary>
        public void CheckTooltipIsDisable(ItemInfo itemInfo)
        {
            string message;
            var result = PlayerItemDropUtility.IsCurrentItemDroppable(itemInfo, out message);
            if (!result)
            {
                _inventoryTooltipMenuItem.IsDisabled = true;
                _inventoryTooltipMenuItem.DisableNotifyMessage = message;
                return;
            }

            result = PlayerItemDropUtility.IsDropAllowed(out message);
            if (!result)
            {
                _inventoryTooltipMenuItem.IsDisabled = true;
                _inventoryTooltipMenuItem.DisableNotifyMessage = message;
                return;
            }

            _inventoryTooltipMenuItem.IsDisabled = false;
        }

        public void OpenCounterOrDropByAmount(ItemInfo itemInfo)
        {
            // Stacks of one or less skip the counter: the whole ItemInfo is dropped and the menu
            // steps back.
            if (itemInfo.Amount <= 1)
            {
                EventHandler.ExecuteEvent("DropItem", itemInfo);
                _inventoryUI.InventoryUiBackButtonImp();
                return;
            }

            // ItemInfo must be set before the counter opens, because the counter wraps its amount
            // against this stack size.
            _dropItemCounterUI.ItemInfo = itemInfo;

            _dropItemCounterUI.Open();
        }
    }
}
