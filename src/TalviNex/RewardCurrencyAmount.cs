/*
 * A delivery reward that pays a fixed currency amount. Both interface methods ignore the client
 * and the offered items, returning or giving the same serialized CurrencyAmount. A property
 * supplies the currency's localized display name.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.UI.Item.Attributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex
{
    /// <summary>
    /// 인벤토리에 보상을 전달하는 <see cref="CurrencyAmount"/> 입니다.
    /// </summary>
    [System.Serializable]
    public class RewardCurrencyAmount : IRewardCurrencyAmount
    {
        public CurrencyAmount CurrencyAmount;
        private const string _currencyTableReference = "Common";
        private const string _normalCoinLocalizeEntry = "NormalCoin";
        private const string _witchCoinLocalizeEntry = "WitchCoin";


        CurrencyAmount IRewardCurrencyAmount.GetCurrencyAmount(GameObject client, IReadOnlyCollection<ISlotItem> offeringItems)
        {
            return CurrencyAmount;
        }

        void IDeliveryReward.Pay(GameObject client, IReadOnlyCollection<ISlotItem> offeringItems)
        {
            // Payment goes straight through InventoryUtility.GiveCurrency with the serialized
            // amount, independent of what was offered.
            InventoryUtility.GiveCurrency(CurrencyAmount);
        }

        /// <summary>
        /// 화폐 이름입니다.
        /// </summary>
        public string LocalizedCurrencyName
        {
            get
            {
                // Only a currency whose asset name is exactly "Money" uses the NormalCoin entry;
                // every other currency maps to WitchCoin.
                var entry = CurrencyAmount.Currency.name.Equals("Money")
                    ? _normalCoinLocalizeEntry
                    : _witchCoinLocalizeEntry;

                // The string is looked up from the Common table on every read; nothing is cached.
                return LocalizationSettings.StringDatabase.GetLocalizedString(_currencyTableReference, entry);
            }
        }
    }
}
