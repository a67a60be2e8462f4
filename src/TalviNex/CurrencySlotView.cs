/*
 * Displays one currency slot. UpdateView picks an icon and a localized name for the given amount,
 * or hides both when the amount is null. The name is made visible only by Focus and hidden again
 * by Unfocus.
 */
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class CurrencySlotView : SlotView
    {
        [SerializeField] private LocalizeStringEvent _nameText;
        [SerializeField] Sprite _moneyIconSprite;
        [SerializeField] LocalizedString _moneyTextName;
        [SerializeField] Sprite _witchMoneyIconSprite;
        [SerializeField] LocalizedString _witchMoneyTextName;
    
        private CurrencyAmount? _slotCurrency;

        public void Initialize()
        {
            SetIconVisible(false);
            SetNameVisible(false);
            SetCursorVisible(false);
        }

        public void UpdateView(CurrencyAmount? data)
        {
            _slotCurrency = data;
            if (data != null)
            {
                var amount = data.Value;
                SetIconVisible(true);
                // The match is on the currency asset's exact name "Money"; every other currency,
                // whatever its name, gets the second icon and name pair.
                if (amount.Currency.name.Equals("Money"))
                {
                    _iconImage.sprite = _moneyIconSprite;
                    _nameText.StringReference = _moneyTextName;
                }
                else
                {
                    _iconImage.sprite = _witchMoneyIconSprite;
                    _nameText.StringReference = _witchMoneyTextName;
                }
                // Resizes the icon image to the pixel size of whichever sprite was just assigned.
                _iconImage.SetNativeSize();
                return;
            }
        
            // Null data hides both the name and the icon. A non-null update returns above without
            // changing name visibility, which is left to Focus and Unfocus.
            SetNameVisible(false);
            SetIconVisible(false);
        }

        public override void Focus()
        {
            base.Focus();
            SetNameVisible(true);
        }

        public override void Unfocus()
        {
            base.Unfocus();
            SetNameVisible(false);
        }
    }
}
