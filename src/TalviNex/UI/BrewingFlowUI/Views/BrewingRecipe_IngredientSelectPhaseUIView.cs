/*
 * Fills an ingredient-select step with one instantiated ingredient view per ingredient listed in
 * its goal data. The views go under _contentParentView, or under this component's own transform
 * when that is unassigned.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.BrewingFlowUI.Views
{
    public class BrewingRecipe_IngredientSelectPhaseUIView : BrewingRecipeStepUIView
    {
        [SerializeField] private BrewingRecipeIngredientUIView _ingredientViewPrefab;
        [SerializeField] private Transform _contentParentView;

        /// <summary>
        /// OnValidate runs only in the editor when inspector values change, so it fills an empty
        /// parent reference with this transform.
        /// </summary>
        private void OnValidate()
        {
            if(!_contentParentView) _contentParentView = transform;
        }

        public override void SetContent(TalviNex.Core.ContentDatabase.Brewing.Data.BrewingRecipe.BrewingStep step)
        {
            var goalData = step.GoalData as IngredientSelectPhaseGoalData;
            
            // The same fallback is repeated at runtime because OnValidate may not have filled the
            // field.
            var parentView = _contentParentView ? _contentParentView : transform;

            foreach (var ingredient in goalData.Ingredients)
            {
                var view = Instantiate(_ingredientViewPrefab, parentView, false);
                view.SetContent(ingredient);
            }
        }
    }
}
