/*
 * Drives a progress timer display for a manufacture machine from the ManufactureTimer events.
 * Starting a timer copies its UI data, picks the in-progress or completed look and shows the
 * canvas. While the canvas is shown, Update copies the progress into the gauge each frame. The end
 * event switches to the result icon and completion text, and finishing hides the canvas and drops
 * the data.
 */
using TalviNex.Manufacture;
using TalviNex.UI.Core.UVMP;
using TalviNex.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Manufacture.ViewModels
{
    // 제작 진행 타이머
    [DefaultExecutionOrder(-91)]
    public class ManufactureTimerUIViewModel : UIViewModel
    {
        /// <summary>
        /// Found under the object parent in OnEnable when not assigned.
        /// </summary>
        [SerializeField] private ManufactureTimer _manufactureTimer;
        
        private ITimerUIDataModelScheme _timerUIData;
        private bool _isShowing;

        [SerializeField] private Image _timerGaugeView;
        [SerializeField] private Image _craftIconView;
        [SerializeField] private TextMeshProUGUI _quantityTextView;
        [SerializeField] private Canvas _timerCanvas;
        
        [SerializeField] private GameObject _completeTextView;
        
        protected override void OnEnable()
        {
            base.OnEnable();

            if (!_manufactureTimer)
            {
                _manufactureTimer = transform.FindObjectParent().GetComponentInChildren<ManufactureTimer>();
            }
            
            // Initialize runs before Show, so the views are filled before the canvas appears and
            // Update starts reading the data.
            _manufactureTimer.OnTimerStarted += Initialize;
            _manufactureTimer.OnTimerStarted += Show;
            _manufactureTimer.OnTimerEnd += SetUIAsEnded;
            // Hide is subscribed before ClearUIData, so Update stops reading the data before it is
            // set to null.
            _manufactureTimer.OnTimerFinished += Hide;
            _manufactureTimer.OnTimerFinished += ClearUIData;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            _manufactureTimer.OnTimerStarted -= Initialize;
            _manufactureTimer.OnTimerStarted -= Show;
            _manufactureTimer.OnTimerEnd -= SetUIAsEnded;
            _manufactureTimer.OnTimerFinished -= Hide;
            _manufactureTimer.OnTimerFinished -= ClearUIData;
        }

        /// <summary>
        /// Guarded by _isShowing so repeated calls leave the canvas alone.
        /// </summary>
        public void Show()
        {
            if (_isShowing)
            {
                return;
            }
            
            _isShowing = true;
            _timerCanvas.enabled = true;
        }

        public void Hide()
        {
            if (!_isShowing)
            {
                return;
            }

            _isShowing = false;
            _timerCanvas.enabled = false;
        }

        /// <summary>
        /// A timer that starts already complete goes straight to the ended look.
        /// </summary>
        private void Initialize()
        {
            _timerUIData = _manufactureTimer.TimerUIData;
            if (Mathf.Approximately(_timerUIData.Progress, 1.0f))
            {
                SetUIAsEnded();
            }
            else
            {
                SetUIAsStarted();
            }
            
            UpdateQuantityText();
        }

        private void ClearUIData()
        {
            _timerUIData = null;
        }

        private void SetUIAsStarted()
        {
            _timerGaugeView.fillAmount = _timerUIData.Progress;
            SetCraftIcon(_timerUIData.IngredientItemSprite);
            DeactivateCompleteText();
        }

        private void SetUIAsEnded()
        {
            _timerGaugeView.fillAmount = 1.0f;
            SetCraftIcon(_timerUIData.ResultItemSprite);
            ActivateCompleteText();
        }

        private void SetCraftIcon(Sprite sprite)
        {
            _craftIconView.sprite = sprite;
        }

        private void ActivateCompleteText()
        {
            _completeTextView.SetActive(true);
        }

        private void DeactivateCompleteText()
        {
            _completeTextView.SetActive(false);
        }

        private void UpdateQuantityText()
        {
            // The quantity shows as e.g. X3 only for more than one item; one or fewer leaves the
            // text empty.
            _quantityTextView.text = _timerUIData.OutputItemQuantity > 1 ? $"X{_timerUIData.OutputItemQuantity}" : "";
        }

        /// <summary>
        /// Refreshes only the gauge each frame; the icon and text change only on timer events.
        /// </summary>
        private void Update()
        {
            if (_isShowing)
            {
                _timerGaugeView.fillAmount = _timerUIData.Progress;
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
