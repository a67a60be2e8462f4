/*
 * Runs an inventory page whose content comes from interchangeable layouts, one chosen by ID. On
 * open, it checks the incoming view data and falls back to default options when needed. It then
 * hands itself and those options to the bridge manager, and from then on serves as the presenter.
 * As presenter it exposes the current layout's inventory, equipment, trading and currency view
 * models, and accepts calls that set the layout, prompts, item info and equipment transition.
 * Toggle keys arrive through the passive input context and are raised as events unless a selected
 * inventory view is holding submit. Closing undoes the open in two phases: input and layout first,
 * then prompts and bridges.
 */
#region

using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.UI.Panels;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.Prompt;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using TalviNex.UI.NewInventory.Shared;
using UnityEngine.Localization;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

#endregion

namespace TalviNex.UI.NewInventory.ViewModels
{
    public class InventoryPageUIViewModel : PageUIViewModel<PageUIView>, IInventoryPagePresenter, IBridgePresenter
    {
        private const string FOLDOUT_GROUP_INPUT_PROMPTS = "binded-targets/prompts";
        /// <summary>
        /// Last item passed to SetItemInfoContent. It is kept even while item info is hidden, so
        /// that turning ShowItemInfo back on can show it again.
        /// </summary>
        private ItemDefinition _displayingItemInfoTarget;

        /// <summary>
        /// Seconds for the equipment slide in TogglePlayerEquipment. A call with skipTransition
        /// passes 0 instead.
        /// </summary>
        [SerializeField] private float _equipmentTransitionDuration;
        [SerializeField] private Ease _equipmentEasingTransition;
        [SerializeField] private InputActionReference _moveActionReference;
        [SerializeField] private InputActionReference _submitActionReference;
        [SerializeField] private InputActionReference _cancelActionReference;
        [SerializeField] private InputActionReference _toggleItemInfoActionReference;
        /// <summary>
        /// FormerlySerializedAs lets Unity load values that were saved under the old field name, so
        /// renaming it does not clear the inspector assignment.
        /// </summary>
        [SerializeField] [FormerlySerializedAs("_sortAction")] private InputActionReference _sortActionReference;
        [SerializeField] private InputActionReference _batchMoveActionReference;
        [SerializeField] private InputActionReference _moveAllToCurrentActionReference;
        [SerializeField] [FormerlySerializedAs("_toggleEquipmentAction")] private InputActionReference _toggleEquipmentActionReference;
        [SerializeField] [FormerlySerializedAs("_toggleTradingInventoryAction")] private InputActionReference _toggleTradingInventoryActionReference;
        /// <summary>
        /// Candidate layouts. Awake disables every entry, and SetLayout enables the one whose ID
        /// matches.
        /// </summary>
        [SerializeField] private LayoutInfo[] _layoutViewModelInfos;
        [SerializeField] private ContextMenuUIViewModel _contextMenuViewModel;
        /// <summary>
        /// Null until SetLayout enables a layout. Until then every presenter property returns null,
        /// and IsHoldingSubmit and TogglePlayerEquipment do nothing.
        /// </summary>
        private InventoryPageLayoutUIViewModel _currentLayoutViewModel;

        [SerializeField] private ItemInfoUIView _itemInfoView;
        [SerializeField] private PassiveInputContextUIView _passiveInputContextView;
        [SerializeField] private HorizontalLayoutGroup _pageInputPromptLayoutView;
        [SerializeField] private InputPromptUIView _tapSubmitInputPromptView;
        [SerializeField] private InputPromptUIView _holdSubmitInputPromptView;
        [SerializeField] private InputPromptUIView _toggleInventoryInputPromptView;
        [SerializeField] private InputPromptUIView _toggleItemInfoInputPromptView;
        [SerializeField] private InputPromptUIView _cancelInputPromptView;
        
        // Bridge Settings / 브릿지 설정 구성
        [SerializeField] private InventoryUIBridgeManager _bridgeManager;
        
        // 아이템 정보 표시 여부
        [SerializeField] private bool _showItemInfo = true;
        
        // 값 변경 시 ItemInfo 뷰를 즉시 업데이트
        public bool ShowItemInfo
        {
            // Writing this property refreshes the view at once, while SetItemInfoContent only
            // reads the backing field on its next call.
            get => _showItemInfo;
            set
            {
                // The stored target is left untouched when hiding, so true followed by false
                // followed by true shows the same item again.
                _showItemInfo = value;
                if (value)
                    _itemInfoView.SetContent(_displayingItemInfoTarget);
                else
                    _itemInfoView.SetContent(null);
            }
        }
        
        // IInventoryPagePresenter event / IInventoryPagePresenter 이벤트
        public event Action OnToggleItemInfoPressed;
        public event Action OnToggleEquipmentPressed;
        public event Action OnToggleTradingInventoryPressed;

        #region IInventoryPagePresenter Implementations / IInventoryPagePresenter 구현 사항

        /// <summary>
        /// A view model counts only when it is both selected and holding submit. For example,
        /// trading holding submit but not selected, with the other two not holding, gives false.
        /// </summary>
        private bool IsHoldingSubmit
        {
            get
            {
                // Without a layout nothing can be held, so toggle keys are never suppressed.
                if (!_currentLayoutViewModel) return false;
                
                // Inventory VM / 인벤토리 뷰모델
                var playerInventoryVM = _currentLayoutViewModel.PlayerInventoryViewModel;
                var playerEquipmentVM = _currentLayoutViewModel.PlayerEquipmentViewModel;
                var tradingInventoryVM = _currentLayoutViewModel.TradingInventoryViewModel;
                
                // 플레이어 인벤토리 뷰 체크 / Checking Player inventory
                if (playerInventoryVM && playerInventoryVM.IsSelected && playerInventoryVM.IsHoldingSubmit) return true;
                
                // 플레이어 장비 뷰 체크 / Checking Player equipment
                if (playerEquipmentVM && playerEquipmentVM.IsSelected && playerEquipmentVM.IsHoldingSubmit) return true;
                
                // 트레이딩 인벤토리 뷰 체크 / Checking Trading inventory
                return tradingInventoryVM && tradingInventoryVM.IsSelected && tradingInventoryVM.IsHoldingSubmit;
            }
        }

        /// <summary>
        /// Unity's bool conversion treats destroyed objects as false. This property and its
        /// siblings therefore return a real null rather than a destroyed reference.
        /// </summary>
        public IInventoryPresenter PlayerInventoryPresenter =>
            _currentLayoutViewModel && _currentLayoutViewModel.PlayerInventoryViewModel ?
                _currentLayoutViewModel.PlayerInventoryViewModel : null;

        public IInventoryPresenter PlayerEquipmentPresenter =>
            _currentLayoutViewModel && _currentLayoutViewModel.PlayerEquipmentViewModel ?
                _currentLayoutViewModel.PlayerEquipmentViewModel : null;

        public IInventoryPresenter TradingInventoryPresenter =>
            _currentLayoutViewModel && _currentLayoutViewModel.TradingInventoryViewModel ?
                _currentLayoutViewModel.TradingInventoryViewModel : null;

        public ICurrencyPresenter PlayerGoldCoinPresenter =>
            _currentLayoutViewModel && _currentLayoutViewModel.PlayerGoldCoinViewModel ?
                _currentLayoutViewModel.PlayerGoldCoinViewModel : null;

        public ICurrencyPresenter PlayerLunarCoinPresenter =>
            _currentLayoutViewModel && _currentLayoutViewModel.PlayerLunarCoinViewModel ?
                _currentLayoutViewModel.PlayerLunarCoinViewModel : null;

        public ICurrencyPresenter PlayerRitoringCoinPresenter =>
            _currentLayoutViewModel && _currentLayoutViewModel.PlayerRitoringCoinViewModel ?
                _currentLayoutViewModel.PlayerRitoringCoinViewModel : null;

        /// <summary>
        /// Unlike the layout presenters, this one does not depend on the current layout, so it is
        /// available before SetLayout.
        /// </summary>
        public IContextMenuPresenter ContextMenuPresenter =>
            _contextMenuViewModel ?
                _contextMenuViewModel : null;

        public InputActionReference MoveActionReference => _moveActionReference;
        public InputActionReference SubmitActionReference => _submitActionReference;
        public InputActionReference CancelActionReference => _cancelActionReference;
        public InputActionReference ToggleItemInfoActionReference => _toggleItemInfoActionReference;
        public InputActionReference SortActionReference => _sortActionReference;
        public InputActionReference BatchMoveActionReference => _batchMoveActionReference;
        public InputActionReference MoveAllToCurrentActionReference => _moveAllToCurrentActionReference;
        public InputActionReference ToggleEquipmentActionReference => _toggleEquipmentActionReference;
        public InputActionReference ToggleTradingInventoryActionReference => _toggleTradingInventoryActionReference;

        #endregion

        #region implementation / 무지성 재정의 A~Z

        /// <summary>
        /// Starting with every layout off means nothing is visible until SetLayout picks one.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            foreach (var itr in _layoutViewModelInfos)
                itr.ViewModel.DisableLayout();
        }

        #endregion

        protected override void BindViews()
        {
            base.BindViews();

            // The toggle keys are wired here, and UnbindViews removes the same reference and
            // handler pairs. Both lists must be kept in step, or a handler stays attached after
            // unbinding.
            _passiveInputContextView.AddPressButtonEvent(_toggleItemInfoActionReference, PassiveInputContextView_ToggleItemInfoPressed);
            _passiveInputContextView.AddPressButtonEvent(_toggleEquipmentActionReference, PassiveInputContextView_ToggleEquipmentPressed);
            _passiveInputContextView.AddPressButtonEvent(_toggleTradingInventoryActionReference, PassiveInputContextView_ToggleTradingInventoryPressed);
        }
        protected override void UnbindViews()
        {
            base.UnbindViews();

            _passiveInputContextView.RemovePressButtonEvent(_toggleItemInfoActionReference, PassiveInputContextView_ToggleItemInfoPressed);
            _passiveInputContextView.RemovePressButtonEvent(_toggleEquipmentActionReference, PassiveInputContextView_ToggleEquipmentPressed);
            _passiveInputContextView.RemovePressButtonEvent(_toggleTradingInventoryActionReference, PassiveInputContextView_ToggleTradingInventoryPressed);
        }

        /// <summary>
        /// The sender is ignored. While submit is held, the key press is simply dropped, not
        /// queued.
        /// </summary>
        private void PassiveInputContextView_ToggleItemInfoPressed(PassiveInputProcessor sender)
        {
            // if holding submit, no toggle
            if (IsHoldingSubmit) return;
            
            // else show item info
            OnToggleItemInfoPressed?.Invoke();
        }

        /// <summary>
        /// Same gate as item info, so holding submit on a selected view blocks every toggle key.
        /// </summary>
        private void PassiveInputContextView_ToggleEquipmentPressed(PassiveInputProcessor sender)
        {
            // if holding submit, no toggle
            if (IsHoldingSubmit) return;
            
            // else toggle equipment
            OnToggleEquipmentPressed?.Invoke();
        }

        private void PassiveInputContextView_ToggleTradingInventoryPressed(PassiveInputProcessor sender)
        {
            // if holding submit, no toggle
            if (IsHoldingSubmit) return;
            
            // else toggle trading inventory
            OnToggleTradingInventoryPressed?.Invoke();
        }

        #region view delegate methods / 뷰 델리게이트 메서드
        
        /// <summary>
        /// null, no data, gets default options silently. Data of another type is accepted only if
        /// its type name starts with "Inventory" and ends with "UIData". For example,
        /// InventoryShopUIData logs a warning and uses the defaults, while ShopUIData logs an error
        /// and returns without connecting any bridge.
        /// </summary>
        protected override void View_OnOpen(IUIData viewData = null)
        {
            // 옵션 검증 / Validate options
            if (viewData is not InventoryPageOptions options)
            {
                // Only non-null data of the wrong type is inspected. A null viewData goes straight
                // to the defaults.
                if (viewData != null)
                {
                    var typeName = viewData.GetType().Name;
                    if (typeName.StartsWith("Inventory") == false || typeName.EndsWith("UIData") == false)
                    {
                        Debug.LogError($"[{nameof(InventoryPageUIViewModel)}] 올바른 유형의 옵션이 아닙니다, {nameof(InventoryPageOptions)}만 허용됩니다.");
                        return;
                    }
                    
                    // The legacy data is serialized with JsonUtility only for the log message and
                    // is otherwise discarded.
                    Debug.LogWarning($"[{nameof(InventoryPageUIViewModel)}] 레거시 UI 파라미터가 들어와 기본 동작으로 수행합니다. " +
                                     $"(타입명 : {typeName}, 데이터 : {JsonUtility.ToJson(viewData)})");
                }

                // 기본 옵션 생성 / Create default options
                options = InventoryPageOptions.CreateDefault();
                // With no default options, the method returns before ConnectBridge, so the page is
                // open but nothing drives its content.
                if (options == null)
                {
                    Debug.LogError($"[{nameof(InventoryPageUIViewModel)}] 기본 옵션이 설정되지 않았습니다.");
                    return;
                }
            }

            // 브릿지 뷰모델 등록 / Register bridge model
            _bridgeManager.ConnectBridge(this, options);
        }

        protected override void View_OnOpenCompleted(PageUIView sender)
        {
            // Switches to the page's action map. View_OnClose switches back to the previous map,
            // so every open must be paired with a close to restore the player's map.
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.NewInventory", true);
            // Passive input is activated only after the open completes, so toggle handlers cannot
            // fire during the opening transition.
            _passiveInputContextView.Activate();
        }

        protected override void View_OnClose(PageUIView sender)
        {
            // Runs at the start of closing. It hides the layout and any open context menu and
            // stops the toggle keys before the action map is restored.
            if (_currentLayoutViewModel) _currentLayoutViewModel.DisableLayout();
            if (_contextMenuViewModel && _contextMenuViewModel.IsShowing) _contextMenuViewModel.Close();
            _passiveInputContextView.Deactivate();
            
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
        }

        /// <summary>
        /// Passing null hides all five prompts. Bridges are disconnected only once the close has
        /// fully completed.
        /// </summary>
        protected override void View_OnCloseCompleted(PageUIView sender)
        {
            // 입력 프롬프트 초기화 / Clear Input prompts
            SetInputPrompts(null);
            
            // 브릿지 뷰모델 해제 / Unregister bridge model
            _bridgeManager.DisconnectAllBridges();
        }
        
        #endregion

        #region IInventoryPagePresenter implements / 인벤토리 페이지 메서드

        /// <summary>
        /// HUD requests are forwarded straight to the static HUD controller.
        /// </summary>
        void IInventoryPagePresenter.RequestShowHUD(HUDType huds) => HUDVisibilityController.Show(huds);
        void IInventoryPagePresenter.RequestHideHUD(HUDType huds) => HUDVisibilityController.Hide(huds);

        /// <summary>
        /// With null options the alignment is left as it was, but every prompt text becomes null,
        /// so all five prompts are hidden.
        /// </summary>
        public void SetInputPrompts(InventoryPageInputPromptOptions options)
        {
            // Prompt Alignment / Prompt 목록 정렬
            if (options != null) _pageInputPromptLayoutView.childAlignment = options.Alignment;
            
            // Prompt Visibility / Prompt 표시 체크
            SetPromptText(_tapSubmitInputPromptView.gameObject, _tapSubmitInputPromptView, options?.PromptText_TapSubmit);
            SetPromptText(_holdSubmitInputPromptView.gameObject, _holdSubmitInputPromptView, options?.PromptText_HoldSubmit);
            SetPromptText(_toggleInventoryInputPromptView.gameObject, _toggleInventoryInputPromptView, options?.PromptText_ToggleInventory);
            SetPromptText(_toggleItemInfoInputPromptView.gameObject, _toggleItemInfoInputPromptView, options?.PromptText_ToggleItemInfo);
            SetPromptText(_cancelInputPromptView.gameObject, _cancelInputPromptView, options?.PromptText_Cancel);

            // Setter
            // 입력 프롬프트 텍스트 설정 메서드
            void SetPromptText(GameObject presenterObject, IInputPromptPresenter presenter, LocalizedString localizedString)
            {
                // A null string counts as empty, as does one whose IsEmpty is true. Either hides
                // the prompt object.
                var isEmpty = localizedString?.IsEmpty ?? true;
                
                // Show or Hide prompt / 프롬프트 표시, 미표시 체크
                presenterObject.SetActive(!isEmpty);
                
                // Set label text / 레이블 텍스트 설정
                if (!isEmpty) presenter.LabelString = localizedString;
            }
        }
        
        /// <summary>
        /// An ID that matches no entry logs a warning and uses the first entry's ID. If that ID is
        /// null, an InvalidOperationException is thrown.
        /// </summary>
        public void SetLayout(string layoutID)
        {
            // 레이아웃 체크 / Layout checks
            // 진짜 없으면 첫번째 값
            if (_layoutViewModelInfos.All(layout => layout.ID != layoutID))
            {
                Debug.LogWarning($"[{nameof(InventoryPageUIViewModel)}] 레이아웃 '{layoutID}'가 존재하지 않아, 첫번째 레이아웃을 사용합니다."); 
                layoutID = _layoutViewModelInfos.ElementAt(0)?.ID;

                if (layoutID == null)
                    throw new InvalidOperationException($"[{nameof(InventoryPageUIViewModel)}] 설정 된 레이아웃이 없습니다.");
            }
            
            // 레이아웃 활성 / Layout activation
            LayoutInfo selectedLayout = null;
            // Entries whose ViewModel is missing are skipped, neither enabled nor disabled. If
            // several entries share the ID, all are enabled and the last becomes current. If none
            // is enabled, the previous current layout is kept even though it may just have been
            // disabled.
            foreach (var itr in _layoutViewModelInfos)
            {
                if (!itr.ViewModel) continue;
                
                if (itr.ID == layoutID)
                {
                    // 레이아웃 활성화 / Layout activation
                    itr.ViewModel.EnableLayout();
                    selectedLayout = itr;
                }
                else
                {
                    // 레이아웃 비활성화 / Layout deactivation
                    itr.ViewModel.DisableLayout();
                }
            }
            
            // 현재 레이아웃 설정 / Setting current layout
            if (selectedLayout != null) _currentLayoutViewModel = selectedLayout.ViewModel;
        
            // 에셋 상의 설정으로 업데이트 / Update from asset contents
            if (_currentLayoutViewModel)
            {
                // Copies the page's submit, cancel, sort, batch-move and move-all references into
                // each view model present. All three therefore use the same bindings. Move and the
                // toggle references are not copied here.
                var playerInventoryVM = _currentLayoutViewModel.PlayerInventoryViewModel;
                var playerEquipmentVM = _currentLayoutViewModel.PlayerEquipmentViewModel;
                var tradingInventoryVM = _currentLayoutViewModel.TradingInventoryViewModel;
                if (playerInventoryVM)
                {
                    playerInventoryVM.SubmitActionReference = _submitActionReference;
                    playerInventoryVM.CancelActionReference = _cancelActionReference;
                    playerInventoryVM.SortActionReference = _sortActionReference;
                    playerInventoryVM.BatchMoveActionReference = _batchMoveActionReference;
                    playerInventoryVM.MoveAllToCurrentActionReference = _moveAllToCurrentActionReference;
                }
                if (playerEquipmentVM)
                {
                    playerEquipmentVM.SubmitActionReference = _submitActionReference;
                    playerEquipmentVM.CancelActionReference = _cancelActionReference;
                    playerEquipmentVM.SortActionReference = _sortActionReference;
                    playerEquipmentVM.BatchMoveActionReference = _batchMoveActionReference;
                    playerEquipmentVM.MoveAllToCurrentActionReference = _moveAllToCurrentActionReference;
                }
                if (tradingInventoryVM)
                {
                    tradingInventoryVM.SubmitActionReference = _submitActionReference;
                    tradingInventoryVM.CancelActionReference = _cancelActionReference;
                    tradingInventoryVM.SortActionReference = _sortActionReference;
                    tradingInventoryVM.BatchMoveActionReference = _batchMoveActionReference;
                    tradingInventoryVM.MoveAllToCurrentActionReference = _moveAllToCurrentActionReference;
                }
            }
        }
        /// <summary>
        /// The target is recorded before the visibility check, so a hidden panel still remembers
        /// what to show when ShowItemInfo is turned on.
        /// </summary>
        public void SetItemInfoContent(ItemDefinition target)
        {
            _displayingItemInfoTarget = target;
            if (!_showItemInfo)
                _itemInfoView.SetContent(null);
            else
                _itemInfoView.SetContent(target);
        }
        
        /// <summary>
        /// quantity, default -1, and fallbackCurrency are passed unchanged to SetContentWithPrice.
        /// While info is hidden, the price data is dropped and only the target is kept.
        /// </summary>
        public void SetItemInfoContent(ItemDefinition target, CurrencyAmount currencyAmount, int quantity = -1, CurrencyAlias? fallbackCurrency = null)
        {
            _displayingItemInfoTarget = target;
            if (!_showItemInfo)
                _itemInfoView.SetContent(null);
            else
                _itemInfoView.SetContentWithPrice(target, currencyAmount, quantity, fallbackCurrency);
        }

        
        /// <summary>
        /// position is a world-space point. It is converted into the local space of the item info
        /// view's grandparent, the z value is dropped, and offset is added; the result becomes the
        /// anchoredPosition of the view's parent RectTransform. For example, a local point of (100,
        /// 50) with an offset of (10, -20) gives (110, 30). Any missing link returns without
        /// changes.
        /// </summary>
        public void SetItemInfoPosition(Vector2 position, Vector2 offset, Vector2 pivot)
        {
            // Check Null
            if (!_itemInfoView) return;
            if (_itemInfoView.transform.parent is not RectTransform rectTransform) return;

            var parent = rectTransform.parent;
            if (!parent) return;

            rectTransform.anchoredPosition = (Vector2)parent.InverseTransformPoint(position) + offset;
            rectTransform.pivot = pivot;
        }

        /// <summary>
        /// skipTransition passes a duration of 0, and finishCallback is handed to the layout as is.
        /// With no current layout, the method returns without calling finishCallback.
        /// </summary>
        public void TogglePlayerEquipment(bool show, bool skipTransition = false, Action finishCallback = null)
        {
            // Check Player Equipment View Model
            if (!_currentLayoutViewModel) return;
            
            // Transition Player Equipment
            _currentLayoutViewModel.TranslatePlayerEquipment(show, skipTransition ? 0f : _equipmentTransitionDuration, _equipmentEasingTransition, finishCallback);
        }

        /// <summary>
        /// Delegates to the view, which runs the View_OnClose and View_OnCloseCompleted steps
        /// above.
        /// </summary>
        public void ClosePage()
        {
            _view.Close();
        }

        #endregion

        /// <summary>
        /// Pairs an ID with a layout view model. The private setters mean both values come only
        /// from serialized inspector data.
        /// </summary>
        [Serializable]
        public class LayoutInfo
        {
            [field: SerializeField] public string ID { get; private set; }
            [field: SerializeField] public InventoryPageLayoutUIViewModel ViewModel { get; private set; }
        }

        #region IBridgePresenter Implementations / IBridgePresenter 구현 사항

        // ReSharper disable once Unity.RedundantEventFunction
        Coroutine IBridgePresenter.StartCoroutine(IEnumerator routine) => base.StartCoroutine(routine);
        /// <summary>
        /// These explicit interface members forward to this MonoBehaviour's coroutine methods.
        /// Coroutines started through the interface therefore run on this component and stop when
        /// its GameObject is deactivated.
        /// </summary>
        void IBridgePresenter.StopCoroutine(IEnumerator routine) => base.StopCoroutine(routine);
        void IBridgePresenter.StopCoroutine(Coroutine routine) => base.StopCoroutine(routine);
        void IBridgePresenter.StopAllCoroutines() => base.StopAllCoroutines();

        #endregion
    }
}
