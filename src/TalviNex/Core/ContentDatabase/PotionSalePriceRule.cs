/*
 * Prices potions in the filtered category that have an intrinsic value. Purchases cost intrinsic
 * value / 5; sales also multiply by the sale multiplier and by the rate for the item's research
 * task tier.
 */
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 세이 상점의 물약 판매 가격 규칙
    /// </summary>
    [System.Serializable]
    [MovedFrom(true, "TalviNex", null, null)]
    public class PotionSalePriceRule : IItemPriceRule
    {
        [SerializeField]
        [InfoBox("물약 판매 가격 = 물약 기준 가격 * 매입 상인의 화폐 환율 * 판매 물약 연구 과제 달성도 계수")]
        private ItemCategory _filteredCategory;

        /// <summary>
        /// Indexed by task tier minus one and clamped to the array, so tier 0 or 1 uses the first
        /// entry and a tier past the end uses the last.
        /// </summary>
        [SerializeField]
        [Label("물약 연구 과제 달성도에 따른 가격 계수")]
        [InfoBox("위에서부터 순서대로 C, B, A, ... 순으로 설정해야 합니다.")]
        private float[] _taskAchievementRate = new float[4] { 1, 1, 1, 1 };

        bool IItemPriceRule.IsMatch(ItemDefinition item, bool isPurchasePrice)
        {
            if (!IntrinsicValueEvaluator.TryGetIntrinsicValue(item, out _)) return false;

            return _filteredCategory.InherentlyContains(item);
        }

        float IItemPriceRule.GetPrice(ItemDefinition item, bool isPurchasePrice, float saleMultiplier)
        {
            float totalPrice = InventoryPredefinedRule.Default.GetItemIntrinsicValue(item);
            if (!isPurchasePrice)
            {
                totalPrice *= saleMultiplier;
                // Example: value 200, multiplier 0.5, tier 2 with rates {1, 1.5, 1, 1}: 200 * 0.5
                // = 100, index 1 gives 150, and 150 / 5 = 30 is returned.
                int witchCraftingResearchTier = TalviNex.Encyclopedia.GetTaskTier(item.name) - 1;
                witchCraftingResearchTier = Mathf.Clamp(witchCraftingResearchTier, 0, _taskAchievementRate.Length - 1);
                totalPrice *= _taskAchievementRate[witchCraftingResearchTier];
            }

            return totalPrice / 5f;
        }
    }
}
