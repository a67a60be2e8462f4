/*
 * Applies brewing bonuses based on the recipe's tier from Encyclopedia.GetTaskTier and on the brew
 * score: a flat 25-point score bonus, and a random chance of one extra unit of the output item.
 * TryGrantBonusPotion checks eligibility with CanGrantBonusPotion and classifies the output
 * through inventory categories. It then interpolates a chance between fixed minimum and maximum
 * values over scores 50 to 90, and on a successful roll adds the item to the inventory registered
 * under identifier 1. Only constants are held, so calls can come in any order.
 */
using Opsive.Shared.Inventory;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;
using ItemDefinition = Opsive.UltimateInventorySystem.Core.ItemDefinition;

namespace TalviNex.NewBrewing
{
    public static class BrewingBonusHandler
    {
        //================================================================================
        // 변수
        //================================================================================
        private const int BONUS_SCORE = 25;
        /// <summary>
        /// The score bonus needs tier 3, one above the tier 2 that IsRankAchieved requires for
        /// bonus items, so a tier 2 recipe can earn bonus items but not bonus score.
        /// </summary>
        private const int BONUS_SCORE_RANK = 3;

        /// <summary>
        /// Scores 50 to 90 map onto the 0 to 1 factor of every chance calculation; 50 is also the
        /// lowest score at which an unranked potion qualifies.
        /// </summary>
        private const int MIN_BREWING_SCORE_OF_GRANT_BONUS_POTION = 50;
        private const int MAX_BREWING_SCORE_OF_GRANT_BONUS_POTION = 90;

        /// <summary>
        /// Each pair gives the ends of a Mathf.Lerp range; Lerp clamps its factor, so scores at or
        /// below 50 give the minimum and scores at or above 90 the maximum.
        /// </summary>
        private const float MIN_CHANCE_OF_BONUS_POTION_ON_NO_RANK = 0.01f;
        private const float MAX_CHANCE_OF_BONUS_POTION_ON_NO_RANK = 0.6f;

        private const float MIN_CHANCE_OF_BONUS_POTION_ON_ACHIEVED_RANK = 0.31f;
        private const float MAX_CHANCE_OF_BONUS_POTION_ON_ACHIEVED_RANK = 0.85f;

        private const float MIN_CHANCE_OF_BONUS_CANDY_ON_ACHIEVED_RANK = 0.01f;
        private const float MAX_CHANCE_OF_BONUS_CANDY_ON_ACHIEVED_RANK = 0.3f;
        
        //================================================================================
        // 기능
        //================================================================================
        #region 기능

        /// <summary> 보너스 점수 지급 시도 </summary>
        public static bool TryAddBonusScore(BrewingRecipe recipe, ref int score)
        {
            Debug.Log("[BrewingBonusHandler] 자동 조제 보너스 점수 지급 시도");

            // 조제 숙련도 내부 보너스 점수 지급
            int prevScore = score;
            score += GrantBonusScoreByRank(recipe);

            // The flag is taken before clamping, so it is true whenever the tier grants 25, even
            // if the result is cut back: 90 becomes 115 and is clamped to 100, and a score already
            // at 100 stays 100 yet still reports true.
            var isScoreAdded = prevScore != score;
            if (isScoreAdded)
            {
                Debug.Log($"[{nameof(BrewingBonusHandler)}] 원래 점수: {prevScore}");
                Debug.Log($"[{nameof(BrewingBonusHandler)}] 변경된 점수: {score}");
            }

            // 점수를 최소 최대의 범위 내로 클램핑
            score = Mathf.Clamp(score, 0, 100);

            return isScoreAdded;
        }

        /// <summary> 랭크에 의해 보너스 점수를 지급함 </summary>
        private static int GrantBonusScoreByRank(BrewingRecipe recipe)
        {
            int bonusScore = 0;

            // 랭크 3 이상일 시 보너스 점수 추가
            if (Encyclopedia.GetTaskTier(recipe.ID) >= BONUS_SCORE_RANK)
            {
                bonusScore += BONUS_SCORE;
                Debug.Log($"[{nameof(BrewingBonusHandler)}] 보너스 점수 {bonusScore} 지급 됨");
            }
            else
            {
                Debug.Log($"[{nameof(BrewingBonusHandler)}] 랭크가 낮아 보너스 점수 지급 안됨");
            }

            // 점수 리턴
            return bonusScore;
        }

        /// <summary> 보너스 포션 지급 시도 </summary>
        public static bool TryGrantBonusPotion(BrewingRecipe recipe, int score)
        {
            Debug.Log($"[{nameof(BrewingBonusHandler)}] 점수는 {score}");

            // 보너스 아이템을 지급 받을 수 있는지 확인
            if (!CanGrantBonusPotion(recipe, score))
            {
                return false;
            }

            float probability = 0f;

            // 보너스 지급 받을 수 있는 조건일 때 현재 연산 과정을 보기 쉽도록 조건에 따라 다르게 분류
            if (IsPotion(recipe.OutputItem))
            {
                Debug.Log($"[{nameof(BrewingBonusHandler)}] 포션입니다.");
                // Potion and candy use separate chance ranges; candy has no unranked range because
                // eligibility admits candy only with an achieved rank.
                probability = CalculateBonusProbabilityForPotion(recipe, score);
            }
            else
            {
                Debug.Log($"[{nameof(BrewingBonusHandler)}] 사탕입니다.");
                probability = CalculateBonusProbabilityForCandy(recipe, score);
            }

            // Random.value lies in 0 to 1 inclusive, so an unranked potion at score 70 (chance
            // 0.305) succeeds on about 30.5 percent of calls, and at most one item is granted per
            // call.
            if (Random.value < probability)
            {
                Debug.Log($"[{nameof(BrewingBonusHandler)}] {probability} 확률 통과 성공");
                GiveBonusItem(recipe);
                return true;
            }

            Debug.Log($"[{nameof(BrewingBonusHandler)}] {probability} 확률 통과 실패");
            return false;
        }

        /// <summary> 보너스 아이템을 지급 받을 수 있는지 확인 </summary>
        public static bool CanGrantBonusPotion(BrewingRecipe recipe, int score)
        {
            bool result; // 타입 분류를 확인하여 선별적으로 검사

            var item = recipe.OutputItem;
            // Outputs whose name ends in '#Important' are excluded in both branches, and an output
            // that is neither potion nor candy never qualifies.
            if (IsPotion(item) && IsNotImportant(item))
            {
                // A potion qualifies with an achieved rank at any score, or without one at a score
                // of at least 50: unranked at 49 fails, while tier 2 at 10 passes.
                if (!IsRankAchieved(recipe) && score < MIN_BREWING_SCORE_OF_GRANT_BONUS_POTION)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            else if (IsCandy(item) && IsNotImportant(item))
            {
                result = IsRankAchieved(recipe);
            }
            else
            {
                result = false;
            }

            Debug.Log($"[{nameof(BrewingBonusHandler)}] {recipe.ID}의 보너스 지급 가능 여부: {result}");

            return result;
        }

        /// <summary> 보너스 아이템 지급 </summary>
        private static void GiveBonusItem(BrewingRecipe recipe)
        {
            Debug.Log($"[{nameof(BrewingBonusHandler)}] 보너스 아이템 지급");

            // Exactly one unit of the recipe's output is granted, added through
            // InventoryUtility.AddItemWithFailsafe with a drop-item failsafe object.
            var addFailsafe = new AddItemFailsafeDropItem();
            var itemInfo = new ItemInfo(recipe.OutputItem, 1);
            var inventory = InventorySystemManager.GetInventoryIdentifier(1u).Inventory;
            InventoryUtility.AddItemWithFailsafe(inventory, itemInfo, addFailsafe);
        }

        //================================================================================
        // 조건 판단 기능
        //================================================================================

        /// <summary> 포션인지 확인 </summary>
        private static bool IsPotion(ItemDefinition item)
        {
            // Categories are looked up on every call, and a missing 'DrinkPotion', 'ThrowPotion'
            // or 'Candy' category throws InvalidOperationException, which propagates out of
            // TryGrantBonusPotion instead of yielding false.
            if (!InventorySystemManager.ItemCategoryRegister.TryGetValue("DrinkPotion", out var potionCategory))
            {
                throw new System.InvalidOperationException($"[{nameof(BrewingBonusHandler)}] 'DrinkPotion'인 아이템 카테고리가 없습니다.");
            }
            if (!InventorySystemManager.ItemCategoryRegister.TryGetValue("ThrowPotion", out var throwPotionCategory))
            {
                throw new System.InvalidOperationException($"[{nameof(BrewingBonusHandler)}] 'ThrowPotion'인 아이템 카테고리가 없습니다.");
            }

            return potionCategory.InherentlyContains(item, true)
                || throwPotionCategory.InherentlyContains(item, true);
        }

        /// <summary> 사탕인지 확인 </summary>
        private static bool IsCandy(ItemDefinition item)
        {
            if (!InventorySystemManager.ItemCategoryRegister.TryGetValue("Candy", out var category))
            {
                throw new System.InvalidOperationException($"[{nameof(BrewingBonusHandler)}] 'Candy'인 아이템 카테고리가 없습니다.");
            }

            return category.InherentlyContains(item, true);
        }

        /// <summary> 하나라도 랭크를 달성했는지 확인 </summary>
        private static bool IsRankAchieved(BrewingRecipe recipe)
        {
            int tier = Encyclopedia.GetTaskTier(recipe.ID);
            // Only tiers below -1 log an error; the comparison still runs afterwards, so such a
            // recipe simply counts as unranked.
            if (tier < -1)
            {
                Debug.LogError("[BrewingBonusHandler] 도감에 '" + recipe.ID + "'에 해당하는 정보가 없습니다!");
            }
            Debug.Log($"[{nameof(BrewingBonusHandler)}] {recipe.ID}의 랭크: {tier}");

            var minimumRank = 2; // 최소 2랭크 이상

            if (tier >= minimumRank)
            {
                return true;
            }

            return false;
        }

        /// <summary> 아이템이 아쉬우면 안되는(#Important) 아이템인지 확인</summary>
        private static bool IsNotImportant(ItemDefinition item)
        {
            return !item.name.EndsWith("#Important");
        }

        //================================================================================
        // 보너스 확률 계산 기능
        //================================================================================

        /// <summary> 포션일 때 보너스 아이템 획득 확률 계산 </summary>
        private static float CalculateBonusProbabilityForPotion(BrewingRecipe recipe, int score)
        {
            var probability = 0f;

            if (!IsRankAchieved(recipe))
            {
                probability = GetNoRankPotionProbability(score);
            }
            else
            {
                // The int excess is divided by the float 40f, so the factor keeps its fraction:
                // score 70 gives 20 / 40 = 0.5 and a chance of 0.31 + 0.5 × 0.54 = 0.58.
                var excessBrewingScore = score - MIN_BREWING_SCORE_OF_GRANT_BONUS_POTION;
                var excessBrewingScoreRange = 40f; // 50 ~ 90점
                probability = Mathf.Lerp(
                    MIN_CHANCE_OF_BONUS_POTION_ON_ACHIEVED_RANK,
                    MAX_CHANCE_OF_BONUS_POTION_ON_ACHIEVED_RANK,
                    excessBrewingScore / excessBrewingScoreRange);
            }

            Debug.Log($"[{nameof(BrewingBonusHandler)}] 확률은: {probability}");

            return probability;
        }

        /// <summary> 사탕일 때 보너스 아이템 획득 확률 계산 </summary>
        private static float CalculateBonusProbabilityForCandy(BrewingRecipe recipe, int score)
        {
            var probability = 0f;

            if (!IsRankAchieved(recipe))
            {
                probability = 0;
            }
            else
            {
                var excessBrewingScore = score - MIN_BREWING_SCORE_OF_GRANT_BONUS_POTION;
                var excessBrewingScoreRange = 40f; // 50 ~ 90점
                // A ranked candy at score 90 gets the 0.3 maximum; at score 20 the factor is
                // -0.75, which Lerp clamps to give the 0.01 minimum.
                probability = Mathf.Lerp(
                    MIN_CHANCE_OF_BONUS_CANDY_ON_ACHIEVED_RANK,
                    MAX_CHANCE_OF_BONUS_CANDY_ON_ACHIEVED_RANK,
                    excessBrewingScore / excessBrewingScoreRange);
            }

            Debug.Log($"[{nameof(BrewingBonusHandler)}] 확률은: {probability}");

            return probability;
        }

        /// <summary> 랭크가 없을 때의 포션 확률 </summary>
        private static float GetNoRankPotionProbability(int score)
        {
            // Eligibility lets unranked potions in only at score 50 or more, so here the factor
            // starts at 0: score 50 gives 0.01, and 90 or more gives 0.6.
            var excessBrewingScore = score - MIN_BREWING_SCORE_OF_GRANT_BONUS_POTION;
            var excessBrewingScoreRange = 40f; // 50 ~ 90점
            return Mathf.Lerp(
                MIN_CHANCE_OF_BONUS_POTION_ON_NO_RANK,
                MAX_CHANCE_OF_BONUS_POTION_ON_NO_RANK,
                excessBrewingScore / excessBrewingScoreRange);
        }

        #endregion
    }
}
