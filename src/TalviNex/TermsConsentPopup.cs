/*
 * Shows scrollable consent text whose agree and disagree buttons stay disabled until the reader
 * reaches the end. Open activates a passive input context that routes vertical navigation to
 * ScrollContentByInput. It also starts a coroutine that resets the scroll to the top after layout.
 * Both that coroutine and every scroll step call EnableDecisionButtonsIfScrolledToEnd, which
 * unlocks the buttons once and moves selection to agree. Show is a coroutine that yields until the
 * popup is no longer open.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using TalviNex.UI.Core.UVMP.Components.Prompt;
using TalviNex.UI.Core.UVMP.Components.Context;

namespace TalviNex
{
    /// <summary>
    /// Popup that allows scrolling text contents and only enables agree/disagree
    /// after the content scroll reaches its ending position.
    /// </summary>
    public class TermsConsentPopup : AnimatedPopup
    {
        private static TermsConsentPopup _defaultPopupPrefab = default;
        /// <summary>
        /// verticalNormalizedPosition runs from 1 at the top to 0 at the bottom, so any value at or
        /// below 0.02 counts as reaching the end.
        /// </summary>
        private const float BOTTOM_REACH_THRESHOLD = 0.02f;

        /// <summary>
        /// Fraction of the viewport height moved per scroll input. With a 400-unit viewport and
        /// 0.45, each step moves 180 units.
        /// </summary>
        [SerializeField, Range(0.1f, 1)] private float _scrollStepViewportRatio = 0.45f;

        [SerializeField] private Color _consentChoiceEnabledTextColor = default;

        [SerializeField] private TMP_Text _agreeButtonLabelView = default;
        [SerializeField] private TMP_Text _disagreeButtonLabelView = default;

        [SerializeField] private InputPromptUIView _submitInputPromptView = default;
        [SerializeField] private InputPromptUIView _cancelInputPromptView = default;
        [SerializeField] private SelectableUiElement _scrollSelectableView = default;
        [SerializeField] private SelectableUiElement _agreeButtonView = default;
        [SerializeField] private SelectableUiElement _disagreeButtonView = default;
        [SerializeField] private ScrollRect _contentScrollRectView = default;
        [SerializeField] private TMP_Text _contentTextView = default;

        [SerializeField] private PassiveInputContextUIView _passiveInputContextView = default;
        [SerializeField] private InputActionReference _scrollMoveInput = default;

        /// <summary>
        /// Latched true once the end is reached and reset only in Initialized, so scrolling back up
        /// later never disables the buttons again.
        /// </summary>
        private bool _hasReachedBottom = false;
        /// <summary>
        /// True from the start of the scroll-reset coroutine until it has set the position; scroll
        /// input during that window is ignored.
        /// </summary>
        private bool _isInitializingScroll = false;

        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<TermsConsentPopup>();
        }

        /// <summary>
        /// Initializes popup buttons and enables cancel shortcut when configured.
        /// </summary>
        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);
            _hasReachedBottom = false;
            // args must hold a bool and two UnityActions, in the order Show passes them. The bool
            // is cast directly, so a missing or non-bool value throws.
            var enableCancelPostionsForPresentation = (bool)args[0];
            var agreeCallback = (UnityAction)args[1];
            var disagreeCallback = (UnityAction)args[2];


            _submitInputPromptView.gameObject.SetActive(false);
            _scrollSelectableView.interactable = true;
            // With the cancel option on, cancel on the scroll element closes the popup through
            // CloseCompletelyWithCallback with no callback argument.
            _cancelInputPromptView.gameObject.SetActive(enableCancelPostionsForPresentation);
            if (enableCancelPostionsForPresentation)
            {
                _scrollSelectableView.CancelEvent.AddListener(() =>
                {
                    CloseCompletelyWithCallback();
                });
            }

            _agreeButtonView.interactable = false;
            _agreeButtonView.SubmitEvent.AddListener(() =>
            {
                CloseCompletelyWithCallback(agreeCallback);
            });
            // Cancel on agree only moves selection to disagree, while cancel on disagree is
            // treated as declining.
            _agreeButtonView.CancelEvent.AddListener(() =>
            {
                Select(_disagreeButtonView);
            });

            _disagreeButtonView.interactable = false;
            _disagreeButtonView.SubmitEvent.AddListener(() =>
            {
                CloseCompletelyWithCallback(disagreeCallback);
            });
            _disagreeButtonView.CancelEvent.AddListener(() =>
            {
                CloseCompletelyWithCallback(disagreeCallback);
            });
        }

        public override void Open()
        {
            base.Open();
            _passiveInputContextView.Activate();
            _passiveInputContextView.AddNavigateDoubleAxisEvent(_scrollMoveInput, ScrollContentByInput);
            StartCoroutine(InitializeContentScrollCoruotine());
        }

        public override void Close()
        {
            base.Close();
            _passiveInputContextView.Deactivate();
            _passiveInputContextView.RemoveNavigateDoubleAxisEvent(_scrollMoveInput, ScrollContentByInput);
        }

        private void ScrollContentByInput(PassiveInputProcessor sender)
        {
            if (_isInitializingScroll)
            {
                return;
            }

            if (sender.SignedDoubleAxis.x != 0)
            {
                return;
            }

            // Only the sign matters: positive y scrolls one step toward the top, and negative y
            // scrolls one step toward the end.
            var inputDirection = Mathf.Sign(sender.SignedDoubleAxis.y);
            if (inputDirection == 0)
            {
                return;
            }

            var contentRectTransform = _contentScrollRectView.content;
            var viewportRectTransform = _contentScrollRectView.viewport;
            // Example: content 1000 tall in a 400-tall viewport gives a limit of 600. From y 500,
            // a step of 180 toward the end would reach 680 and is clamped to 600. Content shorter
            // than the viewport gives a limit of 0.
            var maxScrollableY = Mathf.Max(0f, contentRectTransform.rect.height - viewportRectTransform.rect.height);
            var scrollStepAmount = viewportRectTransform.rect.height * _scrollStepViewportRatio;
            var scrollDeltaY = -inputDirection * scrollStepAmount;
            var currentAnchoredPosition = contentRectTransform.anchoredPosition;
            var targetAnchoredY = Mathf.Clamp(currentAnchoredPosition.y + scrollDeltaY, 0f, maxScrollableY);
            contentRectTransform.anchoredPosition = new Vector2(currentAnchoredPosition.x, targetAnchoredY);
            EnableDecisionButtonsIfScrolledToEnd();
        }

        private void EnableDecisionButtonsIfScrolledToEnd()
        {
            if (_hasReachedBottom)
            {
                return;
            }

            var contentRectTransform = _contentScrollRectView.content;
            var viewportRectTransform = _contentScrollRectView.viewport;
            // Text that fits inside the viewport unlocks the buttons at once, since there is
            // nothing to scroll.
            var hasNoScrollableContent = contentRectTransform.rect.height <= viewportRectTransform.rect.height;
            var hasReachedContentEnd = _contentScrollRectView.verticalNormalizedPosition <= BOTTOM_REACH_THRESHOLD;
            if (!(hasNoScrollableContent || hasReachedContentEnd))
            {
                return;
            }

            _hasReachedBottom = true;
            _submitInputPromptView.gameObject.SetActive(true);
            _cancelInputPromptView.gameObject.SetActive(true);
            _scrollSelectableView.interactable = false;
            _agreeButtonView.interactable = true;
            _disagreeButtonView.interactable = true;
            _agreeButtonLabelView.color = _consentChoiceEnabledTextColor;
            _disagreeButtonLabelView.color = _consentChoiceEnabledTextColor;
            Select(_agreeButtonView);
        }

        /// <summary>
        /// Shows terms consent popup and waits until popup closes.
        /// </summary>
        public static IEnumerator Show(bool hideOtherUIs, bool allowCloseWhileScrolling,
            UnityAction agreeButtonCallback,
            UnityAction disagreeButtonCallback, TermsConsentPopup popupPrefab = null)
        {
            var popup = PopupFactory.Show(popupPrefab ? popupPrefab : _defaultPopupPrefab, hideOtherUIs,
                allowCloseWhileScrolling, agreeButtonCallback, disagreeButtonCallback);

            // The popup is cast to UIPanel, and the caller's coroutine resumes on the first frame
            // IsOpened reads false.
            yield return new WaitWhile(() => ((UIPanel)popup).IsOpened);
        }

        private IEnumerator InitializeContentScrollCoruotine()
        {
            _isInitializingScroll = true;
            // Waits one frame and then to the end of the next, giving layout a chance to size the
            // content before the position is set.
            yield return null;

            yield return new WaitForEndOfFrame();
            // 1 is the top of the content, so reading always starts from the beginning.
            _contentScrollRectView.verticalNormalizedPosition = 1f;
            _isInitializingScroll = false;
            EnableDecisionButtonsIfScrolledToEnd();
        }
    }
}
