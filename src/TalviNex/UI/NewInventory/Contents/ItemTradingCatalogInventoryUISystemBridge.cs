/*
 * Runs an item catalog page on top of the player's inventory presenter, where slot i shows catalog
 * entry i from the page options. OnConnect caches the options, subscribes to the item-info toggle,
 * builds the merchant dialogue, requests the layout, hides the HUD and pauses. OnLayoutChanged
 * reads the cached options, rebuilds the nested handler and shows the store dialogue. The handler
 * sends selection to item info, tap submit to PerformSubmit and cancel to PerformCancel; both
 * close the page and then call an options callback. OnDisconnect undoes the subscription,
 * presenters, HUD and pause before it clears the cached state.
 */
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using TalviNex.UI.NewInventory.Shared;
using TalviNex.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static TalviNex.MerchantDialoguePack;

namespace TalviNex.UI.NewInventory.Contents
{
    /// <summary>
    /// 아이템 거래 카탈로그 인벤토리 UISystemBridge
    /// </summary>
    public sealed class ItemTradingCatalogInventoryUISystemBridge : InventoryUISystemBridge
    {
        /// <summary>
        /// One prompt set serves both the player and the trading inventory prompt properties below.
        /// </summary>
        [SerializeField] private InventoryPageInputPromptOptions _inventoryInputPromptOptions;
        [SerializeField] private StoreDialogue _storeDialogueView;
        [SerializeField] private StoreDialogueViewMock _storeDialogueMockView;

        private const string FOLDOUT_GROUP_FAKE_DIALOGUE = "fake-dialogue";
        private const string BOX_GROUP_CONFIGURATION = "config";

        /// <summary>
        /// Set only by a successful OnConnect and cleared at the end of OnDisconnect;
        /// OnLayoutChanged, the handler and the Perform methods all read it.
        /// </summary>
        private ItemTradingCatalogInventoryPageOptions _options;
        private MerchantDialogue _merchantDialogue;
        private InventoryPresenterHandler<ItemTradingCatalogInventoryUISystemBridge> _catalogInventoryHandler;
        /// <summary>
        /// Evaluated once, when the component instance is created; if no DialogueController
        /// instance exists then, the wait after each phrase is 0.5 seconds.
        /// </summary>
        private float _dialogueInputDelayDuration = DialogueController.Instance ? DialogueController.Instance.ResponseInputDelay : 0.5f;

        public override string RequiredDataTypeName
        {
            get
            {
                return nameof(ItemTradingCatalogInventoryPageOptions);
            }
        }

        public override InventoryPageInputPromptOptions PageInputPromptOptions_PlayerInventory
        {
            get
            {
                return _inventoryInputPromptOptions;
            }
        }

        public override InventoryPageInputPromptOptions PageInputPromptOptions_TradingInventory
        {
            get
            {
                return _inventoryInputPromptOptions;
            }
        }

        private void Awake()
        {
            // The store dialogue view stays hidden until OnLayoutChanged shows it.
            _storeDialogueView.gameObject.SetActive(false);
        }

        protected override void OnConnect(IUIData viewData)
        {
            // 1. 예상 옵션 데이터가 아닐 경우
            if (viewData is not ItemTradingCatalogInventoryPageOptions options)
            {
                // A mismatched type returns here with nothing subscribed, no pause, and the
                // previous options left in place.
                Debug.LogError($"[{GetType().Name}] 지정 된 데이터 {viewData}는 {RequiredDataTypeName} 유형이 아닙니다.");
                return;
            }

            // 2. 데이터 캐싱
            _options = options;

            // 3. 이벤트 구독
            UIContext.OnToggleItemInfoPressed += Page_ToggleItemInfoPressed;

            // 4. MerchantDialogue 초기화
            _merchantDialogue = new MerchantDialogue(_storeDialogueMockView, _options.MerchantObject.Merchant.DialoguePack);

            // 5. 시각 설정
            SetLayout("item-trading-catalog");

            UIContext.RequestHideHUD(HUDType.All);
            // The pause is keyed by this bridge and the owner name, the same pair OnDisconnect
            // passes to Resume.
            PauseController.Pause(PauseType.BLOCKING, new(this, _options.OwnerObjectName));
        }

        protected override void OnDisconnect()
        {
            // 1. 이벤트 구독 해제
            UIContext.OnToggleItemInfoPressed -= Page_ToggleItemInfoPressed;

            // 2. 시각 비설정
            _storeDialogueView.gameObject.SetActive(false);
            UnloadPresenters();

            UIContext.RequestShowHUD(HUDType.All);
            // Resume runs before _options is cleared below, because its key needs the owner name
            // from the options.
            PauseController.Resume(PauseType.BLOCKING, new(this, _options.OwnerObjectName));

            _merchantDialogue = null;
            _options = null;
        }

        protected override void OnLayoutChanged()
        {
            // The previous handler is disposed before a new one is built, so each layout change
            // leaves a single handler in _catalogInventoryHandler.
            UnloadPresenters();
            SetupPresenters();

            DialoguePanelController.SetDialoguePanel(false);

            _storeDialogueView.gameObject.SetActive(true);
            // Reads the cached options, so this needs a connected page that has a MerchantObject
            // set.
            _storeDialogueView.SetPortrait(_options.MerchantObject.PortraitAnimatorController);

            UIContext.ShowItemInfo = true;
            ShowDialogue(MerchantPhrases.ItemTradingCatalogShowed);

            ReturnToPlayerInventory();
        }

        private void SetupPresenters()
        {
            if (UIContext.PlayerInventoryPresenter is not null)
            {
                // The slot count equals the catalog length; for example, 3 catalogs give 3 slots,
                // and with no options or no catalogs it is 0. Without a player presenter no
                // handler is built.
                _catalogInventoryHandler = new CatalogInventoryHandler(this, UIContext.PlayerInventoryPresenter) { CustomMaxSlotCount = (_options?.Catalogs?.Length).GetValueOrDefault() };
            }

            _storeDialogueView.Initialize(_storeDialogueMockView, true);
        }

        private void UnloadPresenters()
        {
            // The null-conditional calls and the reset to null let this run repeatedly, even
            // before any setup.
            _catalogInventoryHandler?.Dispose();
            _catalogInventoryHandler = null;

            // 재화 이벤트 해제
            UIContext.PlayerGoldCoinPresenter?.UnbindCurrencyCollection();
            UIContext.PlayerLunarCoinPresenter?.UnbindCurrencyCollection();
        }

        private void ShowDialogue(MerchantPhrases phrases)
        {
            // Clears the previous text, waits for the phrase to finish, then waits the input delay
            // before the coroutine ends.
            IEnumerator Begin()
            {
                _merchantDialogue.ClearDialogue();
                yield return _merchantDialogue.TalkPhraseWithoutFocusAsync(phrases);
                yield return new WaitForSeconds(_dialogueInputDelayDuration);
            }

            StartCoroutine(Begin());
        }

        private void ReturnToPlayerInventory()
        {
            // 1. 아이템 정보 활성화
            UIContext.ShowItemInfo = true;

            // 4. 플레이어 아이템 슬롯 최초 색상 동기화 진행
            SelectInventory(UIContext.PlayerInventoryPresenter);
            // Redraws the player slots once the presenter is selected.
            UIContext.PlayerInventoryPresenter.ItemSlotsPresenter.Refresh();
        }

        private bool TryGetCatalogItemDefinition(int index, out ItemDefinition catalogItemDefinition)
        {
            catalogItemDefinition = null;

            var catalogs = _options?.Catalogs;
            // With 3 catalogs, indexes 0 to 2 succeed and 3 or -1 return false; a null entry
            // inside the range still returns true.
            if (catalogs == null || index < 0 || index >= catalogs.Length) return false;

            catalogItemDefinition = catalogs[index];
            return true;
        }

        #region Input_Event
        private void Page_ToggleItemInfoPressed()
        {
            // Subscribed only between OnConnect and OnDisconnect, so the toggle acts only while
            // this page is connected.
            UIContext.ShowItemInfo = !UIContext.ShowItemInfo;
        }
        #endregion

        #region Actions_Execution
        private void PerformCancel()
        {
            // The page closes before the callback runs, so the callback sees the page already
            // disconnected; the options are kept first, as the disconnect clears _options.
            var options = _options;
            UIContext.ClosePage();
            // If OnClose is null this throws, because the null check applies only to the options.
            options?.OnClose.Invoke();
        }

        private void PerformSubmit(ItemDefinition itemDefinition)
        {
            var options = _options;
            UIContext.ClosePage();
            // Throws when OnSubmit is null, since only the options are null-checked.
            options?.OnSubmit.Invoke(itemDefinition);
        }

        #region Actions_Execution_Trade
        /// <summary>
        /// Drives the player inventory presenter for the catalog page: slots show catalog
        /// definitions, and selection, tap submit and cancel reach the bridge, while hold, drag and
        /// batch moves do nothing.
        /// </summary>
        public class CatalogInventoryHandler : InventoryPresenterHandler<ItemTradingCatalogInventoryUISystemBridge>
        {
            public CatalogInventoryHandler(ItemTradingCatalogInventoryUISystemBridge context, IInventoryPresenter presenter) : base(context, presenter)
            {
                // Turns on the wishlist flag that OnAfterInventorySlotUpdated checks.
                DisplayWishIcon = true;
            }

            protected override void UpdateItemInformationByIndex(int targetIndex)
            {
                // Item info is updated only while this presenter is selected.
                if (!Presenter.IsSelected)
                {
                    return;
                }

                if (SystemBridge.TryGetCatalogItemDefinition(targetIndex, out var itemDefinition) is false)
                {
                    // An index past the end of the catalog clears the item info panel.
                    UIContext.SetItemInfoContent(null);
                    return;
                }

                // Anchors the info panel at the max corner of the container's world rect, with
                // left and up passed as directions.
                UIContext.SetItemInfoPosition(GetContainerWorldRect().max, Vector2.left, Vector2.up);
                UIContext.SetItemInfoContent(itemDefinition);
            }

            protected override void OnSelect(ItemCollection dataSource, int selectedIndex)
            {
                UpdateItemInformationByIndex(selectedIndex);
            }

            protected override void OnTapSubmit(ItemCollection dataSource, int submittedIndex)
            {
                // 1. 데이터 캐싱
                if (SystemBridge.TryGetCatalogItemDefinition(submittedIndex, out var itemDefinition) is false)
                {

                    return;
                }

                SystemBridge.PerformSubmit(itemDefinition);
            }

            protected override void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex)
            {
            }

            protected override void OnCancel()
            {
                SystemBridge.PerformCancel();
            }

            protected override void OnDragBegin(ItemCollection dataSource, int selectedIndex)
            {
            }
            protected override void OnDragEnd(ItemCollection dataSource, int dragFromIndex, int dragToIndex)
            {
            }

            protected override bool IsItemAvailable(ItemStack predicateTarget)
            {
                return true;
            }

            protected override void OnBatchMove()
            {
            }

            protected override void OnMoveAllToCurrent()
            {
            }

            protected override void OnAfterInventorySlotUpdated(IInventoryGridItemPresenter presenter, ItemStack model)
            {
                // Unlocked first, so slots beyond the end of the catalog are unlocked as well.
                presenter.IsLocked = false;

                if (SystemBridge.TryGetCatalogItemDefinition(presenter.Index, out var itemDefinition) is false)
                {
                    return;
                }

                if (DisplayWishIcon)
                {
                    var wishListRegisterManager = SystemBridge.WishListRegisterManager;
                    // Marks the slot when the manager reports that any ingredient of the
                    // definition is on the wishlist.
                    presenter.IsWishListed = wishListRegisterManager.IsAnyWishedIngredients(itemDefinition);
                }

                // The slot shows the catalog definition at its index, not the item in the model
                // stack.
                presenter.SetItemDefinition(itemDefinition);
            }
        }
        #endregion
        #endregion
    }
}
