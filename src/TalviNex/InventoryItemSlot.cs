/*
 * Holds one inventory grid cell: the optional ItemInfo it shows, plus the view and selectable
 * components on the same object. Initialize must run first. It stores the owning menu, whose
 * PredefinedRule supplies the name, icon and category icon, and it clears and re-adds the select
 * and submit listeners that report back to that menu. A later Initialize wipes any callbacks added
 * through BindOnSlotSubmit and BindOnSlotSelect, so those must be bound after it.
 */
using Opsive.UltimateInventorySystem;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;

using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    [RequireComponent(typeof(InventoryItemSlotView))]
    public class InventoryItemSlot : MonoBehaviour, IReadOnlyInventoryItemSlot
    {
        [SerializeField]
        private InventoryItemSlotView _slotView;

        [SerializeField]
        private SelectableUiElement _selectable;

        private InventoryItemSlotMenu _slotManager;

        /// <summary>
        /// Null means the slot is empty. IsEmpty and GetSlotDataDirectly read this field, not the
        /// view.
        /// </summary>
        private ItemInfo? CurrentData;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor, which pre-fills
        /// both references.
        /// </summary>
        private void Reset()
        {
            _slotView = GetComponent<InventoryItemSlotView>();
            _selectable = GetComponent<SelectableUiElement>();
        }

        public void Initialize(InventoryItemSlotMenu slotManager)
        {
            _slotManager = slotManager;

            if (_slotView == null)
            {
                _slotView = GetComponent<InventoryItemSlotView>();
            }

            if (_selectable == null)
            {
                _selectable = GetComponent<SelectableUiElement>();
            }

            // RemoveAllListeners drops only the listeners added from code, so calling Initialize
            // again does not stack duplicate notifications. Listeners set in the inspector stay.
            _selectable.SelectEvent.RemoveAllListeners();
            _selectable.SelectEvent.AddListener(() =>
            {
                slotManager.NotifySelectionChanged(this);
            });

            _selectable.SubmitEvent.RemoveAllListeners();
            _selectable.SubmitEvent.AddListener(() =>
            {
                slotManager.NotifySubmitChanged(this);
            });
        }

        /// <summary>
        /// Adds to the submit listeners rather than replacing them, so each call adds one more
        /// callback until the next Initialize.
        /// </summary>
        public void BindOnSlotSubmit(UnityAction<InventoryItemSlot> onSlotClicked)
        {
            _selectable.SubmitEvent.AddListener(() =>
            {
                onSlotClicked.Invoke(this);
            });
        }

        public void BindOnSlotSelect(UnityAction<InventoryItemSlot> onSlotSelected)
        {
            _selectable.SelectEvent.AddListener(() =>
            {
                onSlotSelected.Invoke(this);
            });
        }

        /// <summary>
        /// Icon and stack count always follow visibility. Cursor and name change only when their
        /// flag is set, and otherwise keep their previous state.
        /// </summary>
        public void SetVisibility(bool visibility, bool controlNameAlso, bool controlCursorAlso)
        {
            _slotView.SetVisibility(InventoryItemSlotView.UiElement.Icon, visibility);
            _slotView.SetVisibility(InventoryItemSlotView.UiElement.StackCount, visibility);

            if (controlCursorAlso)
            {
                _slotView.SetVisibility(InventoryItemSlotView.UiElement.Cursor, visibility);
            }

            if (controlNameAlso)
            {
                _slotView.SetVisibility(InventoryItemSlotView.UiElement.Name, visibility);
            }
        }

        public void SetCursorVisibility(bool visible)
        {
            _slotView.SetVisibility(InventoryItemSlotView.UiElement.Cursor, visible);
        }

        /// <summary>
        /// A null itemInfo blanks every field through the individual setters, unlike SetEmpty,
        /// which calls ClearView.
        /// </summary>
        public void SetItem(ItemInfo? itemInfo)
        {
            CurrentData = itemInfo;

            if (itemInfo.HasValue)
            {
                _slotView.SetItemIcon(GetItemIcon(itemInfo.Value));
                _slotView.SetItemName(GetItemName(itemInfo.Value));
                _slotView.SetItemCategoryIcon(GetItemCategoryIcon(itemInfo.Value));
                _slotView.SetItemStackCount(itemInfo.Value.Amount);
            }
            else
            {
                _slotView.SetItemIcon(null);
                _slotView.SetItemName(string.Empty);
                _slotView.SetItemCategoryIcon(null);
                _slotView.SetItemStackCount(0);
            }
        }

        public bool IsEmpty()
        {
            return !CurrentData.HasValue;
        }

        public void SetEmpty()
        {
            _slotView.ClearView();
            CurrentData = null;
        }

        public void SetEnabled(bool enabled)
        {
            _slotView.SetEnabled(enabled);
        }

        public ItemInfo? GetSlotDataDirectly()
        {
            return CurrentData;
        }

        public Vector2 GetRightBottomWorldPosition()
        {
            var rect = GetComponent<RectTransform>().rect;

            // Offsets the world position by half the local rect size, so a 100 by 80 rect moves by
            // (50, -40). This lands on the bottom-right corner only for a centred pivot in an
            // unscaled hierarchy.
            return transform.position + new Vector3(rect.width * 0.5f, -rect.height * 0.5f, 0);
        }

        public void SetCursorMode(InventoryUI.InventoryControlMode controlMode)
        {
            _slotView.SetCursorMode(controlMode);
        }

        /// <summary>
        /// Needs _slotManager from Initialize, because the menu's PredefinedRule resolves the
        /// item's display name.
        /// </summary>
        private string GetItemName(ItemInfo itemInfo)
        {
            return _slotManager.PredefinedRule.GetItemName(itemInfo.Item);
        }

        private Sprite GetItemIcon(ItemInfo itemInfo)
        {
            return _slotManager.PredefinedRule.GetItemIcon(itemInfo.Item);
        }

        private Sprite GetItemCategoryIcon(ItemInfo itemInfo)
        {
            return _slotManager.PredefinedRule.GetItemCategoryIcon(itemInfo.Item);
        }
    }
}
