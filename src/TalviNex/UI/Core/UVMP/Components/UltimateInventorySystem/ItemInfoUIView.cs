/*
 * Shows an item's name, optional price and quantity, and stamina and durability recovery stats in
 * one panel. Awake wires every AdditionalItemInfoUIView under the parent to the OnOpen and OnClose
 * events, then hides the panel. SetContent is the entry point: null raises OnClose and hides the
 * panel, otherwise it fills name and stats, hides the price row and raises OnOpen.
 * SetContentWithPrice calls SetContent, then fills and shows the price row.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Shared;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    using System = global::System;

    public class ItemInfoUIView : UIView
    {
        #region Name
        [SerializeField]
        private TextMeshProUGUI _nameTextView;
        [SerializeField]
        private TextScroller _nameTextScroller;
        #endregion

        #region Price And Quantity
        [SerializeField]
        private GameObject _priceAndQuantityView;

        [SerializeField]
        private Image _priceIconView;
        [SerializeField]
        private TextMeshProUGUI _priceTextView;

        [SerializeField]
        private GameObject _quantityView;
        [SerializeField]
        private TextMeshProUGUI _quantityTextView;
        #endregion

        #region Other Info
        [SerializeField]
        private GameObject _otherInfosView;

        [SerializeField]
        private GameObject _staminaRecoveryView;
        [SerializeField]
        private Image _staminaRecoveryIcon;
        [SerializeField]
        private Sprite _staminaDefaultRecoveryIconSprite;
        [SerializeField]
        private TextMeshProUGUI _staminaRecoveryAmountTextView;

        [SerializeField]
        private GameObject _durabilityRecoveryView;
        [SerializeField]
        private TextMeshProUGUI _durabilityRecoveryAmountTextView;
        #endregion

        /// <summary>
        /// Raised with the definition each time SetContent shows an item; the extra info panels
        /// found in Awake listen here.
        /// </summary>
        public event Action<ItemDefinition> OnOpen;
        public event Action OnClose;

        private void Awake()
        {
            // Passing true includes inactive objects, so panels that start hidden still get wired.
            var additionalInfoViews = transform.parent.GetComponentsInChildren<AdditionalItemInfoUIView>(true);
            foreach (var additionalInfoView in additionalInfoViews)
            {
                // Removing before adding keeps each panel's handler attached at most once per
                // event.
                OnOpen -= additionalInfoView.Open;
                OnOpen += additionalInfoView.Open;
                OnClose -= additionalInfoView.Close;
                OnClose += additionalInfoView.Close;
            }

            gameObject.SetActive(false);
        }

        /// <summary>
        /// A quantity below zero hides the quantity row; fallbackCurrency only supplies an icon
        /// when the price itself is invalid.
        /// </summary>
        public void SetContentWithPrice(ItemDefinition itemDefinition, CurrencyAmount currencyAmount, int quantity = -1, CurrencyAlias? fallbackCurrency = null)
        {
            SetContent(itemDefinition);
            if (itemDefinition == null) return;

            // Valid only with a currency and a non-negative amount, so zero counts as a real
            // price.
            bool validPrice = currencyAmount.Currency != null && currencyAmount.Amount >= 0;

            var predefinedPriceSprite = ContentDatabaseHandler.GetTable<CurrencyInfoTableAsset>().GetCurrencyInfo(currencyAmount.Currency)?.Icon_9x9;
            int price = currencyAmount.Amount;

            var fallbackCurrencyInfo = fallbackCurrency.HasValue ? ContentDatabaseHandler.GetTable<CurrencyInfoTableAsset>().GetCurrencyInfo(fallbackCurrency.Value) : null;

            _priceAndQuantityView.SetActive(true);
            // The icon shows for a valid price or, failing that, a fallback currency with a table
            // entry; invalid prices print a dash.
            _priceIconView.gameObject.SetActive(validPrice || fallbackCurrencyInfo != null);
            _priceIconView.sprite = validPrice ? predefinedPriceSprite : fallbackCurrencyInfo?.Icon_9x9;
            // Groups thousands and prints zero as 0, e.g. 12345 becomes 12,345 and -1500 becomes
            // -1,500 under comma-grouping cultures.
            _priceTextView.text = validPrice ? $"{price:#,###;-#,###;0}" : "-";


            // Zero shows the row, so 0 displays as × 0.
            _quantityView.SetActive(quantity >= 0);
            _quantityTextView.text = $"× {quantity}";
        }

        public void SetContent(ItemDefinition itemDefinition)
        {
            if (itemDefinition == null)
            {
                OnClose?.Invoke();
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            var itemName = InventoryPredefinedRule.Default.GetItemName(itemDefinition);
            _nameTextView.text = itemName;

            // Both helpers run before the check so each sub-view is shown or hidden for this item
            // even when the other has content.
            bool hasStaminaContent = TrySetStaminaContent(itemDefinition);
            bool hasDurabilityContent = TrySetDurabilityContent(itemDefinition);

            _otherInfosView.SetActive(hasStaminaContent || hasDurabilityContent);

            // SetContentWithPrice turns this row back on after this call.
            _priceAndQuantityView.SetActive(false);

            OnOpen?.Invoke(itemDefinition);
            _nameTextScroller.StopScroll();
            _nameTextScroller.StartScroll();
        }

        /// <summary>
        /// Also fires when SetContent hides the panel for null, so the name scroll never runs
        /// hidden.
        /// </summary>
        private void OnDisable()
        {
            _nameTextScroller.StopScroll();
        }

        #region Subcontent

        /// <summary>
        /// Row shows only with EatStaminaRecovery; a non-zero AdditionalRandomRecoveryValue gives a
        /// range, e.g. 10 and 5 show 10~15, otherwise the single value with the default icon
        /// sprite.
        /// </summary>
        private bool TrySetStaminaContent(ItemDefinition itemDefinition)
        {
            bool hasContent;
            hasContent = itemDefinition.TryGetAttributeValue("EatStaminaRecovery", out int eatStamina, true);

            bool hasRandomAmount = itemDefinition.TryGetAttributeValue("AdditionalRandomRecoveryValue", out int randomAmount, true);

            _staminaRecoveryView.SetActive(hasContent);
            if (hasRandomAmount && randomAmount != 0)
            {
                _staminaRecoveryAmountTextView.text = $"{eatStamina}~{eatStamina + randomAmount}";
            }
            else
            {
                _staminaRecoveryIcon.sprite = _staminaDefaultRecoveryIconSprite;
                _staminaRecoveryAmountTextView.text = eatStamina.ToString();
            }

            return hasContent;
        }

        /// <summary>
        /// The amount text is written either way; it is simply hidden when RepairDurability is
        /// missing.
        /// </summary>
        private bool TrySetDurabilityContent(ItemDefinition itemDefinition)
        {
            bool hasContent;
            hasContent = itemDefinition.TryGetAttributeValue("RepairDurability", out int durabilityRecovery, true);
     
            _durabilityRecoveryView.SetActive(hasContent);
            _durabilityRecoveryAmountTextView.text = durabilityRecovery.ToString();

            return hasContent;
        }
        #endregion
    }
}
