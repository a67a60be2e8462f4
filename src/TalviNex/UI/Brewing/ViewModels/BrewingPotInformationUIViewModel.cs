/*
 * Shows a brewing pot's name, level, durability loss per brew, maximum brew count, current
 * durability and failure chance, and can overlay the durability expected after a planned brew.
 * SetContent caches the pot's stats from the context data and forces a full redraw through
 * UpdateContent. ApplyEstimatedResult then draws the estimate for a recipe and batch size on top,
 * and sets a flag. While that flag is set, later UpdateContent calls redraw the base values and
 * clear the estimate views again. The flag is cleared only by SetContent.
 */
#region

using NaughtyAttributes;
using SerializableDictionary.Runtime;
using TalviNex.Core.ContentDatabase;
using TalviNex.NewBrewing.PotData;
using TalviNex.UI.BrewingRecipeList;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

#endregion

namespace TalviNex.UI.Brewing.ViewModels
{
    public class BrewingPotInformationUIViewModel : UIViewModel
    {
        [BoxGroup("Views")] [SerializeField] private TextMeshProUGUI _potNameView;

        [BoxGroup("Views")] [SerializeField] private TextMeshProUGUI _potLevelView;

        [BoxGroup("Views")] [SerializeField] private TextMeshProUGUI _defaultDurabilityLossTextView;

        [BoxGroup("Views")] [SerializeField] private TextMeshProUGUI _improvedDurabilityLossTextView;

        [BoxGroup("Views")] [SerializeField] private TextMeshProUGUI _defaultDurabilityLossAmountView;

        [BoxGroup("Views")] [SerializeField] private TextMeshProUGUI _improvedDurabilityLossAmountView;

        [BoxGroup("Views")] [SerializeField] private TextMeshProUGUI _maxBrewingCountView;

        [BoxGroup("Views")] [SerializeField] private GaugeUIView _durabilityGaugeUIView;

        [BoxGroup("Views")] [SerializeField] private TextMeshProUGUI _currentDurabilityRatioView;

        [BoxGroup("Views")] [SerializeField] private GameObject _durabilityLossIndicatorArrowView;

        [BoxGroup("Views")] [SerializeField] private TextMeshProUGUI _estimatedDurabilityRatioView;

        [BoxGroup("Views")] [SerializeField] private Image _estimatedDurabilityLossGaugeView;

        [BoxGroup("Views")]
        [SerializeField]
        private UnityEngine.Localization.Components.LocalizeStringEvent _failureProbabilityTitleText;

        [BoxGroup("Views")] [SerializeField] private TextMeshProUGUI _failProbabilityView;

        [BoxGroup("Views")] [SerializeField] private CanvasGroup _canvasGroup;

        [SerializeField] private Color _defaultDurabilityLossTextColor;

        [SerializeField] private Color _notAppliedDurabilityLossTextColor;

        [SerializeField] private Color _estimatedDurabilityTextColor;

        [SerializeField] private Color _zeroFailureProbabilityColor;

        [SerializeField] private LocalizedString _failureProbabilityOnAutoBrewingLocalizedString;

        [SerializeField] private LocalizedString _failureProbabilityLocalizedString;

        [InfoBox("해당 컬러 테이블에는 항상 위에서부터 순서대로 낮은 값으로부터의 임계치를 입력해야 합니다.\n예를 들어 30, 60, 99 와 같이 순서대로 입력하면 구간은 총 0~30, 31~60, 61~99 세 구간으로 나뉘게 됩니다.")]
        [SerializeField]
        private SerializableDictionary<int, Color> _failureProbabilityColorTable;

        private BrewingPageUIContextData _contextData;

        /// <summary>
        /// Set by ApplyEstimatedResult and cleared by SetContent; while false, UpdateContent does
        /// nothing unless forced.
        /// </summary>
        private bool _estimatedResultApplied;

        /// <summary>
        /// Copied from the context data in SetContent and read back through the public properties
        /// and the estimate calculation.
        /// </summary>
        private string _potPropID;
        private float _defaultDurabilityLoss;
        private float _improvedDurabilityLoss;
        private int _maxBrewingCount;

        public string PotPropID => _potPropID;
        public float DefaultDurabilityLoss => _defaultDurabilityLoss;
        public float ImprovedDurabilityLoss => _improvedDurabilityLoss;
        public int MaxBrewingCount => _maxBrewingCount;

        /// <summary>
        /// Changes only the canvas group's alpha, so the panel's raycast and interaction settings
        /// stay as they are.
        /// </summary>
        public void Show()
        {
            _canvasGroup.alpha = 1;
        }

        public void Hide()
        {
            _canvasGroup.alpha = 0;
        }

        /// <summary>
        /// Replaces the context data and stats, then forces a redraw, because the non-forced path
        /// would be skipped once the estimate flag is cleared.
        /// </summary>
        public void SetContent(BrewingPageUIContextData contextData)
        {
            _contextData          = contextData;
            _potPropID            = contextData.PropID;
            _defaultDurabilityLoss  = contextData.StatsData.DefaultDurabilityLoss;
            _improvedDurabilityLoss = contextData.StatsData.ImprovedDurabilityLoss;
            _maxBrewingCount      = contextData.StatsData.MaxCraftingQuantity;

            _estimatedResultApplied = false; // 레시피가 다르기 때문에 초기화해줍니다.

            UpdateContent(true);
        }

        public void UpdateContent(bool forceUpdate = false, bool showFailureProbability = true)
        {
            // Non-forced calls redraw only after an estimate has been applied, which also clears
            // that estimate's gauge, arrow and ratio text.
            if (!_estimatedResultApplied && !forceUpdate)
                return;

            var potDef = Opsive.UltimateInventorySystem.Core.InventorySystemManager
                .GetItemDefinition(_contextData.PropID);

            // When the pot item definition is missing, the method logs and returns, and every view
            // keeps whatever it last showed.
            if (!potDef)
            {
                Debug.LogError("[조제솥 정보 UI] " + _contextData.PropID +
                               "에 해당하는 조제솥 아이템이 존재하지 않습니다.");
                return;
            }

            _potNameView.text = InventoryPredefinedRule.Default.GetItemName(potDef);

            _potLevelView.text = "Lv. " + _contextData.StatsMetadata.DisplayLevel;

            _defaultDurabilityLossAmountView.text   = string.Format("{0:f0}", _defaultDurabilityLoss);
            _improvedDurabilityLossAmountView.text = string.Format("{0:f0}", _improvedDurabilityLoss);

            // When a recipe is targeted, both loss rows start in the not-applied color;
            // ApplyEstimatedResult later switches the row for the recipe's tier back to the
            // default color.
            var lossTextColor = _contextData.IsRecipeTargeted
                ? _notAppliedDurabilityLossTextColor
                : _defaultDurabilityLossTextColor;

            _defaultDurabilityLossAmountView.color = lossTextColor;
            _improvedDurabilityLossAmountView.color = lossTextColor;
            _defaultDurabilityLossTextView.color    = lossTextColor;
            _improvedDurabilityLossTextView.color   = lossTextColor;

            _maxBrewingCountView.text = _maxBrewingCount.ToString();

            var maximumDurability = BrewingPotDataHandler.MaxDurability;
            // A pot with no recorded durability is treated as 0, so the gauge reads empty and the
            // ratio reads 0%.
            var currentAmount     = BrewingPotDataHandler.GetCurrentDurability(_contextData.PropID) ?? 0.0f;
            var durabilityRatio   = currentAmount / maximumDurability;

            _durabilityGaugeUIView.SetAmount(currentAmount / maximumDurability);
            _durabilityGaugeUIView.OverlayText = Mathf.CeilToInt(currentAmount) + " / " +
                                                Mathf.RoundToInt(maximumDurability);

            _currentDurabilityRatioView.text = Mathf.RoundToInt(durabilityRatio * 100.0f) + "%";

            // Clears any estimate overlay left by an earlier ApplyEstimatedResult.
            _durabilityLossIndicatorArrowView.SetActive(false);
            _estimatedDurabilityRatioView.gameObject.SetActive(false);
            _estimatedDurabilityLossGaugeView.fillAmount = 0.0f;

            // With showFailureProbability false, the text reads 0%.
            var probability = 0;

            if (showFailureProbability)
            {
                probability = 100 - BrewingPotDataHandler.GetAutoBrewingSuccessProbability(currentAmount);
            }

            // Passes setDefaultColor, so the base view always uses the zero-failure color and
            // ignores the threshold table.
            UpdateFailureProbabilityRatioView(probability, true);
        }

        public void ApplyEstimatedResult(TalviNex.Core.ContentDatabase.Brewing.Data.BrewingRecipe recipe, int brewingCount)
        {
            // A tier of 2 or more selects the improved loss per brew; otherwise the default loss
            // is used.
            var tier = TalviNex.Encyclopedia.GetTaskTier(recipe.ID);

            // For example, an improved loss of 5 with 3 brews gives a loss of 15.
            var lossAmount   = (tier >= 2 ? _improvedDurabilityLoss : _defaultDurabilityLoss) * brewingCount;

            var maximumDurability = BrewingPotDataHandler.MaxDurability;
            var currentAmount     = BrewingPotDataHandler.GetCurrentDurability(_contextData.PropID) ?? 0.0f;
            // Clamped at 0, so a loss larger than the current durability shows an empty result
            // rather than a negative one; for example, current 10 minus loss 15 gives 0.
            var lossResultAmount  = Mathf.Max(currentAmount - lossAmount, 0.0f);

            var colorHex = ColorUtility.ToHtmlStringRGB(_estimatedDurabilityTextColor);

            // Restores the default color on the loss row that applies to this recipe's tier,
            // leaving the other row as UpdateContent colored it.
            SetNotAppliedDurabilityLossTextColor(tier);

            // The fill shows the share of maximum durability that is gone after the brew. For
            // example, max 100, current 80 and loss 30 give a result of 50, so the fill is 0.5.
            _estimatedDurabilityLossGaugeView.fillAmount = Mathf.Clamp01((maximumDurability - lossResultAmount) / maximumDurability);

            // The ratio is rounded up and wrapped in a rich-text color tag; in the example above
            // it reads 50%.
            _estimatedDurabilityRatioView.text = $"<color=#{colorHex}>{Mathf.CeilToInt((lossResultAmount / maximumDurability) * 100.0f)}%</color>";

            _estimatedDurabilityRatioView.gameObject.SetActive(true);
            _durabilityLossIndicatorArrowView.SetActive(true);

            _durabilityGaugeUIView.OverlayText =
                $"<color=#{colorHex}>{Mathf.CeilToInt(lossResultAmount)}</color>" + " / " + Mathf.RoundToInt(maximumDurability);

            // The failure chance comes from the current durability, not the estimated result, and
            // is colored through the threshold table.
            var probability = 100 - BrewingPotDataHandler.GetAutoBrewingSuccessProbability(currentAmount);
            UpdateFailureProbabilityRatioView(probability);

            // Lets later non-forced UpdateContent calls redraw, which removes this estimate.
            _estimatedResultApplied = true;
        }

        /// <summary>
        /// Switches the title's localized string reference between the recipe wording and the
        /// auto-brewing wording.
        /// </summary>
        public void SetFailureProbabilityText(bool isRecipeSelected)
        {
            _failureProbabilityTitleText.StringReference =
                isRecipeSelected ? _failureProbabilityLocalizedString : _failureProbabilityOnAutoBrewingLocalizedString;
        }

        private void UpdateFailureProbabilityRatioView(int probability, bool setDefaultColor = false)
        {
            _failProbabilityView.text = probability + "%";

            if (setDefaultColor)
            {
                _failProbabilityView.color = _zeroFailureProbabilityColor;
                return;
            }

            // Uses the color of the first key, in enumeration order, that is at least the
            // probability. For example, with keys 30, 60, 99 and a probability of 45, the color
            // for 60 is used. Above every key, the color stays unchanged.
            foreach (var value in _failureProbabilityColorTable.Keys)
            {
                if (probability <= value)
                {
                    _failProbabilityView.color = _failureProbabilityColorTable[value];
                    break;
                }
            }
        }

        /// <summary>
        /// Tier 2 and above marks the improved row as applied; lower tiers mark the default row,
        /// matching the loss chosen in ApplyEstimatedResult.
        /// </summary>
        private void SetNotAppliedDurabilityLossTextColor(int tier)
        {
            if (tier >= 2)
            {
                _improvedDurabilityLossAmountView.color = _defaultDurabilityLossTextColor;
                _improvedDurabilityLossTextView.color = _defaultDurabilityLossTextColor;
            }
            else
            {
                _defaultDurabilityLossTextView.color = _defaultDurabilityLossTextColor;
                _defaultDurabilityLossAmountView.color = _defaultDurabilityLossTextColor;
            }
        }

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }
    }
}
