/*
 * Holds the currency info records and resolves one from an NPC ID, a Currency or a CurrencyAlias.
 * Each overload ends in the alias lookup. An NPC ID goes through the MerchantInfo unique-key table
 * to its Currency, a Currency becomes an alias through its numeric ID, and the alias is matched
 * against each record's currency ID. Fixed exchange rates per alias are also kept here.
 */
using System;
using System.Linq;
using Opsive.UltimateInventorySystem.Exchange;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [CreateAssetMenu(
        menuName = "TalviNex/Merchant/CurrencyInfoTableAsset",
        order = 0)]
    public class CurrencyInfoTableAsset : ContentTableBase
    {
        [SerializeField] private CurrencyInfo[] _fields;
        public const float LUNACOIN_EXCHANGE_RATE = 1f;
        public const float COIN_EXCHANGE_RATE = 5f;
        /// <summary>
        /// One eighth, that is 0.125.
        /// </summary>
        public const float RITORING_EXCHANGE_RATE = 1f / 8f;

        public CurrencyInfo[] CurrencyInfos => _fields;

        /// <summary>
        /// Returns null and logs an error when no MerchantInfo has this ID or the matching
        /// merchant's Currency is null. Otherwise the first matching merchant decides.
        /// </summary>
        public CurrencyInfo GetCurrencyInfo(string npcID)
        {
            var currency = ContentDatabaseHandler.QueryUniqueKeyTable<MerchantInfo>(x => x.Item1 == npcID)
                .FirstOrDefault()?.Currency;

            if (currency == null)
            {
                Debug.LogError($"[CurrencyInfoTableAsset] '{npcID}'를 키 값으로 가지는 CurrencyInfo가 없습니다.");
                return null;
            }

            return GetCurrencyInfo(currency);
        }

        public CurrencyInfo GetCurrencyInfo(Currency currency)
        {
            var currencyAlias = GetCurrencyAlias(currency);
            return GetCurrencyInfo(currencyAlias);
        }

        /// <summary>
        /// Matches the alias, cast to uint, against Currency.ID. When no record matches, the first
        /// record is returned instead of null.
        /// </summary>
        public CurrencyInfo GetCurrencyInfo(CurrencyAlias currencyAlias)
        {
            var currencyInfo = Array.Find(_fields, x => x.Currency.ID == (uint)currencyAlias); 
            
            return currencyInfo ?? _fields[0];
        }

        /// <summary>
        /// A null currency counts as Money; any other currency is cast from its ID, even if that ID
        /// has no named alias.
        /// </summary>
        public CurrencyAlias GetCurrencyAlias(Currency currency)
        {
            if (currency == null)
            {
                return CurrencyAlias.Money;
            }

            return (CurrencyAlias)currency.ID;
        }

        /// <summary>
        /// Money gives 5, WitchMoney 1 and Ritoring 0.125. Any other alias also gives 1.
        /// </summary>
        public float GetExchangeRate(CurrencyAlias currencyType)
        {
            return currencyType switch
            {
                CurrencyAlias.Money => COIN_EXCHANGE_RATE,
                CurrencyAlias.WitchMoney => LUNACOIN_EXCHANGE_RATE,
                CurrencyAlias.Ritoring => RITORING_EXCHANGE_RATE,
                _ => LUNACOIN_EXCHANGE_RATE
            };
        }
    }
}
