/*
 * Drives the new-delivery page's input for as long as the page is open. When opening completes, it
 * refreshes the delivery list, switches input to the "UI.NewDelivery" action map, hides the HUD
 * and registers five handlers on the passive input context. When closing completes, each of those
 * steps is undone. The handlers turn raw input into the page's events for whoever subscribes.
 * Holding submit sets IsSubmitting, which blocks navigation, close and auto-fill. A static
 * extension adds or removes several subscribers in one call and skips null handlers.
 */
using System;
using UnityEngine;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;

namespace TalviNex.UI.NewDelivery.Views
{
    public class NewDeliveryPageUIView : PageUIView
    {
        /// <summary>
        /// Receives the handler registrations made on open, and is enabled only while the page is
        /// shown (see OnShowCompleted and OnHideCompleted).
        /// </summary>
        [SerializeField] private PassiveInputContextUIView _passiveInputContextView = null;
        /// <summary>
        /// These actions are bound in OnOpenCompleted, and each must be removed with the same kind
        /// (press, hold, single or double axis) it was added with.
        /// </summary>
        [SerializeField] private UnityEngine.InputSystem.InputActionReference _closeInput = null;
        [SerializeField] private UnityEngine.InputSystem.InputActionReference _submitInput = null;
        [SerializeField] private UnityEngine.InputSystem.InputActionReference _navigateCategoryMoveInput = null;
        [SerializeField] private UnityEngine.InputSystem.InputActionReference _navigateMoveInput = null;
        [SerializeField] private UnityEngine.InputSystem.InputActionReference _autoFillOffersInput = null;

        [SerializeField] private CanvasGroup _canvasGroupView = null;
        /// <summary>
        /// Refreshed every time the page opens.
        /// </summary>
        [SerializeField] private FancyScrollUIView _deliveryItemListView = null;

        /// <summary>
        /// Subscribers only ever receive a non-zero sign, because the handlers drop zero input.
        /// </summary>
        public event Action<int> OnCategoryMove = null;
        public event Action<int> OnCursorMoveX = null;
        public event Action OnAutoFillOffers = null;
        public event Action<PassiveInputProcessor> OnSubmitPerformed = null;

        /// <summary>
        /// Tracks the submit hold and is reset to false on both open and close, so a reopened page
        /// never starts with its inputs blocked.
        /// </summary>
        public bool IsSubmitting { get; set; } = false;

        protected override void OnOpenCompleted()
        {
            IsSubmitting = false;
            _deliveryItemListView.RequestRefresh(false);

            // Switched before any handler is added, and OnCloseCompleted restores the previous
            // action map, so open and close must stay paired.
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.NewDelivery", true);
            HUDVisibilityController.Hide(HUDType.All);

            // Every handler added here has a matching Remove in OnCloseCompleted with the same
            // action and method; a new input needs both, or its handler stays attached after the
            // page closes.
            _passiveInputContextView.AddNavigateSingleAxisEvent(_navigateCategoryMoveInput, PassiveInputContextView_CategoryNavigatePerformed);
            _passiveInputContextView.AddNavigateDoubleAxisEvent(_navigateMoveInput, PassiveInputContextView_OnNavigatePerformed);
            _passiveInputContextView.AddHoldButtonEvent(_submitInput, PassiveInputContextView_SubmitPerformed);
            _passiveInputContextView.AddPressButtonEvent(_closeInput, PassiveInputContextView_ClosePerformed);

            _passiveInputContextView.AddPressButtonEvent(_autoFillOffersInput, PassiveInputContextView_AutoFillOffersPerformed);
        }

        protected override void OnCloseCompleted()
        {
            IsSubmitting = false;

            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            HUDVisibilityController.Show(HUDType.All);

            _passiveInputContextView.RemoveNavigateSingleAxisEvent(_navigateCategoryMoveInput, PassiveInputContextView_CategoryNavigatePerformed);
            _passiveInputContextView.RemoveNavigateDoubleAxisEvent(_navigateMoveInput, PassiveInputContextView_OnNavigatePerformed);
            _passiveInputContextView.RemoveHoldButtonEvent(_submitInput, PassiveInputContextView_SubmitPerformed);
            _passiveInputContextView.RemovePressButtonEvent(_closeInput, PassiveInputContextView_ClosePerformed);
            _passiveInputContextView.RemovePressButtonEvent(_autoFillOffersInput, PassiveInputContextView_AutoFillOffersPerformed);
        }

        protected override void OnShowCompleted(bool transitionSkipped)
        {
            // Showing and hiding change only alpha, interactability and whether the input context
            // runs; handler registration stays with open and close.
            _canvasGroupView.interactable = true;
            _canvasGroupView.alpha = 1f;
            _passiveInputContextView.enabled = true;
        }

        protected override void OnHideCompleted(bool transitionSkipped)
        {
            _canvasGroupView.interactable = false;
            _canvasGroupView.alpha = 0f;
            _passiveInputContextView.enabled = false;
        }

        private void PassiveInputContextView_OnNavigatePerformed(PassiveInputProcessor sender)
        {
            // Only a purely horizontal move counts: (1, 0) raises OnCursorMoveX(1), while (1, 1)
            // or (0, -1) raises nothing.
            if (IsSubmitting || sender.SignedDoubleAxis.y != 0)
            {
                return;
            }

            int inputX = sender.SignedDoubleAxis.x;
            if (inputX != 0)
            {
                OnCursorMoveX?.Invoke(inputX);
            }
        }

        private void PassiveInputContextView_CategoryNavigatePerformed(PassiveInputProcessor sender)
        {
            // Uses the same gating as the cursor handler, reading SignedDoubleAxis from the
            // single-axis processor and raising OnCategoryMove instead.
            if (IsSubmitting || sender.SignedDoubleAxis.y != 0)
            {
                return;
            }

            int inputX = sender.SignedDoubleAxis.x;
            if (inputX != 0)
            {
                OnCategoryMove?.Invoke(inputX);
            }
        }

        private void PassiveInputContextView_SubmitPerformed(PassiveInputProcessor sender)
        {
            // Takes the hold state each time the hold handler fires, so the flag is true only
            // while the processor reports it pressing.
            IsSubmitting = sender.IsPressing;

            // Runs on every submit call, whether pressing or not, and resets the close and both
            // navigation inputs before subscribers receive the sender.
            _passiveInputContextView.ResetInput(_closeInput, PassiveInputType.PressButton);
            _passiveInputContextView.ResetInput(_navigateMoveInput, PassiveInputType.NavigateDoubleAxis);
            _passiveInputContextView.ResetInput(_navigateCategoryMoveInput, PassiveInputType.NavigateSingleAxis);

            OnSubmitPerformed?.Invoke(sender);
        }

        private void PassiveInputContextView_ClosePerformed(PassiveInputProcessor sender)
        {
            if (IsSubmitting)
            {
                return;
            }

            // Closes the root UI named "DefaultUI" rather than this page alone; this is skipped
            // while a submit is held.
            UIManager.GetRootUI("DefaultUI").Close();
        }

        private void PassiveInputContextView_AutoFillOffersPerformed(PassiveInputProcessor sender)
        {
            if (IsSubmitting)
            {
                return;
            }

            OnAutoFillOffers?.Invoke();
        }
    }
}

namespace TalviNex.UI.NewDelivery.Views
{
    /// <summary>
    /// Subscribes to or unsubscribes from the page's four events in a single call, so callers pass
    /// only the handlers they need.
    /// </summary>
    public static class NewDeliveryPageUIViewBindExtension
    {
        // Null Parameter Pass!
        public static void BindEvents(this NewDeliveryPageUIView context, Action<int> onCategoryMove = null, Action<int> onCursorMoveX = null, Action onAutoFillOffers = null, Action<PassiveInputProcessor> onSubmitPerformed = null)
        {
            // A null page is logged and skipped rather than thrown, so no handler is attached.
            if (context == null)
            {
                Debug.LogError("[NewDeliveryPageUIView] 이벤트를 바인딩 할 대상이 없습니다.");
                return;
            }

            if (onCategoryMove != null) context.OnCategoryMove += onCategoryMove;
            if (onCursorMoveX != null) context.OnCursorMoveX += onCursorMoveX;
            if (onAutoFillOffers != null) context.OnAutoFillOffers += onAutoFillOffers;
            if (onSubmitPerformed != null) context.OnSubmitPerformed += onSubmitPerformed;
        }

        // Null Parameter Pass!
        public static void UnbindEvents(this NewDeliveryPageUIView context, Action<int> onCategoryMove = null, Action<int> onCursorMoveX = null, Action onAutoFillOffers = null, Action<PassiveInputProcessor> onSubmitPerformed = null)
        {
            if (context == null)
            {
                Debug.LogError("[NewDeliveryPageUIView] 이벤트를 언바인딩 할 대상이 없습니다.");
                return;
            }

            // Removal works only with the same delegate instances given to BindEvents, and a null
            // argument leaves that event untouched.
            if (onCategoryMove != null) context.OnCategoryMove -= onCategoryMove;
            if (onCursorMoveX != null) context.OnCursorMoveX -= onCursorMoveX;
            if (onAutoFillOffers != null) context.OnAutoFillOffers -= onAutoFillOffers;
            if (onSubmitPerformed != null) context.OnSubmitPerformed -= onSubmitPerformed;
        }
    }
}
