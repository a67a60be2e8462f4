using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using TalviNex.LevelTheme;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase.Brewing.Data
{
    [CreateAssetMenu(menuName = "TalviNex/Brewing/BrewingRecipe")]
    public class BrewingRecipe : ScriptableObject
    {
        [Serializable]
        public class BrewingStep
        {
            [field: SerializeField]
            public BrewingPhaseData BrewingPhase { get; private set; }

            [field: SubclassSelector]
            [field: SerializeReference]
            public BrewingPhaseGoalData GoalData { get; internal set; }
        }

        [field: SerializeField]
        [field: NaughtyAttributes.Label("난이도")]
        public BrewingDifficulty Difficulty { get; private set; }
        
        /// <summary>
        /// 이 조제식에 특별한 효과가 없을 때 (예: 작업할 필요 없는 음료수),
        /// 조제 실패를 해도 실격 취급하지 않습니다.
        /// 눈으로 직접 보고 '할게 없으니 상관 없이 그냥 제출할 수 있게' 만드는 용도입니다.
        /// </summary>
        [field: SerializeField]
        [field: NaughtyAttributes.Label("조제 실패 패널티 적용")]
        public bool HasFailurePenalty { get; private set; } = true;

        [field: SerializeField]
        [field: NaughtyAttributes.Label("조제 순서")]
        public BrewingStep[] BrewingSteps { get; private set; }
        [field: SerializeField]
        [field: NaughtyAttributes.Label("결과물")]
        public ItemDefinition OutputItem { get; private set; }

        /// <summary>
        /// The ID is the asset name, so renaming the asset changes the ID.
        /// </summary>
        public string ID => name;

        /// <summary>
        /// Collects the ingredients of every ingredient-select step. It is null when BrewingSteps
        /// is null. A step whose goal is not IngredientSelectPhaseGoalData, or has no ingredient
        /// list, contributes no ingredients.
        /// </summary>
        public IEnumerable<ItemDefinition> Ingredients =>
            BrewingSteps?
                .Where(step => step.BrewingPhase is IngredientSelectPhaseData)
                .Select(step => step.GoalData as IngredientSelectPhaseGoalData)
                .SelectMany(phase => phase?.Ingredients ?? Enumerable.Empty<ItemDefinition>());

        /// <summary>
        /// Reads the "LevelTheme" attribute of the output item and falls back to the default value
        /// when the attribute is absent. OutputItem itself must be set.
        /// </summary>
        public LevelThemeType LevelThemeType => OutputItem.GetAttribute<Attribute<LevelThemeType>>("LevelTheme")
            ?.GetValue() ?? default(LevelThemeType);


        public void SetOutputItem(ItemDefinition outputItem)
        {
            OutputItem = outputItem;
        }

    }
}
