/*
 * Tracks how much currency a merchant may still take in purchases at the current limit level. Each
 * level copies its amount from the limit data into _currentLimit. CanPurchase compares a price
 * with what remains, and CalculatePurchaseLimit deducts the price. A negative amount means no
 * limit.
 */
using UnityEngine;
using TalviNex.Commerce;

namespace TalviNex
{
    public class PurchaseLimiter : MonoBehaviour
    {
        [SerializeField]
        private PurchaseLimitData _limitData;

        private int _limitLevel = 0;
        private bool _hasLimitData;
        internal PurchaseLimit _currentLimit;

        /// <summary>
        /// False when no limit data was assigned; CanPurchase then always allows, and the other
        /// methods do nothing.
        /// </summary>
        public bool IsValid => _hasLimitData && LimitLevel >= 0 && LimitLevel < _limitData.Length;

        public int LimitLevel
        {
            get => _limitLevel;
            set
            {
                if (value < 0 || value >= _limitData.Length)
                {
                    Debug.LogWarning($"[Store] 구매 제한 단계 값이 잘못 되었습니다. (val={value})");
                    return;
                }
                _limitLevel = value;
                // Changing the level refills the remaining amount from that level's entry.
                Reset();
            }
        }

        private void Awake()
        {
            _hasLimitData = _limitData != null;
            if (!_hasLimitData) return;

            _currentLimit = new PurchaseLimit();
            // Goes through the setter, so level 0 is checked against the data length and the
            // amount is filled.
            LimitLevel = 0;
        }

        public bool CanPurchase(Price price, Opsive.UltimateInventorySystem.Core.Item item, int amount)
        {
            if (!IsValid) return true;
            if (_currentLimit._currencyLimitAmount < 0) return true;

            return _currentLimit._currencyLimitAmount >= price.Amount;
        }

        public void CalculatePurchaseLimit(Price price, Opsive.UltimateInventorySystem.Core.Item item, int amount)
        {
            if (!IsValid) return;
            if (_currentLimit._currencyLimitAmount < 0) return;

            _currentLimit._currencyLimitAmount -= price.Amount;
            // Clamping keeps the amount from turning negative, which would read as unlimited: with
            // 200 left, a price of 300 leaves 0, not -100.
            _currentLimit._currencyLimitAmount = Mathf.Max(_currentLimit._currencyLimitAmount, 0);
        }

        public string GetSamplePurchaseLimitInformationString()
        {
            if (!IsValid) return string.Empty;
            if (_currentLimit._currencyLimitAmount < 0) return $"구매 제한 없음.";

            return $"<sprite name={_limitData._keyCurrency.name}>{_currentLimit._currencyLimitAmount} 남음.";
        }

        public void Reset()
        {
            if (!IsValid) return;
            _currentLimit._currencyLimitAmount = _limitData[LimitLevel]._currencyLimitAmount;
        }
    }
}
