/*
 * Serializable setting for a currency spending limit that defaults to -1; CopyFrom copies that one
 * value.
 */
using UnityEngine;

namespace TalviNex
{
    [System.Serializable]
    public class PurchaseLimit
    {
        public void CopyFrom(PurchaseLimit other)
        {
            _currencyLimitAmount = other._currencyLimitAmount;
        }

        [UnityEngine.SerializeField] internal int _currencyLimitAmount = -1; // 돈 소비 금액으로 제한하고 싶을 때.
    }
}
