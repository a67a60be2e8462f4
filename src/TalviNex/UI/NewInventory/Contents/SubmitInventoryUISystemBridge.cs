/*
 * Drives an item submission page: OnConnect accepts only SubmitInventoryPageOptions, subscribes to
 * the item-info toggle, picks the "submit" layout and hides every HUD, and OnDisconnect reverses
 * this. Only the player inventory presenter gets a handler, rebuilt on each layout change together
 * with the currency binding. Tapping a non-empty slot hands its stack and its availability to the
 * OnSubmit callback, while cancel closes the page and then runs OnCancel; dragging, holding and
 * batch moves do nothing here.
 */
#region Usings
using UnityEngine;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewInventory.Shared;
#endregion

namespace TalviNex.UI.NewInventory.Contents
{
    /// <summary>
    /// 아이템 제출용 인벤토리 페이지를 설정하는 클래스입니다.
    /// </summary>
    public sealed class SubmitInventoryUISystemBridge : InventoryUISystemBridge
    {
        #region Fields
        /// <summary>
        /// Assigned in the inspector; both prompt overrides return this one set, so the prompts
        /// stay the same for the player and trading inventory views.
        /// </summary>
        [SerializeField]
        private InventoryPageInputPromptOptions _inputPromptOptions = default;

        private SubmitInventoryPageOptions _options = null;

        private InventoryPresenterHandler<SubmitInventoryUISystemBridge> _playerInventoryHandler = null;
        #endregion

        #region Inherited Implementation
        /// <summary>
        /// <inheritdoc/>
        /// <br/>
        /// SubmitInventoryPageOptions 유형을 요구합니다.
        /// </summary>
        public override string RequiredDataTypeName => "SubmitInventoryPageOptions";

        public override InventoryPageInputPromptOptions PageInputPromptOptions_PlayerInventory => _inputPromptOptions;

        public override InventoryPageInputPromptOptions PageInputPromptOptions_TradingInventory => _inputPromptOptions;

        /// <inheritdoc/>
        protected override void OnConnect(IUIData viewData)
        {
            // A null or differently typed payload is logged and the method returns before
            // subscribing, so no layout or HUD change happens.
            var options = viewData as SubmitInventoryPageOptions;
            if (options == null)
            {
                Debug.LogError($"[{nameof(SubmitInventoryUISystemBridge)}] 지정 된 데이터 {viewData}는 {RequiredDataTypeName} 유형이 아닙니다.");
                return;
            }

            _options = options;

            // 조작 이벤트 연결
            UIContext.OnToggleItemInfoPressed += Page_ToggleItemInfoPressed;
            
            // 페이지 레이아웃 설정 (프리펩)
            SetLayout("submit");
            // HUD 숨기기
            UIContext.RequestHideHUD(HUDType.All);
        }

        /// <inheritdoc/>
        protected override void OnDisconnect()
        {
            // 조작 이벤트 연결 해제
            UIContext.OnToggleItemInfoPressed -= Page_ToggleItemInfoPressed;

            // 프리젠터의 이벤트 등록 해제
            UnloadPresenters();

            _options = null;

            // HUD 보이기
            UIContext.RequestShowHUD(HUDType.All);
        }

        /// <inheritdoc/>
        protected override void OnLayoutChanged()
        {
            // 프리젠터의 이벤트 등록 해제
            UnloadPresenters();

            // 프리젠터 설정
            SetupPresenters();

            // 기본 위치 설정
            SelectInventory(UIContext.PlayerInventoryPresenter);
        }

        /// <summary>
        /// Unlike the default page only the inventory presenter is bound, plus currency; with no
        /// stored options the collections bind as null.
        /// </summary>
        private void SetupPresenters()
        {
            var playerInventoryPresenter = UIContext.PlayerInventoryPresenter;

            // 프리젠터, 인벤토리 묶기
            if (playerInventoryPresenter != null)
            {
                _playerInventoryHandler = new PlayerInventoryHandler(this, playerInventoryPresenter);
                _playerInventoryHandler.BindItemCollection(_options?.PlayerInventoryItemCollection);
            }

            // 프리젠터, 화폐 묶기
            BindToAllPlayerCurrencyPresenters(_options?.PlayerCurrencyCollection);
        }

        /// <summary>
        /// Disposing and clearing the handler before each rebuild keeps a single live handler per
        /// layout.
        /// </summary>
        private void UnloadPresenters()
        {
            _playerInventoryHandler?.Dispose();

            _playerInventoryHandler = null;

            UnbindAllPlayerCurrencyPresenters();
        }
        #endregion

        #region Used for calling
        private void Page_ToggleItemInfoPressed()
        {
            UIContext.ShowItemInfo = !UIContext.ShowItemInfo;
        }

        /// <summary>
        /// Submitting does not close the page; it stays open unless the OnSubmit callback closes
        /// it.
        /// </summary>
        private void PerformSubmit(ItemStack itemStack, bool isAvailable)
        {
            _options?.OnSubmit.Invoke(itemStack, isAvailable);
        }

        private void PerformCancel()
        {
            // The page is closed before the cancel callback runs, so the callback sees it already
            // closed. The callback is read first: a page that closes at once disconnects this
            // bridge, which clears the options.
            var onCancel = _options.OnCancel;
            UIContext.ClosePage();
            onCancel?.Invoke();
        }
        #endregion

        #region Inner Interface Implementation
        /// <summary>
        /// <see cref="SubmitInventoryUISystemBridge"/>의 <see cref="PlayerInventoryPresenterHandler{TContext}"/> 구현 클래스입니다.
        /// </summary>
        public class PlayerInventoryHandler : PlayerInventoryPresenterHandler<SubmitInventoryUISystemBridge>
        {
            #region Constructors
            /// <summary>
            /// Sorting and input prompts are not enabled here, only the wish icon.
            /// </summary>
            public PlayerInventoryHandler(SubmitInventoryUISystemBridge context, IInventoryPresenter presenter) : base(context, presenter)
            {
                DisplayWishIcon = true;
            }
            #endregion

            #region Inherited Implementation
            /// <inheritdoc/>
            protected override void OnSelect(ItemCollection dataSource, int selectedIndex)
            {
                // No drag check here, because drag begin and end are empty on this page.
                UpdateItemInformationByIndex(selectedIndex);
            }

            /// <inheritdoc/>
            protected override void OnTapSubmit(ItemCollection dataSource, int submittedIndex)
            {
                // 빈 슬롯이면 아무일도 일어나지 않음
                if (IsEmptySlot(submittedIndex))
                    return;

                var itemStack = GetItemStackByIndex(submittedIndex);

                // Unavailable items are still submitted, with isAvailable false, so the OnSubmit
                // callback decides what to do with them.
                SystemBridge.PerformSubmit(itemStack, IsItemAvailable(itemStack));
            }

            /// <inheritdoc/>
            protected override void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex)
            {
                // Do nothing
            }

            /// <inheritdoc/>
            protected override void OnCancel()
            {
                // Cancel always goes straight to PerformCancel, with no context menu or drag state
                // to unwind first.
                SystemBridge.PerformCancel();
            }

            /// <inheritdoc/>
            protected override void OnDragBegin(ItemCollection dataSource, int selectedIndex)
            {
                // Do nothing
            }

            /// <inheritdoc/>
            protected override void OnDragEnd(ItemCollection dataSource, int dragFromIndex, int dragToIndex)
            {
                // Do nothing
            }

            /// <inheritdoc/>
            protected override void OnBatchMove()
            {
                // Do nothing
            }

            /// <inheritdoc/>
            protected override void OnMoveAllToCurrent()
            {
                // Do nothing
            }

            /// <inheritdoc/>
            protected override bool IsItemAvailable(Opsive.UltimateInventorySystem.Core.DataStructures.ItemStack predicateTarget)
            {
                var predicateCoallback = SystemBridge._options?.OnPredicateAvailableItem;
                if (predicateCoallback == null)
                    return true;

                // Without an OnPredicateAvailableItem callback every item is reported as
                // available, so OnSubmit then always receives true.
                return predicateCoallback.Invoke(InventoryPageOptions.InventoryType.PlayerInventory, predicateTarget);
            }
            #endregion
        }
        #endregion
    }
}
