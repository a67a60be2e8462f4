/*
 * Shows or hides an inventory screen through a CanvasGroup and slides the equipment panel between
 * a collapsed and an opened anchor RectTransform. TranslatePlayerEquipment moves the panel's
 * container either instantly or through a coroutine that waits on a DOTween anchored-position
 * tween. The running coroutine and its pending finish callback are kept in fields so that a new
 * slide, DisableLayout or EnableLayout can cancel it. When cancelling, StopEquipmentTransition
 * still invokes the pending callback. EnableLayout also puts the panel back at the collapsed
 * anchor.
 */
using System.Collections;
using Opsive.UltimateInventorySystem;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using DG.Tweening;
using UnityEngine;

namespace TalviNex.UI.NewInventory.ViewModels
{
    public class InventoryPageLayoutUIViewModel: UIViewModel
    {
        /// <summary>
        /// Set only by EnableLayout and DisableLayout.
        /// </summary>
        public bool IsEnabled { get; private set; }

    
        [field: SerializeField] public InventoryUIViewModel PlayerInventoryViewModel { get; private set; }
        [field: SerializeField] public InventoryUIViewModel PlayerEquipmentViewModel { get; private set; }
        [field: SerializeField] public InventoryUIViewModel TradingInventoryViewModel { get; private set; }

        [field: SerializeField] public CurrencyUIViewModel PlayerGoldCoinViewModel { get; private set; }

        [field: SerializeField] public CurrencyUIViewModel PlayerLunarCoinViewModel { get; private set; }


        [field: SerializeField] public CurrencyUIViewModel PlayerRitoringCoinViewModel { get; private set; }



        [field: SerializeField] public RectTransform PlayerEquipmentCollapsedAnchorView { get; private set; }

        [field: SerializeField] public RectTransform PlayerEquipmentOpenedAnchorView { get; private set; }

  
        private Coroutine _equipmentToggleTransition;
        /// <summary>
        /// Holds the callback of the running slide until it finishes or StopEquipmentTransition
        /// fires it.
        /// </summary>
        private System.Action _equipmentToggleTransitionFinishCallback;

        [SerializeField] private CanvasGroup _canvasGroupView;

        protected override void BindViews()
        {
            
        }

        protected override void UnbindViews()
        {
            
        }

        public void TranslatePlayerEquipment(bool show, float duration, Ease easing = Ease.OutQuart,
            System.Action finishCallback = null)
        {
            // Clearing this before stopping an earlier coroutine means a slide replaced by a new
            // call never invokes its own callback.
            _equipmentToggleTransitionFinishCallback = null;

            if (!PlayerEquipmentViewModel || !PlayerEquipmentViewModel.ContainerRectTransform)
            {
                finishCallback?.Invoke();
                return;
            }

            var rectTransform = PlayerEquipmentViewModel.ContainerRectTransform;

            // Unity cannot start a coroutine on an inactive object, so the move falls through to
            // the instant snap below.
            if (!isActiveAndEnabled)
                duration = 0f;


            var fromAnchor = PlayerEquipmentCollapsedAnchorView;
            var toAnchor = PlayerEquipmentOpenedAnchorView;
            if (!fromAnchor || !toAnchor)
            {
                finishCallback?.Invoke();
                return;
            }

            // Hiding runs the same path in reverse, from the opened anchor to the collapsed one.
            if (!show)
            {
                var t = toAnchor;
                toAnchor = fromAnchor;
                fromAnchor = t;
            }

            if (_equipmentToggleTransition != null)
            {
                StopCoroutine(_equipmentToggleTransition);
                _equipmentToggleTransition = null;
            }

            // Stopping the coroutine leaves its DOTween tween running, so any tween still driving
            // this transform is killed here.
            rectTransform.DOKill();

            if (duration <= 0f)
            {
                rectTransform.anchoredPosition = toAnchor.anchoredPosition;
                finishCallback?.Invoke();
                return;
            }

            // Starting from the source anchor makes the slide take the full duration even if the
            // panel was left mid-way.
            rectTransform.anchoredPosition = fromAnchor.anchoredPosition;
            _equipmentToggleTransitionFinishCallback = finishCallback;
            _equipmentToggleTransition = StartCoroutine(equipmentTransition());

            IEnumerator equipmentTransition()
            {
                // SetUpdate(true) runs the tween on unscaled time, so the slide still plays while
                // UnityEngine.Time.timeScale is 0; the snap-to-pixel flag keeps the panel on whole pixels.
                yield return rectTransform.DOAnchorPos(toAnchor.anchoredPosition, duration, true)
                    .SetEase(easing)
                    .SetUpdate(true)
                    .WaitForCompletion();

                // Sets the exact target, since the snapping tween may have rounded the final
                // position to whole pixels.
                rectTransform.anchoredPosition = toAnchor.anchoredPosition;
                _equipmentToggleTransitionFinishCallback?.Invoke();
                _equipmentToggleTransitionFinishCallback = null;
                _equipmentToggleTransition = null;
            }
        }

        public void DisableLayout()
        {
            IsEnabled = false;
            _canvasGroupView.interactable = false;
            _canvasGroupView.alpha = 0;
            // If a slide is running, its callback still fires and the panel stays wherever the
            // slide left it.
            StopEquipmentTransition();
        }

        private void StopEquipmentTransition()
        {
            if (_equipmentToggleTransition == null)
                return;

            StopCoroutine(_equipmentToggleTransition);
            _equipmentToggleTransition = null;
            // Invoked on cancellation too, so callers waiting on a slide are not left hanging.
            _equipmentToggleTransitionFinishCallback?.Invoke();
            _equipmentToggleTransitionFinishCallback = null;

            if (PlayerEquipmentViewModel && PlayerEquipmentViewModel.ContainerRectTransform)
                PlayerEquipmentViewModel.ContainerRectTransform.DOKill();
        }

        public void EnableLayout()
        {
            IsEnabled = true;
            _canvasGroupView.interactable = true;
            _canvasGroupView.alpha = 1;
            StopEquipmentTransition();

            // Each guard is checked, so a missing view model, container or anchor just skips the
            // reset.
            if (PlayerEquipmentViewModel && PlayerEquipmentViewModel.ContainerRectTransform &&
                PlayerEquipmentCollapsedAnchorView)
                PlayerEquipmentViewModel.ContainerRectTransform.anchoredPosition =
                    PlayerEquipmentCollapsedAnchorView.anchoredPosition;
        }
    }
}
