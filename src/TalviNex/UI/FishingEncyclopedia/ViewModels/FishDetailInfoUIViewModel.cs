using TalviNex.UI.Core.UVMP;
using TMPro;
using UnityEngine;

namespace TalviNex.UI.FishingEncyclopedia.ViewModels
{
    /// <summary>
    /// The body of the selected fish's details: its description, the smallest and largest caught, and how many
    /// were caught (variants apart). A fish never caught shows no description or sizes.
    /// </summary>
    public class FishDetailInfoUIViewModel : UIViewModel
    {
        [SerializeField] private TextMeshProUGUI _descriptionTextView;
        [SerializeField] private TextMeshProUGUI _sizeTextView;
        [SerializeField] private TextMeshProUGUI _normalCatchCountTextView;
        [SerializeField] private TextMeshProUGUI _variantCatchCountTextView;
        [SerializeField] private string _sizeFormat = "{0:0.0} ~ {1:0.0}cm";

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }

        public void UpdateDetail(IFishData fishData, FishRecordData fishRecordData)
        {
            var isCaught = fishData != null && fishRecordData != null && fishRecordData.TotalCatchCount > 0;
            SetText(_descriptionTextView, isCaught ? fishData.LocalizedDescription : string.Empty);
            SetText(_sizeTextView, isCaught ? string.Format(_sizeFormat, fishRecordData.MinSize, fishRecordData.MaxSize) : string.Empty);
            SetText(_normalCatchCountTextView, (fishRecordData?.NormalCatchCount ?? 0).ToString());
            SetText(_variantCatchCountTextView, (fishRecordData?.VariantCatchCount ?? 0).ToString());
        }

        private static void SetText(TextMeshProUGUI view, string text)
        {
            if (view)
                view.text = text;
        }
    }
}
