/*
 * Shows the selected fish's header from its data and catch record. The picture and the name need
 * at least one recorded catch. The grade is shown whenever fish data is given, caught or not.
 */
using TalviNex.UI.Core.UVMP;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.FishingEncyclopedia.ViewModels
{
    /// <summary>
    /// The head of the selected fish's details: its picture, name and grade. A fish never caught shows
    /// neither its picture nor its name.
    /// </summary>
    public class FishDetailHeaderUIViewModel : UIViewModel
    {
        [SerializeField] private Image _fishImageView;
        [SerializeField] private TextMeshProUGUI _nameTextView;
        [SerializeField] private GradeUIViewModel _gradeViewModel;
        [SerializeField] private string _unknownName = "???";

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }

        public void UpdateDetail(IFishData fishData, FishRecordData fishRecordData)
        {
            // A null fish or record counts as not caught, so the fishData reads below run only
            // when isCaught holds.
            var isCaught = fishData != null && fishRecordData != null && fishRecordData.TotalCatchCount > 0;
            if (_fishImageView)
            {
                // A caught fish with no sprite still keeps the image turned off.
                _fishImageView.enabled = isCaught && fishData.FishImage;
                _fishImageView.sprite = isCaught ? fishData.FishImage : null;
            }
            if (_nameTextView)
                _nameTextView.text = isCaught ? fishData.LocalizedName : _unknownName;
            // An uncaught fish still shows its grade; with no fish data the grade is set to 0.
            if (_gradeViewModel)
                _gradeViewModel.SetGrade(fishData != null ? (int)fishData.Grade : 0);
        }
    }
}
