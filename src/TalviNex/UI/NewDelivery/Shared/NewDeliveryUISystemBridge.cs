/*
 * Base bridge that connects delivery game logic to the delivery page presenter. On connect it
 * subscribes to the page's events and fills the page through Refresh. Subclasses supply the offer
 * list, the input counter type, auto-fill availability and the submit, close and auto-fill
 * actions. A successful submit can run a sequence that pauses the game, disables player input,
 * blinks while refreshing, runs an optional follow-up, and then resumes.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.UI.NewDelivery.Shared
{
    public abstract class NewDeliveryUISystemBridge : UISystemBridge<INewDeliveryPageUIBridgePresenter>
    {
        /// <summary>
        /// Inspector foldout group shared by the three localized prompt fields below.
        /// </summary>
        protected const string FOLDOUT_KEYGUIDE = "입력 프롬프트 텍스트 설정";

        [SerializeField]
        [Foldout(FOLDOUT_KEYGUIDE)]
        [Label("모두 채우기 프롬프트 텍스트")]
        protected LocalizedString _autoFillOffersPromptString;

        [SerializeField]
        [Foldout(FOLDOUT_KEYGUIDE)]
        [Label("닫기 프롬프트 텍스트")]
        protected LocalizedString _closePromptString;

        [SerializeField]
        [Foldout(FOLDOUT_KEYGUIDE)]
        [Label("제출 프롬프트 텍스트")]
        protected LocalizedString _submitPromptString;

        /// <summary>
        /// Both presenter shortcuts are null without a context; OnDisconnect guards them with ?.
        /// while Refresh dereferences them directly, so Refresh needs a live context.
        /// </summary>
        protected INewDeliveryResultUIBridgePresenter _resultPresenter => HasContext
            ? UIContext.ResultPresenter
            : null;

        protected INewDeliveryInputFormBridgePresenter _inputFormPresenter => HasContext
            ? UIContext.InputFormPresenter
            : null;

        protected abstract AdjustCounterType InputType { get; }

        protected abstract bool IsAutoFillAvailable { get; }

        /// <summary>
        /// Handlers are attached before Refresh so the page is already wired when its content
        /// loads; each one must be detached in OnDisconnect to avoid duplicate calls on the next
        /// connect.
        /// </summary>
        protected override void OnConnect(IUIData viewData)
        {
            UIContext.OnCursorMoveX += OnCursorMoveX;
            UIContext.OnCategoryChange += OnCategoryChange;

            UIContext.OnAutoFillOffers += UIContext_AutoFillOffers;
            UIContext.OnClose += UIContext_Close;
            UIContext.OnSubmit += UIContext_Submit;

            UIContext.OnAfterBlink += OnAfterBlink;

            Refresh();

            // After the refresh, the list is scrolled back to the top and the repair readout is
            // hidden, so every connection starts from a clean view.
            _inputFormPresenter.ListPresenter.JumpToTop();
            _inputFormPresenter.HideRepairEfficiency();
        }

        protected override void OnDisconnect()
        {
            UIContext.OnCursorMoveX -= OnCursorMoveX;
            UIContext.OnCategoryChange -= OnCategoryChange;

            UIContext.OnAutoFillOffers -= UIContext_AutoFillOffers;
            UIContext.OnClose -= UIContext_Close;
            UIContext.OnSubmit -= UIContext_Submit;

            UIContext.OnAfterBlink -= OnAfterBlink;

            _resultPresenter?.ClearContent();
            _inputFormPresenter?.UnloadData();
        }

        /// <summary>
        /// Rebuilds the whole page: results are cleared, offers are reloaded while keeping the
        /// cursor index, categories are cleared, and prompts and auto-fill availability are set.
        /// OnRefresh runs last so that subclasses can add categories or other content on top.
        /// </summary>
        public override void Refresh()
        {
            _resultPresenter.ClearContent();
            _inputFormPresenter.SetSubmitItemsData(CreateOfferListQuery(), InputType, true);

            UIContext.ClearCategories();

            UIContext.AutoFillOffersPrompt = _autoFillOffersPromptString.GetLocalizedStringSafe();
            UIContext.ClosePrompt = _closePromptString.GetLocalizedStringSafe();
            UIContext.SubmitPrompt = _submitPromptString.GetLocalizedStringSafe();

            UIContext.IsAutoFillOffersAvailable = IsAutoFillAvailable;

            OnRefresh();
        }

        protected abstract void OnRefresh();

        protected abstract void UpdateResultIcon(Sprite icon);

        public abstract IEnumerable<INewDeliveryItemUISchema> CreateOfferListQuery();

        /// <summary>
        /// The two sequences are handed to StartAnimationCoroutine: first the pause-and-blink, then
        /// the follow-up and resume. Input stays disabled until the follow-up ends.
        /// </summary>
        protected void RequestAnimateSubmitSucceed(IEnumerator afterSequence = null)
        {
            StartAnimationCoroutine(AnimateSubmitSucceed(), AfterAnimateSubmitSequence(afterSequence));
        }

        private IEnumerator AnimateSubmitSucceed()
        {
            // Pausing everything and cutting player input keeps the game from advancing while the
            // blink, and the Refresh it triggers, play out.
            PauseController.Pause(PauseType.All, new(this));
            GameInputManager.DeactivatePlayerInput();
            yield return UIContext.PlayBlinkEffect(Refresh);
        }

        /// <summary>
        /// Resume and input reactivation happen on both paths: at once when no sequence is given,
        /// or after the given sequence finishes.
        /// </summary>
        private IEnumerator AfterAnimateSubmitSequence(IEnumerator sequence)
        {
            if (sequence is null)
            {
                PauseController.Resume(PauseType.All, new(this));
                GameInputManager.ActivatePlayerInput();
                yield break;
            }

            yield return sequence;
            PauseController.Resume(PauseType.All, new(this));
            GameInputManager.ActivatePlayerInput();
        }

        /// <summary>
        /// By default there are no pick items; subclasses that use the picker override this.
        /// </summary>
        public virtual IEnumerable<INewDeliveryItemPickerItemUISchema> CreatePickListQuery()
        {
            yield break;
        }

        protected abstract void OnSubmit();

        protected abstract void OnClose();

        protected abstract void OnAutoFillOffers();

        /// <summary>
        /// A NONE input type means the list cannot be adjusted. Otherwise the selected cell changes
        /// by the direction, capped at its inventory amount: with 3 in inventory and 3 already
        /// entered, a +1 move stays at the cap.
        /// </summary>
        protected virtual void OnCursorMoveX(int direction)
        {
            if (_inputFormPresenter.ListPresenter.InputType == AdjustCounterType.NONE)
            {
                return;
            }

            _inputFormPresenter.ListPresenter.TryAdjustCurrentCell(
                direction,
                _inputFormPresenter.ListPresenter.SelectedItem.InventoryAmount);
        }

        protected virtual void OnCategoryChange(int index) {  }

        /// <summary>
        /// The context check drops events that arrive after the bridge has lost its page.
        /// </summary>
        private void UIContext_Submit()
        {
            if (!HasContext)
            {
                return;
            }

            OnSubmit();
        }

        protected virtual void OnAfterBlink() { }

        /// <summary>
        /// OnClose runs before Disconnect so the subclass can still reach the page while it handles
        /// the close.
        /// </summary>
        private void UIContext_Close()
        {
            if (!HasContext)
            {
                return;
            }

            OnClose();
            Disconnect();
        }

        /// <summary>
        /// Availability is checked again here as well as being shown on the page, so an auto-fill
        /// event does nothing when the subclass reports auto-fill as unavailable.
        /// </summary>
        private void UIContext_AutoFillOffers()
        {
            if (!IsAutoFillAvailable || !HasContext)
            {
                return;
            }

            OnAutoFillOffers();
        }
    }
}
