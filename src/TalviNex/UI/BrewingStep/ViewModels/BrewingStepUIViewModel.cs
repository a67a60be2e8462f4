/*
 * Builds the step list of a recipe. For each brewing step it instantiates the prefab matching the
 * type of the step's goal data under this transform, fills it with a running step number and
 * records the object. RemoveAllItems later destroys the recorded objects. Steps whose goal data
 * matches none of the three handled types get no object and no number.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.FireControlStep.ViewModels;
using TalviNex.UI.IngredientSelectStepList.ViewModels;
using TalviNex.UI.LadleStirStep.ViewModels;
using UnityEngine;

namespace TalviNex.UI.BrewingStep.ViewModels
{
    public class BrewingStepUIViewModel : UIViewModel
    {
        [Header("스텝 프리팹")]
        [SerializeField] private GameObject _ingredientSelectStepObject;
        [SerializeField] private GameObject _fireControlStepObject;
        [SerializeField] private GameObject _ladleStirStepObject;
        /// <summary>
        /// Holds every object SetContent instantiated, so RemoveAllItems can destroy them.
        /// </summary>
        private List<GameObject> _createdStepObjects = new List<GameObject>();
        
        protected override void BindViews() { }

        protected override void UnbindViews() { }

        public void SetContent([NotNull]IEnumerable<BrewingRecipe.BrewingStep> brewingSteps)
        {
            int index = 0;
            // The number is pre-incremented only when a view model is found, so the first step
            // shows 1. For example, steps ingredient, unknown, fire are numbered 1, skipped, 2.
            foreach (BrewingRecipe.BrewingStep step in brewingSteps)
            {
                switch (step.GoalData)
                {
                    case IngredientSelectPhaseGoalData ingredientSelectStep:
                        GameObject ingredientSelectStepObject = Instantiate(_ingredientSelectStepObject, transform);
                        // A prefab without this view model is still instantiated and recorded, but
                        // it shows no content and uses up no number.
                        if (ingredientSelectStepObject.TryGetComponent(out IngredientSelectStepListUIViewModel ingredientSelectStepSlotViewModel))
                        {
                            ingredientSelectStepSlotViewModel.SetContent(++index, ingredientSelectStep);
                        }
                        _createdStepObjects.Add(ingredientSelectStepObject);
                        break;
                    case FireControlPhaseGoalData fireControlStep:
                        GameObject fireControlStepObject = Instantiate(_fireControlStepObject, transform);
                        if (fireControlStepObject.TryGetComponent(out FireControlStepUIViewModel fireControlStepSlotViewModel))
                        {
                            fireControlStepSlotViewModel.SetContent(++index, fireControlStep);
                        }
                        _createdStepObjects.Add(fireControlStepObject);
                        break;
                    case LadleStirPhaseGoalData ladleStirPhaseGoalData:
                        GameObject ladleStirStepObject = Instantiate(_ladleStirStepObject, transform);
                        if (ladleStirStepObject.TryGetComponent(out LadleStirStepUIViewModel ladleStirStepSlotViewModel))
                        {
                            ladleStirStepSlotViewModel.SetContent(++index, ladleStirPhaseGoalData);
                        }
                        _createdStepObjects.Add(ladleStirStepObject);
                        break;
                }
            }
        }

        public void RemoveAllItems()
        {
            // Nothing has been created, so there is nothing to destroy.
            if(_createdStepObjects.Count <= 0)
                return;
            
            foreach (GameObject stepObject in _createdStepObjects)
            {
                // Unity's Destroy takes effect at the end of the current frame, not immediately.
                Destroy(stepObject);
            }
        }
    }
}
