/*
 * Displays one inventory item in a slot. Initialize supplies delegates that turn an item
 * definition into a name and an icon, and hides every part. UpdateView then fills or clears the
 * icon, name text, stack count and category icon from an optional ItemInfo. The name object is
 * shown only through Focus, and only while an item is held; Unfocus hides it again. SetEnable
 * swaps the icon material and clears the selection marker when disabling.
 */
using System;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class InventorySlotView : SlotView, IInventorySlotView
    {
        [SerializeField] private TMP_Text _nameText;
        [SerializeField] private Image _cursorImage;
        [SerializeField] private TextMeshProUGUI _stackCountText;
        [SerializeField] private Image _categoryIconImage;
        [SerializeField] private GameObject _selectionObject;
        [SerializeField] private Material _enableColorMaterial;
        [SerializeField] private Material _disableColorMaterial;
        /// <summary>
        /// When true, a zero amount hides the count text; when false, the count is always shown for
        /// a filled slot.
        /// </summary>
        [SerializeField, Label("StackCount가 0일 경우 텍스트 비활성화")] private bool _ifStackCountZeroInactiveText = true;
        [SerializeField] private string _stackCountFormat = "{0}";
        
        private Func<ItemDefinition, string> _getItemNameMethod;
        private Func<ItemDefinition, Sprite> _getIconSpriteMethod;
        private ItemInfo? _slotItem;

        public void Initialize(Func<ItemDefinition, string> nameMethod, Func<ItemDefinition, Sprite> iconSpriteMethod)
        {
            _getItemNameMethod = nameMethod;
            _getIconSpriteMethod = iconSpriteMethod;

            SetIconVisible(false);
            SetNameVisible(false);
            SetCursorVisible(false);
            SetStackCountVisible(false);
            SetSelectionVisible(false);
        }

        public void UpdateView(ItemInfo? item)
        {
            _slotItem = item;
            if (item is ItemInfo i)
            {
                SetIconVisible(true);
                // A null delegate, for example before Initialize has run, leaves the sprite and
                // text null instead of throwing.
                _iconImage.sprite = _getIconSpriteMethod?.Invoke(i.Item.ItemDefinition);
                _iconImage.SetNativeSize();
                _nameText.text = _getItemNameMethod?.Invoke(i.Item.ItemDefinition);

                // With the flag on, an amount of 0 hides the count and an amount of 3 shows it;
                // with the flag off, both are shown.
                SetStackCountVisible(!_ifStackCountZeroInactiveText || i.Amount > 0);
                if (i.ItemStack != null)
                {
                    // The stack's own amount takes precedence over the ItemInfo amount; with the
                    // format "x {0}", an amount of 5 yields "x 5".
                    _stackCountText.text = string.Format(_stackCountFormat, i.ItemStack.Amount.ToString());
                }
                else
                {
                    _stackCountText.text = string.Format(_stackCountFormat, i.Amount);
                }

                var categoryIcon = Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemCategoryIcon(i.Item);
                // The Unity object truth test also hides the category icon when the sprite is
                // destroyed.
                if (categoryIcon)
                {
                    _categoryIconImage.sprite = categoryIcon;
                    _categoryIconImage.gameObject.SetActive(true);
                }
                else
                {
                    _categoryIconImage.gameObject.SetActive(false);
                }
            }
            else
            {
                SetNameVisible(false);
                SetStackCountVisible(false);
                SetIconVisible(false);
                _categoryIconImage.gameObject.SetActive(false);
            }
        }

        public override void Focus()
        {
            base.Focus();
            // Shows the name only while UpdateView last received an item.
            SetNameVisible(_slotItem.HasValue);
        }
        public override void Unfocus()
        {
            base.Unfocus();
            SetNameVisible(false);
        }

        public void SetEnable(bool enable)
        {
            _iconImage.material = enable ? _enableColorMaterial : _disableColorMaterial;
            // Enabling restores only the material; the selection marker stays hidden until
            // SetSelectionVisible(true) is called.
            if (!enable)
            {
                SetSelectionVisible(false);
            }
        }

        public void SetCursorColor(Color color)
        {
            _cursorImage.color = color;
        }
        public void SetSelectionVisible(bool visible)
        {
            _selectionObject.SetActive(visible);
        }
        public void SetStackCountVisible(bool visible)
        {
            _stackCountText.gameObject.SetActive(visible);
        }
    }
}
