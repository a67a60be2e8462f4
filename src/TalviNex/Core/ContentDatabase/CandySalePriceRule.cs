/*
 * Prices candy items in the filtered category that have an intrinsic value. The intrinsic value is
 * raised by the theme's candy multiplier once that theme's "-candy-60" reward is reached; selling
 * also applies the sale multiplier and a research-tier rate, and the result is divided by 5.
 */
using System.Linq;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.LevelTheme;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 세이 상점의 사탕 판매 가격 규칙
    /// </summary>
    [System.Serializable]
    public class CandySalePriceRule : IItemPriceRule
    {
        [SerializeField]
        [InfoBox("사탕 판매 가격 = 사탕 기준 가격 * 매입 상인의 화폐 환율 * 판매 물약 연구 과제 달성도 계수\n" +
                 "사탕 판매 가격의 경우에는 물약 판매 가격 규칙보다 앞선 위치에 존재해야 합니다.")]
        private ItemCategory _filteredCategory;
        
        /// <summary>
        /// Indexed by task tier minus one and clamped to the array, so tier 0 or 1 uses the first
        /// entry and tiers past the end use the last.
        /// </summary>
        [SerializeField]
        [Label("사탕 연구 과제 달성도에 따른 가격 계수")]
        [InfoBox("위에서부터 순서대로 C, B, A, ... 순으로 설정해야 합니다.")]
        private float[] _taskAchievementRate = new float[4] { 1, 1, 1, 1 };

        bool IItemPriceRule.IsMatch(ItemDefinition item, bool isPurchasePrice)
        {
            if(!IntrinsicValueEvaluator.TryGetIntrinsicValue(item, out _)) return false;

            return _filteredCategory.InherentlyContains(item);
        }

        float IItemPriceRule.GetPrice(ItemDefinition item, bool isPurchasePrice, float saleMultiplier)
        {
            float totalPrice = InventoryPredefinedRule.Default.GetItemIntrinsicValue(item);
            if (item.TryGetAttributeValue("LevelTheme", out LevelThemeType themeType))
            {
                // The reward id is the lowercased theme name plus "-candy-60", e.g. GreenForest
                // gives "greenforest-candy-60".
                string themeName = themeType.ToString().ToLower();
                if (TalviNex.Encyclopedia.IsThemeRewardReachedByID($"{themeName}-candy-60"))
                {
                    var theme = TalviNex.Encyclopedia.ContentData.LevelThemes.FirstOrDefault(x => x.ThemeType == themeType);
                    if (theme)
                    {
                        totalPrice = totalPrice * theme.SalesCandyValueMultiplier;
                    }
                }
            }

            if (!isPurchasePrice)
            {
                totalPrice *= saleMultiplier;
                // Example: value 100, sale multiplier 1.5, tier 3 with rates {1, 1, 1.2, 1.5}: 100
                // * 1.5 = 150, index 2 gives 150 * 1.2 = 180, and 180 / 5 = 36 is returned.
                int witchCraftingResearchTier = TalviNex.Encyclopedia.GetTaskTier(item.name) - 1;
                witchCraftingResearchTier = Mathf.Clamp(witchCraftingResearchTier, 0, _taskAchievementRate.Length - 1);
                totalPrice *= _taskAchievementRate[witchCraftingResearchTier];
            }

            return totalPrice / 5f;
        }
    }
}
