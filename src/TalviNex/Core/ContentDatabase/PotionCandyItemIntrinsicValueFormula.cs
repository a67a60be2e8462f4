/*
 * Computes intrinsic values for items in the potion or candy categories from the difficulty of
 * their brewing recipe. The base class's TryEvaluate calls IsMatching first and caches whatever
 * TryEvaluateInternal returns.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    public class PotionCandyItemIntrinsicValueFormula : ItemIntrinsicValueFormula
    {
        private const string LOG_PREFIX = "[물약 사탕 아이템 고유값 계산]";
        [SerializeField] private ItemCategory _potionItemCategory;
        [SerializeField] private ItemCategory _candyItemCategory;
        
        public override bool IsMatching(ItemDefinition targetItemDefinition)
        {
            // 기본적으로 물약, 사탕 카테고리에 해당하는 아이템이 고유값 계산 대상임
            return _potionItemCategory.InherentlyContains(targetItemDefinition) || _candyItemCategory.InherentlyContains(targetItemDefinition);
        }

        protected override bool TryEvaluateInternal(ItemDefinition targetItemDefinition, out int value)
        {
            value = 0;

            // 이름이 대응하는 조제 레시피가 없으면 계산 불가
            var brewingTable = ContentDatabaseHandler.GetTable<BrewingRecipeDataTableAsset>();
            // The recipe is found by the item definition's asset name, so that name must match the
            // key the brewing table uses.
            if (!brewingTable.TryGetBrewingRecipe(targetItemDefinition.name, out var recipe))
            {
                Debug.LogError($"{LOG_PREFIX} {targetItemDefinition.name}에 대응하는 조제 레시피를 찾을 수 없습니다.", targetItemDefinition);
                return false;
            }
            
            // 난이도별 점수 부여
            var basicScore = recipe.Difficulty switch
            {
                BrewingDifficulty.Level1 => 200,
                BrewingDifficulty.Level2 => 300,
                BrewingDifficulty.Level3 => 500,
                BrewingDifficulty.Level4 => 600,
                _ => throw new System.ArgumentOutOfRangeException()
            };

            // Level1 to Level4 give 200, 300, 500 and 600; any other difficulty throws rather than
            // returning false, so the value is always positive on success.
            value = basicScore;
            return true;
        }
    }
}
