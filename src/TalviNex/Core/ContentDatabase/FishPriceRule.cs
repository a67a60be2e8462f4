/*
 * Prices fish items from a per-grade table: the item's fish entry gives its grade, the grade's
 * price is scaled for the variant item, multiplied by the sale multiplier when selling, and
 * divided by 5.
 */
using System;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 생선 가격 정의
    /// </summary>
    [System.Serializable]
    [MovedFrom(true, "TalviNex", null, null)]
    public class FishPriceRule : IItemPriceRule
    {
        [SerializeField]
        [AllowNesting]
        [Label("물고기 카테고리")]
        private ItemCategory _targetItemCategory;

        /// <summary>
        /// One row per grade; when several rows share a grade, Array.Find uses the first.
        /// </summary>
        [System.Serializable]
        private class PriceTable
        {
            public FishGrade Grade;
            public int Price;
        }

        [SerializeField]
        [AllowNesting]
        [Label("특수 개체 가격 배율")]
        private float _variantPriceScale = 2;

        [SerializeField]
        [AllowNesting]
        [Label("가격")]
        private PriceTable[] _priceTable;

        public bool IsMatch(ItemDefinition item, bool isPurchasePrice)
        {
            if (!_targetItemCategory.InherentlyContains(item))
            {
                return false;
            }

            var fishData = Core.ContentDatabase.ContentDatabaseHandler.GetTable<TalviNex.FishDataTable>().GetFishDataFromItem(item);
            if (fishData is null)
            {
                return false;
            }

            // Fish whose grade is None are not priced by this rule.
            return fishData.Grade is not FishGrade.None;
        }

        public float GetPrice(ItemDefinition item, bool isPurchasePrice, float saleMultiplier)
        {
            var fishData = Core.ContentDatabase.ContentDatabaseHandler.GetTable<TalviNex.FishDataTable>().GetFishDataFromItem(item);
            if (fishData is null)
            {
                return 0;
            }

            var fishGrade = fishData.Grade;
            // The variant is told apart by comparing the item with the entry's VariantItem.
            bool isVarint = fishData.VariantItem == item;

            // A grade with no table row prices at 0. Example: row price 100, variant item, selling
            // at 0.5: 100 * 2 = 200, then 200 * 0.5 = 100, then 100 / 5 = 20.
            float price = Array.Find(_priceTable, x => x.Grade == fishGrade)?.Price ?? 0;
            if (isVarint)
            {
                price *= _variantPriceScale;
            }

            if (!isPurchasePrice)
            {
                price *= saleMultiplier;
            }

            return price / 5f;
        }
    }
}
