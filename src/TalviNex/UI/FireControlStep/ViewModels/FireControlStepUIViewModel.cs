/*
 * Fills one fire-control step row with its step number and the goal's fire level.
 */
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using TalviNex.UI.Core.UVMP;
using TMPro;
using UnityEngine;

namespace TalviNex.UI.FireControlStep.ViewModels
{
    public class FireControlStepUIViewModel : UIViewModel
    {
        [SerializeField] private TextMeshProUGUI _sequenceTextView;
        [SerializeField] private TextMeshProUGUI _levelTextView;
        
        protected override void BindViews() { }

        protected override void UnbindViews() { }
        
        public void SetContent(int sequence, FireControlPhaseGoalData data)
        {
            // Sequence 2 shows "2. "; the level shows whatever FireLevel.ToString returns.
            _sequenceTextView.text = sequence + ". ";
            _levelTextView.text = data.FireLevel.ToString();
        }
    }
}
