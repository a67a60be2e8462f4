/*
 * Shows a ladle-stir step's goal direction as an icon. A ClockWise goal picks _clockwiseIcon and
 * any other direction picks _counterClockwiseIcon.
 */
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using TalviNex.UI.Core.UVMP.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.BrewingFlowUI.Views
{
    public class BrewingRecipe_LadleStirPhaseUIView : BrewingRecipeStepUIView
    {
        [SerializeField] private Image _stirDirectionIconView;

        [SerializeField] private Sprite _clockwiseIcon;
        [SerializeField] private Sprite _counterClockwiseIcon;
        
        public override void SetContent(TalviNex.Core.ContentDatabase.Brewing.Data.BrewingRecipe.BrewingStep step)
        {
            var goalData = step.GoalData as LadleStirPhaseGoalData;
            
            _stirDirectionIconView.sprite =
                goalData.GoalDirection == LadleStirPhaseGoalData.LadleDirection.ClockWise
                    ? _clockwiseIcon
                    : _counterClockwiseIcon;
            
            // Resizing after the swap keeps the image at the chosen sprite's own pixel size, since
            // the two icons may differ in size.
            _stirDirectionIconView.SetPixelNativeSize();
        }
    }
}
