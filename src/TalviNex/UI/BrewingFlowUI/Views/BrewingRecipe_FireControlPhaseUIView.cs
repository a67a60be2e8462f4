/*
 * Shows a fire-control step's target fire level as text; the step's goal data is expected to be
 * fire-control goal data, since it is cast with as and used directly.
 */
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using TMPro;
using UnityEngine;

namespace TalviNex.UI.BrewingFlowUI.Views
{
    public class BrewingRecipe_FireControlPhaseUIView : BrewingRecipeStepUIView
    {
        [SerializeField] private TextMeshProUGUI _fireLevelTextView;
        
        public override void SetContent(TalviNex.Core.ContentDatabase.Brewing.Data.BrewingRecipe.BrewingStep step)
        {
            var goalData = step.GoalData as FireControlPhaseGoalData;
            
            _fireLevelTextView.text = goalData.FireLevel.ToString();
        }
    }
}
