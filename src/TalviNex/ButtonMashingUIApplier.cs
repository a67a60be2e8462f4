/*
 * Shows the gauge image when mashing starts and hides it on success, failure or cancel. Its
 * fillAmount follows each normalized value broadcast by the value controller. Subscriptions made
 * in Awake are undone in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class ButtonMashingUIApplier : MonoBehaviour
    {
        [SerializeField]
        private ButtonMashingController ButtonMashingController;
        [SerializeField]
        private ButtonMashingValueController ButtonMashingValueController;

        [SerializeField]
        private Image _mashingCurrentValueIndicator;

        private void Awake()
        {
            ButtonMashingController.MashingStartEvent += OpenButtonMashingUI;
            ButtonMashingController.MashingFailEvent += CloseButtonMashingUI;
            ButtonMashingController.MashingSuccessEvent += CloseButtonMashingUI;
            ButtonMashingController.MashingCancelEvent += CloseButtonMashingUI;

            ButtonMashingValueController.ValueChangeEvent += ApplyCurrentValueToIndicator;
        }

        private void OpenButtonMashingUI()
        {
            // Only the indicator's GameObject is toggled; its fill stays as last set until the
            // next value broadcast.
            _mashingCurrentValueIndicator.gameObject.SetActive(true);
        }

        private void CloseButtonMashingUI()
        {
            _mashingCurrentValueIndicator.gameObject.SetActive(false);
        }

        private void ApplyCurrentValueToIndicator(float currentValue)
        {
            // The value arrives as CurrentValue divided by MaxValue and, because CurrentValue is
            // clamped, stays in 0 to 1, the range fillAmount uses.
            _mashingCurrentValueIndicator.fillAmount = currentValue;
        }

        private void OnDestroy()
        {
            ButtonMashingController.MashingStartEvent -= OpenButtonMashingUI;
            ButtonMashingController.MashingFailEvent -= CloseButtonMashingUI;
            ButtonMashingController.MashingSuccessEvent -= CloseButtonMashingUI;
            ButtonMashingController.MashingCancelEvent -= CloseButtonMashingUI;

            ButtonMashingValueController.ValueChangeEvent -= ApplyCurrentValueToIndicator;
        }
    }
}
