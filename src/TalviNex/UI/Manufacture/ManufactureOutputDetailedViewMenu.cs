/*
 * Detail menu for regular manufacturing, where the player picks a crafter count with a counter
 * that wraps around. SetMaxQuantity sets the upper bound and resets the counter to 1.
 * SetAdjustCounterAmount moves the counter within 1 to that bound and refreshes the required
 * ingredient count. StartManufacture passes the chosen count to the craft request.
 */
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.UI.Manufacture
{
    public class ManufactureOutputDetailedViewMenu : OutputDetailedViewMenu
    {
        [SerializeField] private LocalizedString _agreementText;
        [SerializeField] private LocalizedString _cantText;

        [SerializeField] private AdjustCounterUIViewModel _adjustCounterUIViewModel;
        [SerializeField] private PassiveInputContextUIView _passiveInputContextUIView;
        
        /// <summary>
        /// Upper bound of the counter. With a value of 1 the counter stays unfocused and every
        /// adjustment lands back on 1.
        /// </summary>
        private int _maxQuantity = 1;

        private void OnEnable()
        {
            _passiveInputContextUIView.Activate();
        }

        private void OnDisable()
        {
            _passiveInputContextUIView.Deactivate();
        }

        public void SetMaxQuantity(int maxQuantity)
        {
            _maxQuantity = maxQuantity;
            _adjustCounterUIViewModel.SetAmountWithoutNotify(1);
            _adjustCounterUIViewModel.IsFocused = maxQuantity > 1;
        }

        public override void UpdateViewInternal()
        {
            UpdateItemInformationView();
            UpdateIngredientCountText(GetRecipeRequiredItemCount());
        }
        
        /// <summary>
        /// Asks the model with the chosen count, at least 1, instead of using the base class
        /// comparison of possessed against required ingredients.
        /// </summary>
        protected override bool IsCraftConditionQualified(int quantity = 1)
        {
            var crafterCount = Mathf.Max(quantity, 1);
            return _data.ManufactureModel.CanCraft(_craftRecipeDataModel.Recipe, crafterCount);
        }

        public override void OnAcquireNavigationFocus()
        {
            _data.UiInputBinder.CancelInput += CloseShortcut;
            _data.UiInputBinder.StartInput += StartManufacture;
        }

        public override void OnLooseNavigationFocus()
        {
            _data.UiInputBinder.CancelInput -= CloseShortcut;
            _data.UiInputBinder.StartInput -= StartManufacture;
        }
        
        private void CloseShortcut()
        {
            Close();
        }

        private void StartManufacture()
        {
            var crafterCount = _adjustCounterUIViewModel.Amount;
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

        public void SetAdjustCounterAmount(PassiveInputProcessor sender)
        {
            // A zero axis value is ignored, so a released input leaves the amount unchanged.
            if (sender.SignedSingleAxis == 0)
            {
                return;
            }
            var adjustMinOffset = sender.SignedDoubleAxis.x;
   
            _adjustCounterUIViewModel.PlayAdjustAnimation(adjustMinOffset);
            // Wraps around the range 1 to _maxQuantity. With a maximum of 5, amount 5 plus 1 gives
            // Repeat(5, 5) + 1 = 1, and amount 1 minus 1 gives Repeat(-1, 5) + 1 = 5.
            var value = Mathf.Repeat(_adjustCounterUIViewModel.Amount - 1 + adjustMinOffset, _maxQuantity) + 1;
            _adjustCounterUIViewModel.SetAmountWithoutNotify((int)value);
            UpdateIngredientCountText(GetRecipeRequiredItemCount((int)value));
        }
    }
}
