/*
 * Shows one merchandise slot: the item image through an inner slot view, text fields for name,
 * stock and price, a cursor and a sold-out overlay. Each model property stores its value and
 * writes it to its field at once, and Stock also switches the sold-out look, so setters need no
 * separate redraw.
 */
using System;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace TalviNex
{
    internal class ItemSlotView : MonoBehaviour
    {
        #region Views

        [Header("View 요소들")]
        [SerializeField] private ItemSlotUIView _itemSlotView;

        [SerializeField] private TextMeshProUGUI _itemNameField;
        [SerializeField] private TextMeshProUGUI _itemStockField; // 물건 개수
        [SerializeField] private TextMeshProUGUI _itemPriceField;
        [SerializeField] private Image _itemPriceIcon;
        [SerializeField] private Image _cursor;
        [Header("보통 상태, Solout상태일 때 View요소들에 적용될 색상")]
        [SerializeField] private Color _onNormalState_TextColor = Color.black;
        [SerializeField] private Color _onSoldOutState_TextColor;

        [Header("물건이 모두 팔렸을 때, SoldOut 그림을 띄워줍니다.")] [SerializeField]
        private Image _soldOutPanel;

        [SerializeField] [Space] private Sprite _defaultPriceIconSprite;
        #endregion Views

        #region Model

        private string _itemName;
        private int _itemStock;
        private Commerce.Price _itemPrice;
        #endregion Model


        /// <summary>
        /// Setting Stock to 0 switches the slot to sold out, and the final SetAsSoldOut(false)
        /// undoes that. The result is a blank slot in the normal look with the cursor hidden.
        /// </summary>
        public void ResetView()
        {
            _itemSlotView.ClearContent();

            Name = "";
            Stock = 0;
            Price = default;
            SetFocus(false);
            SetAsSoldOut(false);
        }

        /// <summary>
        /// Write-only: the item goes straight to the inner slot view and is not kept here.
        /// </summary>
        public Item Item
        {
            set { _itemSlotView.SetItem(value); }
        }

        public string Name
        {
            get => _itemName;
            set
            {
                _itemName = value;
                _itemNameField.text = _itemName;
            }
        }

        public int Stock
        {
            get => _itemStock;
            set
            {
                // Negative values clamp to zero; for example, -3 is stored and shown as "0", and
                // any stock of zero turns on the sold-out look.
                _itemStock = Mathf.Max(0, value);

                _itemStockField.text = Convert.ToString(_itemStock);

                SetAsSoldOut(_itemStock <= 0);
            }
        }

        public Commerce.Price Price
        {
            get => _itemPrice;
            set
            {
                _itemPrice = value;
                // When the price's currency has no icon, the default price icon is shown instead.
                _itemPriceIcon.sprite = _itemPrice.CurrencyIcon;
                
                if (!_itemPriceIcon.sprite)
                    _itemPriceIcon.sprite = _defaultPriceIconSprite;
                
                _itemPriceField.text = _itemPrice.ToString();
            }
        }

        /// <summary>
        /// Shows or hides the overlay. In both states it also sets the name, stock and price text
        /// to the matching sold-out or normal color.
        /// </summary>
        public void SetAsSoldOut(bool activate)
        {
            // Changes the overlay's active state only when it differs from the requested one.
            if (_soldOutPanel.gameObject.activeSelf != activate)
                _soldOutPanel.gameObject.SetActive(activate);
            
            // A sold-out slot is shown disabled, otherwise normal.
            _itemSlotView.SetState(activate ? ItemSlotUIViewState.Disabled : ItemSlotUIViewState.Normal);

            var textColor = activate ? _onSoldOutState_TextColor : _onNormalState_TextColor;
            _itemNameField.color = textColor;
            _itemStockField.color = textColor;
            _itemPriceField.color = textColor;
        }

        public void SetFocus(bool focus)
        {
            _cursor.gameObject.SetActive(focus);
        }
    }
}
