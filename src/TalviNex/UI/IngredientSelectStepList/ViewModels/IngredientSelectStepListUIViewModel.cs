/*
 * Shows one ingredient-selection step. SetContent sets the step number and asks the list container
 * for one entry per ingredient. The container's OnItemAdded event then calls SetItemContent with
 * each created object and its index into _ingredients.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.IngredientSelectStep.ViewModels;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.UI.IngredientSelectStepList.ViewModels
{
    public class IngredientSelectStepListUIViewModel : UIViewModel
    {
        [SerializeField] private TextMeshProUGUI _sequenceTextViewModel;
        [SerializeField] private ListContainerUIView _ingredientStepListUIView;
         
        /// <summary>
        /// Held between SetContent and the item callbacks; each callback index selects one element.
        /// </summary>
        private ItemDefinition[] _ingredients;
        
        protected override void BindViews()
        {
            _ingredientStepListUIView.OnItemAdded += SetItemContent;
        }

        protected override void UnbindViews() { }

        public void SetContent(int sequence, IngredientSelectPhaseGoalData ingredientSelectStep)
        {
            _ingredients = ingredientSelectStep.Ingredients;

            // With no ingredients it logs an error and returns before the number or item count is
            // set.
            if (_ingredients.Length == 0)
            {
                Debug.LogError($"[{this}] 입력된 재료가 존재하지 않습니다.", this);
                return;
            }

            _sequenceTextViewModel.text = sequence + ". ";
            // Three ingredients request three entries, with indices 0 to 2 matching _ingredients.
            _ingredientStepListUIView.SetItemCount(_ingredients.Length);
        }

        private void SetItemContent(GameObject ingredientSelectStepItemObject, int index)
        {
            // Entries without the ingredient view model are left unfilled.
            if (!ingredientSelectStepItemObject.TryGetComponent(out IngredientSelectStepUIViewModel viewModel))
                return;
            
            if (viewModel != null)
            {
                viewModel.SetContent(_ingredients[index]);
            }
        }
    }
}
