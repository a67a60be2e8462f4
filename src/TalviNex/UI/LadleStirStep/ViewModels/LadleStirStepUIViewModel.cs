/*
 * Fills one ladle-stir step row with its step number, a direction icon and the stir count.
 */
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using TalviNex.UI.Core.UVMP;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.LadleStirStep.ViewModels
{
    public class LadleStirStepUIViewModel : UIViewModel
    {
        [SerializeField] private Sprite _clockWiseStirSprite;
        [SerializeField] private Sprite _counterClockWiseStirSprite;
        [SerializeField] private TextMeshProUGUI _sequenceTextView;
        [SerializeField] private Image _ladleStirDirectionView;
        [SerializeField] private TextMeshProUGUI _countTextView;
        
        protected override void BindViews() { }

        protected override void UnbindViews() { }
        
        public void SetContent(int sequence, LadleStirPhaseGoalData data)
        {
            _sequenceTextView.text = sequence.ToString();

            // Every direction other than ClockWise gets the counter-clockwise sprite.
            if(data.GoalDirection == LadleStirPhaseGoalData.LadleDirection.ClockWise)
                _ladleStirDirectionView.sprite = _clockWiseStirSprite;
            else
                _ladleStirDirectionView.sprite = _counterClockWiseStirSprite;

            // A stir count of 3 shows "3".
            _countTextView.text = data.StirCount.ToString();
        }
    }
}
