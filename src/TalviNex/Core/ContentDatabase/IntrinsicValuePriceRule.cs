/*
 * Prices any item the intrinsic value evaluator can value, with no category filter: intrinsic
 * value, times the sale multiplier when selling, divided by 5.
 */
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 참고형 상인의 아이템은 순수 고유 가치를 기준으로 처리됩니다.
    /// </summary>
    [System.Serializable]
    public class IntrinsicValuePriceRule : IItemPriceRule
    {
        public bool IsMatch(ItemDefinition item, bool isPurchasePrice)
        {
            if(!IntrinsicValueEvaluator.TryGetIntrinsicValue(item, out _)) return false;

            return true;
        }

        public float GetPrice(ItemDefinition item, bool isPurchasePrice, float saleMultiplier)
        {
            float price = InventoryPredefinedRule.Default.GetItemIntrinsicValue(item);
            if (!isPurchasePrice)
            {
                price *= saleMultiplier;
            }

            return price / 5f;
        }
    }
}
