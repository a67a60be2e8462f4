/*
 * Drives one inventory slot's visuals. Each setter writes a sprite, text or count to a referenced
 * UI element, then switches that element's GameObject on or off by whether the value is present,
 * all through the one SetVisibility switch. The last stack count is remembered so the name label
 * can later be shown only for slots holding a positive count. ClearView blanks the icon and texts
 * and hides every element. SetEnabled swaps the icon material, and SetCursorMode tints the cursor
 * by the inventory's control mode.
 */
#nullable enable
using System;
using TalviNex.UI.Core;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex
{
    public class InventoryItemSlotView : MonoBehaviour
    {
        [SerializeField] private Image _itemIconDisplay;
        [SerializeField] private Image _itemNameBackground;
        [SerializeField] private TextMeshProUGUI _itemNameDisplay;
        [FormerlySerializedAs("_itemStackCoundDisplay")]
        [SerializeField] private TextMeshProUGUI _itemStackCountDisplay;
        [SerializeField] private Image _itemCursor;
        [SerializeField] private Image _itemCursorBackground;
        [SerializeField] private Image _itemCategoryIcon;
        [SerializeField] private Material _enableColorMaterial;
        [SerializeField] private Material _disableColorMaterial;
        /// <summary>
        /// Last value given to SetItemStackCount; only SetItemNameVisibility reads it.
        /// </summary>
        private int _stackCount;

        public enum UiElement
        {
            Name,
            Icon,
            StackCount,
            Cursor,
            Category
        }

        public void SetVisibilityAll(bool visible)
        {
            SetVisibility(UiElement.Name, visible);
            SetVisibility(UiElement.Icon, visible);
            SetVisibility(UiElement.StackCount, visible);
            SetVisibility(UiElement.Cursor, visible);
            SetVisibility(UiElement.Category, visible);
        }

        /// <summary>
        /// Name toggles the name background object, and Cursor toggles both the cursor and its
        /// background together; a value outside the enum throws ArgumentOutOfRangeException.
        /// </summary>
        public void SetVisibility(UiElement element, bool visible)
        {
            switch (element)
            {
                case UiElement.Name:
                    _itemNameBackground.gameObject.SetActive(visible);
                    break;
                case UiElement.Icon:
                    _itemIconDisplay.gameObject.SetActive(visible);
                    break;
                case UiElement.StackCount:
                    _itemStackCountDisplay.gameObject.SetActive(visible);
                    break;
                case UiElement.Cursor:
                    _itemCursor.gameObject.SetActive(visible);
                    _itemCursorBackground.gameObject.SetActive(visible);
                    break;
                case UiElement.Category:
                    _itemCategoryIcon.gameObject.SetActive(visible);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(element), element, null);
            }
        }

        /// <summary>
        /// SetNativeSize resizes the image to the sprite's own size, and a null icon hides the icon
        /// object.
        /// </summary>
        public void SetItemIcon(Sprite? icon)
        {
            _itemIconDisplay.sprite = icon;
            _itemIconDisplay.SetNativeSize();
            SetVisibility(UiElement.Icon, icon != null);
        }

        public void SetItemName(string name)
        {
            _itemNameDisplay.text = name;
        }

        /// <summary>
        /// Only zero hides the label, so a negative count is still shown; e.g. 5 shows "5", while 0
        /// writes "0" but hides it.
        /// </summary>
        public void SetItemStackCount(int stackCount)
        {
            _itemStackCountDisplay.text = stackCount.ToString();
            SetVisibility(UiElement.StackCount, stackCount != 0);
            _stackCount = stackCount;
        }

        public void SetItemCategoryIcon(Sprite? categoryIcon)
        {
            _itemCategoryIcon.sprite = categoryIcon;
            SetVisibility(UiElement.Category, categoryIcon != null);
        }

        public void ClearView()
        {
            _itemIconDisplay.sprite = null;
            _itemNameDisplay.text = string.Empty;
            _itemStackCountDisplay.text = string.Empty;

            SetVisibilityAll(false);
        }

        public void SetItemNameVisibility(bool visible)
        {
            // Uses the non-short-circuit & on two bools, which gives the same result as &&; e.g. a
            // stored count of 0 keeps the name hidden even when visible is true.
            SetVisibility(UiElement.Name, _stackCount > 0 & visible);
        }

        /// <summary>
        /// PickerMode has no case, so the cursor keeps whatever color it last had.
        /// </summary>
        public void SetCursorMode(InventoryUI.InventoryControlMode controlMode)
        {
            switch (controlMode)
            {
                case InventoryUI.InventoryControlMode.NormalMode:
                    _itemCursor.color = Color.white;
                    break;
                case InventoryUI.InventoryControlMode.SlotArrangeMode:
                    // Components are in the 0 to 1 range and alpha defaults to 1.
                    _itemCursor.color = new Color(0.47058824f, 0.26666668f, 0.54509807f);
                    break;
            }
        }

        /// <summary>
        /// Enabling again does not show the cursor; callers must show it themselves through
        /// SetVisibility.
        /// </summary>
        internal void SetEnabled(bool enabled)
        {
            _itemIconDisplay.material = enabled ? _enableColorMaterial : _disableColorMaterial;

            if (!enabled)
            {
                // disable일 때는 커서 off
                SetVisibility(UiElement.Cursor, false);
            }
        }
    }
}
