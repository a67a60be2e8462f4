/*
 * Displays a delivery's title, offerings and reward through the open/close controller contract.
 * Open accepts full delivery UI data, or a preview holding only an ID, which it looks up and
 * rebuilds as full data. The offering view is initialized exactly once, by whichever of Start or
 * Open runs first.
 */
using TalviNex.UI.Core;
using UnityEngine.Localization.Components;
using UnityEngine;

namespace TalviNex
{
    public class DeliveryViewerUI : MonoBehaviour, IUIController
    {
        [SerializeField] LocalizeStringEvent _titleText;
        [SerializeField] LocalizeStringEvent _conditionText;
        [SerializeField] DeliveryOfferingView _offeringView;
        [SerializeField] DeliveryRewardView _rewardView;

        public bool IsOpened { get; private set; }

        bool _initialized;

        void Start()
        {
            // Hiding only when not opened keeps a panel that Open showed before Start ran from
            // being switched off.
            if (!IsOpened && gameObject.activeSelf) gameObject.SetActive(false);
            EnsureInitialized();
        }

        private void EnsureInitialized()
        {
            if (_initialized) return;
            _offeringView.Initialize();
            _initialized = true;
        }

        #region IUIController Methods

        void IUIController.Open(IUIData data)
        {
            // A repeated Open is ignored, so shown content stays until Close.
            if (IsOpened) return;
            // The preview page (the dialogue's OpenDeliveryViewer) is handed the delivery data's key only.
            if (data is DeliveryPreviewUIData preview && DeliveryManager.TryGetDeliveryData(preview.DeliveryDataID, out var previewData))
                data = new DeliveryUIData(null, previewData, previewData.OfferingList, null, null, true);
            // Any other data type, or a preview whose ID lookup fails, leaves the panel closed.
            if (data is not DeliveryUIData deliveryUIData) return;

            gameObject.SetActive(true);

            _titleText.StringReference = deliveryUIData.DeliveryData.DeliveryName;
            _conditionText.gameObject.SetActive(deliveryUIData.IsInstantDelivery == false);

            EnsureInitialized();
            _offeringView.SetUp(deliveryUIData, null, null);
            _rewardView.SetUp(deliveryUIData.Client, deliveryUIData.DeliveryData);

            IsOpened = true;
        }

        void IUIController.Close()
        {
            if (!IsOpened) return;

            gameObject.SetActive(false);
            IsOpened = false;
        }

        void IUIController.ReceiveExtraData(IUIData extraData)
        {
        }
        #endregion
        
        /// <summary>
        /// Show and Hide leave IsOpened unchanged, so the Open and Close guards still follow the
        /// last Open or Close.
        /// </summary>
        public void Show() => gameObject.SetActive(true);
        public void Hide() => gameObject.SetActive(false);
    }
}
