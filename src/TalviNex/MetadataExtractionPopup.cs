/*
 * Drives a popup that asks for confirmation before a metadata extraction and then shows the
 * extraction's progress. Show opens it with the confirm callback as its only argument. The button
 * runs that callback once and then hides itself. The caller then feeds SetProgress, ends with
 * SetComplete and yields on the Close coroutine until the popup has fully closed.
 */
using System.Collections;
using UnityEngine;
using UE = UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex
{
    public class MetadataExtractionPopup : StaticPopup
    {
        private MetadataExtractionConfirmCallback _confirmCallback = null;

        [SerializeField] private LocalizedString _completeString;
        [SerializeField] private CanvasGroup _progressGroupView;
        [SerializeField] private GaugeUIView _progressGaugeView;

        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            // This calls base.Initialize with false, not base.Initialized.
            base.Initialize(navigationalUIStack, false);

            // Exactly one argument is accepted, and it must be a
            // MetadataExtractionConfirmCallback; anything else throws ArgumentException.
            if(args.Length == 1)
            {
                if (args[0] is MetadataExtractionConfirmCallback confirmCallback)
                {
                    _confirmCallback = confirmCallback;
                }
                else
                {
                    throw new System.ArgumentException();
                }
            }
            else
            {
                throw new System.ArgumentException();
            }

            _button.SubmitEvent.AddListener(Button_Confirm);
            _button.CancelEvent.AddListener(Button_Confirm);
            // The progress group stays invisible until SetProgress or SetComplete sets its alpha
            // to 1.
            _progressGroupView.alpha = 0.0f;
        }

        /// <summary>
        /// The listeners are removed before the callback runs, so a repeated submit or cancel
        /// cannot start the confirm callback a second time.
        /// </summary>
        private void Button_Confirm()
        {
            _button.SubmitEvent.RemoveListener(Button_Confirm);
            _button.CancelEvent.RemoveListener(Button_Confirm);
            _confirmCallback?.Invoke();
            _button.gameObject.SetActive(false);
        }

        public void SetProgress(float progress, int count, int total)
        {
            _progressGroupView.alpha = 1.0f;
            _progressGaugeView.PrimaryAmount = Mathf.Clamp01(progress);
            // The count is capped at the total: count 12 with total 10 shows "10 / 10". A total of
            // 0 or less shows no text.
            _progressGaugeView.OverlayText = total > 0 ? $"{Mathf.Min(count, total)} / {total}" : string.Empty;
        }

        public void SetComplete()
        {
            _progressGroupView.alpha = 1.0f;
            _progressGaugeView.PrimaryAmount = 1.0f;
            _progressGaugeView.OverlayText = _completeString.GetLocalizedString();
        }

        /// <summary>
        /// Yields one frame at a time until CloseCompletelyWithCallback's callback sets the flag,
        /// so a caller that yields on this waits for the close to finish.
        /// </summary>
        public IEnumerator Close()
        {
            bool closeComplete = false;
            CloseCompletelyWithCallback(() => closeComplete = true);

            while(!closeComplete)
            {
                yield return null;
            }
        }

        public static MetadataExtractionPopup Show(MetadataExtractionPopup popupPrefab, MetadataExtractionConfirmCallback confirmCallback)
        {
            // Returns null if the factory's result is not a MetadataExtractionPopup.
            return PopupFactory.Show(popupPrefab, false, confirmCallback) as MetadataExtractionPopup;
        }
    }

}
