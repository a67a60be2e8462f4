/*
 * Turns an item definition into a purchase or sale price in a given currency. GetPrice checks the
 * serialized rules in list order and uses the first one that matches; if none match, a private
 * default rule reads the price from ItemPriceTableAsset. The raw price is then scaled by the
 * currency's exchange rate and made a whole amount.
 */
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [CreateAssetMenu(menuName = "TalviNex/Merchant/ItemPriceRuleTableAsset")]
    public class ItemPriceRuleTableAsset : ContentTableBase
    {
        private const float DEFAULT_MULTIPLIER = 1f;
        [SubclassSelector]
        [InfoBox(text: "순차적으로 규칙을 검사해서 아이템의 가격을 결정합니다.\n" +
                       "만약 일치하는 조건이 없다면 기본 조건을 사용하여 ItemPriceTable 로부터 아이템 가격을 가져옵니다.")]
        [SerializeReference] private List<IItemPriceRule> _itemPriceRules;

        private static readonly IItemPriceRule DEFAULT_ITEM_PRICE_RULE = new DefaultItemPriceRule();
        
        public CurrencyAmount GetPurchasePrice(ItemDefinition item, CurrencyAlias currencyType)
        {
            // Purchases always pass a multiplier of 1; only sale lookups forward the caller's
            // multiplier.
            return GetPrice(item, currencyType, true, 1.0f);
        }

        public CurrencyAmount GetSalePrice(ItemDefinition item, CurrencyAlias currencyType, float saleMultiplier = 1.0f)
        {
            return GetPrice(item, currencyType, false, saleMultiplier);
        }

        private CurrencyAmount GetPrice(ItemDefinition item, CurrencyAlias currencyType, bool isPurchasePrice, float saleMultiplier = 1.0f)
        {
            CurrencyAmount GetCurrencyAmount(float price)
            {
                var currencyInfoTable = ContentDatabaseHandler.GetTable<CurrencyInfoTableAsset>();
                var exchangeRate = currencyInfoTable.GetExchangeRate(currencyType);

                price *= exchangeRate;
                var rounded = Mathf.RoundToInt(price);
                // A result within 0.001 of an integer snaps to it, which absorbs float error such
                // as 120.00001 becoming 120; anything else rounds up, so 12.3 and 12.5 both become
                // 13.
                var adjusted = Mathf.Abs(price - rounded) < 0.001f ? rounded : Mathf.CeilToInt(price);
                
                return new CurrencyAmount(currencyInfoTable.GetCurrencyInfo(currencyType).Currency, adjusted);
            }
            
            // The first match wins, so a broad rule placed early hides every rule after it.
            foreach (var rule in _itemPriceRules)
            {
                if (rule.IsMatch(item, isPurchasePrice))
                {
                    return GetCurrencyAmount(rule.GetPrice(item, isPurchasePrice, saleMultiplier));
                }
            }

            return GetCurrencyAmount(DEFAULT_ITEM_PRICE_RULE.GetPrice(item, isPurchasePrice, saleMultiplier));
        }
        
        /// <summary>
        /// Matches every item and returns ItemPriceTableAsset's price, which is 0 when the item is
        /// not listed there.
        /// </summary>
        private class DefaultItemPriceRule : IItemPriceRule
        {
            bool IItemPriceRule.IsMatch(ItemDefinition item, bool isPurchasePrice)
            {
                return true;
            }

            float IItemPriceRule.GetPrice(ItemDefinition item, bool isPurchasePrice, float saleMultiplier)
            {
                return ContentDatabaseHandler.GetTable<ItemPriceTableAsset>().GetItemPrice(item, isPurchasePrice, saleMultiplier);
            }
        }
    }
}
