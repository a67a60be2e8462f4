/*
 * Converts an item's intrinsic value into a trading score according to a formula type. The enum
 * carries inspector labels, TypeToString repeats them as text, and Evaluate applies the
 * arithmetic.
 */
namespace TalviNex.Core.ContentDatabase
{
    public static class ItemTradingScoreFormula
    {
        /// <summary>
        /// 기본 (고유값 ÷ 8)
        /// 리폼 재료 (고유값 ÷ 8)
        /// 일반 채집물 ((고유값 ÷ 8) + 1)
        /// 일반 채집물 교환용 크리처 채집물 (고유값 ÷ 24)
        /// 꾸미기 가구 레시피 (고유값 ÷ 600)
        /// 꾸미기 가구 랜덤 상자 ((고유값 ÷ 200) × 3)
        /// 아이템 1개당 1점
        /// 아이템 1개당 10점
        /// </summary>
        public enum Type
        {
            [UnityEngine.InspectorName("기본 (고유값 ÷ 8)")]
            GivingOffer, 
            [UnityEngine.InspectorName("리폼 재료 (고유값 ÷ 8)")]
            ReformItem, 
            [UnityEngine.InspectorName("일반 채집물 ((고유값 ÷ 8) + 1)")]
            NormalIngredients,
            [UnityEngine.InspectorName("일반 채집물 교환용 크리처 채집물 (고유값 ÷ 24)")]
            RawForNormalIngredients,
            [UnityEngine.InspectorName("꾸미기 가구 레시피 (고유값 ÷ 600)")]
            GridBuildingRecipe,
            [UnityEngine.InspectorName("꾸미기 가구 랜덤 상자 ((고유값 ÷ 200) × 3)")]
            GridBuildingRandomBox,
            [UnityEngine.InspectorName("아이템 1개당 1점")]
            OneItemOnePoint,
            [UnityEngine.InspectorName("아이템 1개당 10점")]
            OneItemTenPoint
        }
        
        /// <summary>
        /// Returns the same labels as the InspectorName attributes, so both must be changed
        /// together; an unlisted value falls back to the enum name.
        /// </summary>
        internal static string TypeToString(Type type)
        {
            return type switch
            {
                Type.GivingOffer => "기본 (고유값 ÷ 8)",
                Type.ReformItem => "리폼 재료 (고유값 ÷ 8)",
                Type.NormalIngredients => "일반 채집물 ((고유값 ÷ 8) + 1)",
                Type.RawForNormalIngredients => "일반 채집물 교환용 크리처 채집물 (고유값 ÷ 24)",
                Type.GridBuildingRecipe => "꾸미기 가구 레시피 (고유값 ÷ 600)",
                Type.GridBuildingRandomBox => "꾸미기 가구 랜덤 상자 ((고유값 ÷ 200) × 3)",
                Type.OneItemOnePoint => "아이템 1개당 1점",
                Type.OneItemTenPoint => "아이템 1개당 10점",
                _ => type.ToString()
            };
        }

        /// <summary>
        /// 거래 타입, GivingOffer: 고유값 / 8, NormalIngredients: (고유값 / 8) + 1, RawForNormalIngredients: 고유값 /24
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static int Evaluate(int value, Type type)
        {
            // Each division is done in float and cast to int, which truncates toward zero. A value
            // of 500 gives 62 for GivingOffer, 63 for NormalIngredients (62.5 + 1 = 63.5), 20 for
            // RawForNormalIngredients and 0 for GridBuildingRecipe, while 900 gives 13 for
            // GridBuildingRandomBox (4.5 × 3). GivingOffer and ReformItem have no arm of their own
            // and share the default ÷ 8 case; the two fixed-point types ignore the value.
            return type switch
            {
                Type.NormalIngredients => (int)(value / 8f + 1),
                Type.RawForNormalIngredients => (int)(value / 24f),
                Type.GridBuildingRecipe => (int)(value / 600f),
                Type.GridBuildingRandomBox => (int)(value / 200f * 3f),
                Type.OneItemOnePoint => 1,
                Type.OneItemTenPoint => 10,
                _ => (int)(value / 8f)
            };
        }
    }
}
