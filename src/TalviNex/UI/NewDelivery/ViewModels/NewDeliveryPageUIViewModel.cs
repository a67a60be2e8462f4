/*
 * Drives the delivery page. Text and flag properties store a value and push it straight into their
 * label or container, and view input events are turned into this class's own events. BindViews
 * must run first: it subscribes the view handlers and sets the result and input-form presenters
 * that the open, close and submit paths use. Opening connects the bridge manager with the view
 * data. Closing clears content, raises OnClose and then disconnects every bridge. Category input
 * wraps around the item count, and submit fires only after the input has been held for a set
 * duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.Prompt;
using TalviNex.UI.Core.UVMP.Helpers;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewDelivery.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;
using TalviNex.UI.NewDelivery.Views;
using TalviNex.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.NewDelivery.ViewModels
{
    public class NewDeliveryPageUIViewModel : PageUIViewModel<NewDeliveryPageUIView>, INewDeliveryPageUIBridgePresenter, IBridgePresenter
    {
        /// <summary>
        /// Backing fields for the text properties below. Assigning them directly skips the label
        /// update, so the setters are the way to change what is shown.
        /// </summary>
        protected string _title;
        protected string _contentTitle;
        protected string _closePrompt;
        protected string _submitPrompt;
        protected string _autoFillOffersPrompt;

        /// <summary>
        /// Checked by View_OnAutoFillOffers, so auto-fill listeners only run while this flag is
        /// true.
        /// </summary>
        private bool _isAutoFillOffersAvailable;
        /// <summary>
        /// Cleared on open and on an early release, and set once a hold reaches the full duration.
        /// </summary>
        private bool _submitProceed;

        [SerializeField]
        private NewDeliveryUIBridgeManager _bridgeManager;

        [SerializeField]
        [FormerlySerializedAs("_submitProceedTime")]
        private float _submitPerformDuration = 1f;

        [SerializeField]
        [Label("자동 채우기를 했을 때")]
        private UnityEvent _onAutoFillOffers;

        [SerializeField]
        [Label("패널이 깜빡인 직후일 때")]
        private UnityEvent _onAfterBlink;

        [SerializeField]
        private TextMeshProUGUI _titleLabelView;

        [SerializeField]
        private TextScroller _titleLabelScrollerView;

        [SerializeField]
        private GameObject _contentTitlePanelContainerView;

        [SerializeField]
        private TextMeshProUGUI _contentTitleLabelView;

        [SerializeField]
        private TextScroller _contentTitleLabelScrollerView;

        /// <summary>
        /// Groups the prompt label fields under one foldout in the inspector.
        /// </summary>
        private const string FOLDOUT_PROMPT = "입력 프롬프트 라벨들";

        [SerializeField]
        [Foldout(FOLDOUT_PROMPT)]
        private TextMeshProUGUI _autoFillOffersPromptLabelView;

        [SerializeField]
        [Foldout(FOLDOUT_PROMPT)]
        private TextMeshProUGUI _closePromptLabelView;

        [SerializeField]
        [Foldout(FOLDOUT_PROMPT)]
        private TextMeshProUGUI _submitPromptLabelView;

        [SerializeField]
        [Foldout(FOLDOUT_PROMPT)]
        [FormerlySerializedAs("_autoFillOffersPromptView")]
        private KeyGuideIconSetter _autoFillOffersPromptContainerView;

        [SerializeField]
        [Foldout(FOLDOUT_PROMPT)]
        private KeyGuideIconSetter _closePromptContainerView;

        [SerializeField]
        private HoldInputProgressUIView _submitHoldInputProgressView;

        [SerializeField]
        private RefreshEffector _refreshEffectorView;

        [SerializeField]
        private NewDeliveryCategoryUIViewModel _categoryViewModel;

        [SerializeField]
        private NewDeliveryResultInfoUIViewModel _deliveryResultInfoViewModel;

        [SerializeField]
        private NewDeliveryInputFormUIViewModel _deliveryInputFormViewModel;

        [SerializeField]
        private PassiveInputContextUIView _passiveInputContextView;

        [SerializeField]
        private LayoutGroup _panelLayoutGroup;

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                _titleLabelView.text = value;
                // Stopping before starting makes the scroller restart for the new text rather than
                // keep its old position.
                _titleLabelScrollerView.StopScroll();
                _titleLabelScrollerView.StartScroll();
            }
        }

        public string ContentTitle
        {
            get => _contentTitle;
            set
            {
                _contentTitle = value;
                _contentTitleLabelView.text = value;
                _contentTitleLabelScrollerView.StopScroll();
                _contentTitleLabelScrollerView.StartScroll();
                // The content title panel is hidden when the value is null or empty.
                _contentTitlePanelContainerView.SetActive(!string.IsNullOrEmpty(value));
            }
        }

        public string ClosePrompt
        {
            get => _closePrompt;
            set
            {
                _closePrompt = value;
                _closePromptLabelView.text = value;
                // The close prompt container is likewise hidden when its text is null or empty.
                _closePromptContainerView.gameObject.SetActive(!string.IsNullOrEmpty(value));
            }
        }

        public string SubmitPrompt
        {
            get => _submitPrompt;
            set
            {
                _submitPrompt = value;
                _submitPromptLabelView.text = value;
            }
        }

        public string AutoFillOffersPrompt
        {
            get => _autoFillOffersPrompt;
            set
            {
                _autoFillOffersPrompt = value;
                _autoFillOffersPromptLabelView.text = value;
            }
        }

        public bool IsAutoFillOffersAvailable
        {
            get => _isAutoFillOffersAvailable;
            set
            {
                _isAutoFillOffersAvailable = value;
                // The auto-fill prompt's visibility follows the availability flag.
                _autoFillOffersPromptContainerView.gameObject.SetActive(value);
            }
        }

        public int CategoryIndex
        {
            get => _categoryViewModel.Index;
            set => _categoryViewModel.Index = value;
        }

        /// <summary>
        /// Forwards subscriptions to the serialized UnityEvent, so listeners added in the inspector
        /// and in code fire together.
        /// </summary>
        public event UnityAction OnAutoFillOffers
        {
            add => _onAutoFillOffers.AddListener(value);
            remove => _onAutoFillOffers.RemoveListener(value);
        }

        public bool ReadOnlyMode { get; set; }

        public AdjustCounterType InputType { get; set; }

        public event Action<int> OnCategoryMove;
        public event Action<int> OnCursorMoveX;

        public event Action OnClose;
        public event Action OnSubmit;

        public event Action<int> OnCategoryChange;

        public event UnityAction OnAfterBlink
        {
            add => _onAfterBlink.AddListener(value);
            remove => _onAfterBlink.RemoveListener(value);
        }

        /// <summary>
        /// Assigned in BindViews. UnbindViews resets ResultPresenter to default but leaves
        /// InputFormPresenter as it is.
        /// </summary>
        public INewDeliveryResultUIBridgePresenter ResultPresenter { get; private set; }
        public INewDeliveryInputFormBridgePresenter InputFormPresenter { get; private set; }

        protected override void OnValidate()
        {
            base.OnValidate();

            // Editor-time wiring only: in play mode the serialized references are left untouched.
            if (Application.isPlaying) return;

            // The true argument lets GetComponentInChildren find view models on inactive children
            // too.
            if (!_deliveryResultInfoViewModel) _deliveryResultInfoViewModel = GetComponentInChildren<NewDeliveryResultInfoUIViewModel>(true);
            if (!_deliveryInputFormViewModel) _deliveryInputFormViewModel = GetComponentInChildren<NewDeliveryInputFormUIViewModel>(true);
        }

        protected override void BindViews()
        {
            base.BindViews();

            // UnbindViews passes these same four handlers, so they stay matched for removal.
            _view.BindEvents(View_OnCategoryChange, View_OnCursorMoveX, View_OnAutoFillOffers, View_OnSubmitPerformed);

            // Throws when a serialized reference is unset, so missing wiring fails at bind time
            // instead of on first use.
            ResultPresenter = _deliveryResultInfoViewModel ?? throw new InvalidOperationException();
            InputFormPresenter = _deliveryInputFormViewModel ?? throw new InvalidOperationException();
        }

        private void View_OnCategoryChange(int direction)
        {
            Debug.Log($"[{nameof(NewDeliveryPageUIViewModel)}] 카테고리 입력 : {direction}");
            // Mathf.Repeat wraps the index. With 3 items, index 2 plus 1 gives 0, and index 0
            // minus 1 gives 2.
            _categoryViewModel.Index = (int)Mathf.Repeat(_categoryViewModel.Index + direction, _categoryViewModel.ItemCount);
            OnCategoryChange?.Invoke(_categoryViewModel.Index);
        }

        protected override void UnbindViews()
        {
            base.UnbindViews();

            _view.UnbindEvents(View_OnCategoryChange, View_OnCursorMoveX, View_OnAutoFillOffers, View_OnSubmitPerformed);

            ResultPresenter = default;
        }

        public void ClosePage()
        {
            _view.Close();
        }

        public void HidePage()
        {
            _view.Hide();
        }

        protected override void View_OnOpen(IUIData viewData = null)
        {
            // Each open reconnects the bridge with that open's view data and resets the submit
            // flag.
            _bridgeManager.ConnectBridge(this, viewData);
            _submitProceed = false;
        }

        protected override void View_OnOpenCompleted(PageUIView sender)
        {
            // Runs after the open animation: gives the input form focus and rebuilds the panel
            // layout.
            InputFormPresenter.Focus();
            LayoutGroupHelper.RefreshLayout(_panelLayoutGroup);
        }

        protected override void View_OnCloseCompleted(PageUIView sender)
        {
            // Content is cleared before OnClose listeners run and before the bridges are
            // disconnected.
            ClearContent();

            OnClose?.Invoke();

            _bridgeManager.DisconnectAllBridges();

            // Clears the EventSystem selection only when the input form still holds focus.
            if (InputFormPresenter.HasFocus()) EventSystem.current.SetSelectedGameObject(null);
        }

        private void View_OnAutoFillOffers()
        {
            // Auto-fill input is ignored while the feature is unavailable.
            if (!IsAutoFillOffersAvailable) return;
            _onAutoFillOffers?.Invoke();
        }

        public void View_OnAfterBlink()
        {
            _onAfterBlink?.Invoke();
        }

        /// <summary>
        /// Returns the effector's yield instruction so a coroutine can wait for the blink, and
        /// passes the callback straight through.
        /// </summary>
        public YieldInstruction PlayBlinkEffect(Action callback)
        {
            return _refreshEffectorView.RefreshEffect(callback);
        }

        public void FocusInputFormView()
        {
            InputFormPresenter.Focus();
        }

        /// <summary>
        /// Waits one frame, then resets to the first category and raises OnCategoryChange with 0.
        /// </summary>
        private IEnumerator SetCategoryPageIndex()
        {
            yield return null;
            _categoryViewModel.Index = 0;
            OnCategoryChange?.Invoke(0);
        }

        private void ClearContent()
        {
            // On close the title falls back to the placeholder text "Title".
            Title = "Title";
            ClearCategories();
            ResultPresenter.ClearContent();
            InputFormPresenter.UnloadData();
        }

        public void SetCategories(IEnumerable<INewDeliveryCategoryItemUISchema> categoryItems)
        {
            _categoryViewModel.SetItems(categoryItems.Select(item => new NewDeliveryCategoryUIViewModel.CategoryItemModel(item)));

            // Side arrows are turned on only when there is more than one category. Otherwise they
            // keep their current state, which ClearCategories sets to false.
            if (_categoryViewModel.Models.Count > 1)
            {
                _categoryViewModel.ShowLeftInputPrompt = true;
                _categoryViewModel.ShowRightInputPrompt = true;
            }

            // Each call starts a new coroutine, so the index reset lands a frame after this method
            // returns.
            StartCoroutine(SetCategoryPageIndex());
        }

        public void ClearCategories()
        {
            _categoryViewModel.Clear();
            _categoryViewModel.ShowLeftInputPrompt = false;
            _categoryViewModel.ShowRightInputPrompt = false;
        }

        public void SetOfferList(IEnumerable<INewDeliveryItemUISchema> query)
        {
            InputFormPresenter.SetSubmitItemsData(query, InputType, false);
        }

        private void View_OnCursorMoveX(int direction)
        {
            OnCursorMoveX?.Invoke(direction);
        }

        /// <summary>
        /// Called as the submit input changes. On press it clears the selection and keeps the input
        /// context active while the button is held. Below the duration it only updates the progress
        /// bar, and a release there cancels and restores focus. Example with duration 1: a release
        /// at 0.6 cancels, while holding to 1.0 falls through and submits.
        /// </summary>
        private void View_OnSubmitPerformed(PassiveInputProcessor sender)
        {
            // Press start resets the bar to zero and stops deselection from deactivating the
            // context during the hold.
            if (sender.IsPressed)
            {
                EventSystem.current.SetSelectedGameObject(null);
                _passiveInputContextView.PreventDeactivateOnDeselect = true;
                _submitHoldInputProgressView.SetProgress(0f, 0.1f, _submitPerformDuration);
            }

            if (sender.PerformTime < _submitPerformDuration)
            {
                _submitHoldInputProgressView.SetProgress(sender.PerformTime, 0.1f, _submitPerformDuration);

                if (sender.IsReleased)
                {
                    _passiveInputContextView.PreventDeactivateOnDeselect = false;
                    InputFormPresenter.Focus();
                    _submitProceed = false;
                }

                // Returning here means nothing below runs until the hold time reaches the
                // duration.
                return;
            }

            _passiveInputContextView.PreventDeactivateOnDeselect = false;
            _submitProceed = true;

            // Clears the view's submitting state and resets the bar before OnSubmit listeners run.
            _view.IsSubmitting = false;
            _submitHoldInputProgressView.SetProgress(0f, 0.1f, _submitPerformDuration);

            InputFormPresenter.Focus();
            OnSubmit?.Invoke();

            // Resets the processor so the next press starts timing from zero rather than
            // submitting again at once.
            sender.ResetState();
        }
    }
}
