/*
 * Shows the details of one incubator recipe and turns the start input into either a start or a
 * cancel request. Two view paths write to the same localized text fields. UpdateViewInternal shows
 * the expected result, built from the machine spec plus table lookups. UpdateViewAsCurrentState
 * shows the remaining time and repeats of a running incubation. Each path sets _isActivated, and
 * the focus methods read that flag to choose which start handler to bind. SetIncubatorStateInfo
 * must be called before either path, since both read its MachineSpec.
 */
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase;
using TalviNex.Manufacture;
using TalviNex.Time;
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

namespace TalviNex.UI.Manufacture
{
    public class IncubatorOutputDetailedViewMenu : OutputDetailedViewMenu
    {
        [SerializeField, Foldout("Text Localize")] private LocalizeStringEvent _requireTimeContentLocalizeStringEvent;
        [SerializeField, Foldout("Text Localize")] private LocalizedString _requireTimeContentLocalizedStringReference;

        [SerializeField, Foldout("Text Localize")] private LocalizeStringEvent _outputAmountContentLocalizeStringEvent;
        [SerializeField, Foldout("Text Localize")] private LocalizedString _outputAmountContentLocalizedStringReference;

        [SerializeField, Foldout("Text Localize")] private LocalizeStringEvent _repeatCountContentLocalizeStringEvent;
        [SerializeField, Foldout("Text Localize")] private LocalizedString _repeatCountContentLocalizedStringReference;
        [SerializeField, Foldout("Text Localize")] private LocalizedString _currentRepeatCountContentLocalizedStringReference;

        [SerializeField, Foldout("Text Localize")] private LocalizeStringEvent _holdGuideText;
        [SerializeField, Foldout("Text Localize")] private LocalizeStringEvent _keyGuideTextLocalizedStringEvent;
        [SerializeField, Foldout("Text Localize")] private LocalizedString _incubateStartLocalizedStringReference;
        [SerializeField, Foldout("Text Localize")] private LocalizedString _incubateCancelLocalizedStringReference;
        [SerializeField, Foldout("Text Localize")] private LocalizedString _incubateStringReference;
        [SerializeField, Foldout("Text Localize")] private LocalizedString _incubateCancelStringReference;

        [SerializeField, Foldout("Text Localize")] private LocalizedString _cantText;
        
        /// <summary>
        /// Both view paths and GetRecipeRequiredItemCount read this without a null check, so it has
        /// to be set before the view or the ingredient count is computed.
        /// </summary>
        private IncubatorStateInfo _incubatorStateInfo;
        /// <summary>
        /// UpdateViewInternal sets this to false and UpdateViewAsCurrentState sets it to true. The
        /// acquire and loose focus methods both branch on it, so it must not change while the menu
        /// holds focus, or the handler that gets removed differs from the one that was added.
        /// </summary>
        private bool _isActivated;

        public void SetIncubatorStateInfo(IncubatorStateInfo incubatorStateInfo)
        {
            _incubatorStateInfo = incubatorStateInfo;
        }
        
        /// <summary>
        /// Uses the machine spec's final material count for the recipe instead of the recipe's own
        /// count. A quantity of zero or less counts as one, so a spec count of 3 with quantity 0
        /// needs 3.
        /// </summary>
        protected override int GetRecipeRequiredItemCount(int quantity = 1)
        {
            return _incubatorStateInfo.MachineSpec.CalculateFinalRequiredMaterialCount(_craftRecipeDataModel.Recipe) * Mathf.Max(quantity, 1);
        }
        
        public override void UpdateViewInternal()
        {
            // Marks the menu as showing a not-yet-started incubation, so the next focus binds the
            // start input to StartIncubate.
            _isActivated = false;
            UpdateItemInformationView();
            UpdateIngredientCountText(GetRecipeRequiredItemCount());
            UpdateIncubationInfoViewAsExpectedResult();
            
            void UpdateIncubationInfoViewAsExpectedResult()
            {
                var estimateTime = CalculateFinalEstimateTime();
                // A TotalHours value within float tolerance of its ceiling is shown as that whole
                // hour, and any other value is truncated. So 1.9999999 hours shows 2, while 1.5
                // hours shows 1, with the 30 coming from Minutes.
                var hourLabel = Mathf.Approximately((float)estimateTime.TotalHours, (float)Math.Ceiling(estimateTime.TotalHours))
                    ? (int)Math.Ceiling(estimateTime.TotalHours)
                    : (int)estimateTime.TotalHours;

                _requireTimeContentLocalizeStringEvent.StringReference =
                    SetLocalizedStringReferenceWithVariable(_requireTimeContentLocalizedStringReference,
                        new[] { "hour", "minute" }, new[] { hourLabel, estimateTime.Minutes });
                _outputAmountContentLocalizeStringEvent.StringReference =
                    SetLocalizedStringReferenceWithVariable(_outputAmountContentLocalizedStringReference,
                        new[] { "amount" }, new[] { CalculateFinalOutputAmount() });
                _repeatCountContentLocalizeStringEvent.StringReference =
                    SetLocalizedStringReferenceWithVariable(_repeatCountContentLocalizedStringReference,
                        new[] { "count" }, new[] { _incubatorStateInfo.MachineSpec.TotalRepeatCount });
                // In the expected-result state the hold and key guides show the start texts;
                // UpdateViewAsCurrentState swaps in the cancel texts.
                _holdGuideText.StringReference = _incubateStringReference;
                _keyGuideTextLocalizedStringEvent.StringReference = _incubateStartLocalizedStringReference;
                
                int CalculateFinalOutputAmount()
                {
                    var fathersRecipeItemDefinition = ManufactureCrafter.GetIngredientFromRecipe(_craftRecipeDataModel.Recipe);
                    // Without an ingredient definition the whole amount shown is 0, not the spec's
                    // base amount.
                    if (!fathersRecipeItemDefinition)
                    {
                        return 0;
                    }
                    // The extra output is looked up for this ingredient with the incubator as
                    // requester and added to the spec's base amount, so a base of 2 plus 1 extra
                    // shows 3.
                    var additionalOutputAmount =
                        CreatureAdditionalOutputTableAsset.CalculateAdditionalOutputAmount(fathersRecipeItemDefinition,
                            CreatureAdditionalOutputTableAsset.RequesterType.Incubator);
                   
                    return _incubatorStateInfo.MachineSpec.OutputAmount + additionalOutputAmount;
                }
                
                GameTime CalculateFinalEstimateTime()
                {
                    var recipeConfiguredEstimateTime = _incubatorStateInfo.MachineSpec.EstimateTime;
                    var offset = IncubatorEstimateTimeOffsetTableAsset.CalculateEstimateTimeOffset(_craftRecipeDataModel.Recipe);
  
                    // The recipe's offset from the table is added to the spec time before
                    // validation, so the shown time can differ from the spec value.
                    var finalEstimateTime = recipeConfiguredEstimateTime + offset;
                    
                    finalEstimateTime = ValidateEstimateTime(finalEstimateTime);
                    return finalEstimateTime;
                }
                GameTime ValidateEstimateTime(GameTime estimateTime)
                {
                    // Anything under ten minutes (600,000 ms) logs a warning and is replaced by
                    // exactly ten minutes.
                    if (estimateTime.TotalMilliSeconds < 10 * 60 * 1000L)
                    {
                        Debug.LogWarning("[IncubatorMachine] '소요 시간'에는 10분 이하의 시간을 설정 할 수 없습니다.", this);
                        estimateTime = new GameTime(10 * 60 * 1000L);
                    }
                    
                    // A minutes part that is not a multiple of ten logs a warning, and AddSeconds
                    // receives the gap to the next multiple: 43 minutes leaves a remainder of 3,
                    // giving 420 seconds.
                    var restMinutes = estimateTime.Minutes % 10;
                    if (restMinutes != 0)
                    {
                        Debug.LogWarning("[IncubatorMachine] '소요 시간'의 '분'항목은 10분 단위만 사용할 수 있습니다.", this);
                        estimateTime.AddSeconds((10 - restMinutes) * 60L);
                    }
                    
                    return estimateTime;
                }
            }
        }

        public void UpdateViewAsCurrentState()
        {
            // Marks the menu as showing a running incubation, so the next focus binds the start
            // input to CancelIncubate. Unlike UpdateViewInternal, this path leaves the ingredient
            // count text as it was.
            _isActivated = true;
            UpdateItemInformationView();
            UpdateIncubationInfoViewAsCurrentState();

            void UpdateIncubationInfoViewAsCurrentState()
            {
                // The remaining time gets the same hour rounding as the estimate but skips the
                // ten-minute validation.
                var remainingTime = _incubatorStateInfo.RemainingTime.Value;
                
                var hourLabel = Mathf.Approximately((float)remainingTime.TotalHours, (float)Math.Ceiling(remainingTime.TotalHours))
                    ? (int)Math.Ceiling(remainingTime.TotalHours)
                    : (int)remainingTime.TotalHours;
                
                _requireTimeContentLocalizeStringEvent.StringReference =
                    SetLocalizedStringReferenceWithVariable(_requireTimeContentLocalizedStringReference,
                        new[] { "hour", "minute" }, new[] { hourLabel, remainingTime.Minutes });

                // Uses the spec's stored additional amount rather than the table lookup used for
                // the expected result.
                var totalOutputLabel = _incubatorStateInfo.MachineSpec.OutputAmount + _incubatorStateInfo.MachineSpec.AdditionalOutputAmount;
                _outputAmountContentLocalizeStringEvent.StringReference =
                    SetLocalizedStringReferenceWithVariable(_outputAmountContentLocalizedStringReference,
                        new[] { "amount" }, new[] { totalOutputLabel });
                
                var totalRepeatLabel = _incubatorStateInfo.MachineSpec.TotalRepeatCount;
                var remainRepeatLabel = _incubatorStateInfo.RemainingRepeatCount;
                // The running state uses a separate string that takes both remain and total
                // variables, instead of the count-only string.
                _repeatCountContentLocalizeStringEvent.StringReference =
                    SetLocalizedStringReferenceWithVariable(_currentRepeatCountContentLocalizedStringReference,
                        new[] { "remain", "total" }, new[] { remainRepeatLabel, totalRepeatLabel });
                _holdGuideText.StringReference = _incubateCancelStringReference;
                _keyGuideTextLocalizedStringEvent.StringReference = _incubateCancelLocalizedStringReference;
            }
        }

        /// <summary>
        /// Sets the variables on the passed LocalizedString itself and returns that same instance;
        /// names and values are paired by index, so both arrays must have the same length. The
        /// same strings serve every opening, so a variable set before is replaced (adding it again
        /// threw).
        /// </summary>
        private LocalizedString SetLocalizedStringReferenceWithVariable(LocalizedString stringReference, string[] variableNames, int[] values)
        {
            for (var i = 0; i < variableNames.Length; i++)
            {
                stringReference[variableNames[i]] = new UnityEngine.Localization.SmartFormat.PersistentVariables.IntVariable { Value = values[i] };
            }

            return stringReference;
        }


        public override void OnAcquireNavigationFocus()
        {

            // CancelInput closes the menu in both states; only the StartInput handler depends on
            // the last view path used.
            _data.UiInputBinder.CancelInput += CloseShortcut;

            if (!_isActivated)
            {
                _data.UiInputBinder.StartInput += StartIncubate;
            }
            else
            {
                _data.UiInputBinder.StartInput += CancelIncubate;
            }
        }

        public override void OnLooseNavigationFocus()
        {
            _data.UiInputBinder.CancelInput -= CloseShortcut;

            if (!_isActivated)
            {
                _data.UiInputBinder.StartInput -= StartIncubate;
            }
            else
            {
                _data.UiInputBinder.StartInput -= CancelIncubate;
            }
        }

        private void CloseShortcut()
        {
            Close();
        }

        private void StartIncubate()
        {
            // Incubation always requests a single crafter. When the model refuses, only a
            // localized system message is posted and StartEvent is not raised.
            const int crafterCount = 1;
            if (_data.ManufactureModel.CanCraft(_craftRecipeDataModel.Recipe, crafterCount))
            {
                _data.ManufactureUI.OnCraftRequested.Invoke(_craftRecipeDataModel.Recipe, crafterCount);
                _data.StartEvent.Invoke();
            }
            else
            {
                var systemMessageFormat = new SystemMessageFormat(_cantText.GetLocalizedString());
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Default, systemMessageFormat);
            }
        }

        private void CancelIncubate()
        {
            // This cast requires the data's ManufactureUI to be an IncubatorUI; any other type
            // throws InvalidCastException. The menu closes after the cancel request is raised.
            var incubatorUI = (IncubatorUI)_data.ManufactureUI;
            incubatorUI.OnCancelRequested.Invoke();
            CloseShortcut();
        }
    }
}
