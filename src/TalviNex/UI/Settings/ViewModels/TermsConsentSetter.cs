/*
 * Links a settings checkbox to the stored terms-consent state. Binding shows the current consent
 * and makes submit open the consent popup. The popup's accept and decline callbacks save true or
 * false and update the checkbox. For users located in China, the row is deactivated and vertical
 * navigation is rebuilt without it.
 */
using TalviNex.UI.Core.UVMP;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI.Settings.ViewModels
{
    public class TermsConsentSetter: UIViewModel
    {
        [SerializeField] private SettingMenuCheckbox _settingMenuCheckbox;
        [SerializeField] private SelectableUiElement _selectableUiElement;

        [SerializeField] private VerticalNavigationAutoConfigure _verticalNavigationAutoConfigure;
        
        protected override void BindViews()
        {
            _settingMenuCheckbox.SetValue(ConsentManager.IsGranted);
            _selectableUiElement.SubmitEvent.AddListener(ShowTermsConsentPopup);
        
            if (LocationChecker.IsUserInChina())
            {
                gameObject.SetActive(false);
                // Reconfigured after deactivation so vertical navigation skips the hidden row.
                _verticalNavigationAutoConfigure.AutoConfigure();
            }
        }

        protected override void UnbindViews()
        {
            _selectableUiElement.SubmitEvent.RemoveListener(ShowTermsConsentPopup);
        }

        private void ShowTermsConsentPopup()
        {
            StartCoroutine(TermsConsentPopup.Show(true, true, 
                () =>
                {
                    SaveTermsConsentValue(true);
                },
                () =>
                {
                    SaveTermsConsentValue(false);
                }));
        }

        private void SaveTermsConsentValue(bool value)
        {
            // Saves first, then mirrors the value on the checkbox so the display matches what was
            // stored.
            ConsentManager.SaveConsent(value);
            _settingMenuCheckbox.SetValue(value);
        }
    }
}
