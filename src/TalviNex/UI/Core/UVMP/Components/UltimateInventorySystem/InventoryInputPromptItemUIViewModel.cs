/*
 * Shows one input prompt entry in a list. The canvas group's alpha hides or shows the whole entry,
 * and PlayPerformAnimation briefly swaps the action icon to its active sprite. A DOTween fill on
 * the gauge image tracks a hold. SetContent resets both animations, and the parent list calls the
 * play and stop methods by index or by action.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using TalviNex.UI.Core.UVMP.Components.Prompt;
using TalviNex.UI.Core.UVMP.Helpers;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    [MovedFrom("TalviNex.UI.NewInventory.ViewModels", sourceAssemblyName: "TalviNex.UI.NewInventory")]
    public class InventoryInputPromptItemUIViewModel : ListContainerItemUIViewModel<InventoryInputPrompt>
    {
        private InventoryInputPrompt _inputPrompt;
        public InventoryInputPrompt InputPrompt
        {
            get => _inputPrompt;
            set => SetContent(value);
        }

        [SerializeField]
        private CanvasGroup _groupView;
        [SerializeField]
        private InputPromptUIView _inputPromptView;
        [SerializeField]
        private Image _actionIconView;
        [SerializeField]
        private Image _holdIconView;
        [SerializeField]
        private Image _holdProgressGaugeView;
        [SerializeField]
        private Image _holdProgressContainerView;
        [SerializeField]
        private float _performTransitionDuration = 0.15f;

        protected override void BindViews()
        {

        }

        protected override void UnbindViews()
        {
            StopHoldAnimation();
        }

        public override void ClearContent()
        {
            _groupView.alpha = 0;

            StopHoldAnimation();
        }

        /// <summary>
        /// Null content, or a prompt without an InputActionReference, hides the entry instead of
        /// leaving it showing.
        /// </summary>
        public override void SetContent(InventoryInputPrompt itemModel)
        {
            _inputPrompt = itemModel;
            if (_inputPrompt == null || !_inputPrompt.InputActionReference) {
                ClearContent();
                return;
            }

            _groupView.alpha = 1;
            _inputPromptView.SetInputReference(itemModel.InputActionReference);
            // ActionIcon index 0 is the idle sprite; index 1 is the active one used by
            // PlayPerformAnimation.
            _actionIconView.sprite = itemModel.ActionIcon?[0];
            _actionIconView.SetPixelNativeSize(16f); // 16x16 픽셀 기반 이미지 기준

            _holdIconView.enabled = itemModel.UseHold;
            _holdProgressContainerView.gameObject.SetActive(itemModel.UseHold);
            StopHoldAnimation();

            // Cancels any pending perform swap so it cannot later put back the previous prompt's
            // idle icon.
            StopAllCoroutines();
        }

        public void PlayPerformAnimation()
        {
            StopAllCoroutines();

            // Coroutines can't be started on an inactive object, so inactive entries skip the
            // animation.
            if (_inputPrompt == null || !isActiveAndEnabled) {
                return;
            }

            var idleIcon = _inputPrompt.ActionIcon?[0];
            var activeIcon = _inputPrompt.ActionIcon?[1];

            IEnumerator DoPerform()
            {
                _actionIconView.sprite = activeIcon;
                // The realtime wait keeps the swap working while the time scale is 0. A negative
                // duration is clamped to 0.
                yield return new WaitForSecondsRealtime(Mathf.Max(_performTransitionDuration, 0));

                _actionIconView.sprite = idleIcon;
            }

            StartCoroutine(DoPerform());
        }

        public void PlayHoldAnimation(float fillDuration)
        {
            // Kills any running fill and resets it to 0, so each hold starts from empty and fills
            // to 1 over fillDuration seconds.
            StopHoldAnimation();

            _holdProgressGaugeView.DOFillAmount(1, fillDuration);
        }

        public void StopHoldAnimation()
        {
            _holdProgressGaugeView.DOKill();
            _holdProgressGaugeView.fillAmount = 0;
        }
    }
}
