/*
 * Runs one store session between a player and a merchant. Setup must come first: it builds the
 * dialogue and the item database, limits which player items can be sold, creates one transaction
 * for each trade direction, and registers this object and both panels on the navigation stack.
 * Open records which menu to show, then rebuilds, refreshes and opens the purchase or sales panel.
 * Close reverses this by emptying the stack. RebuildUI and RefreshUI act only on the panel of the
 * designated menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PixelCrushers.DialogueSystem;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.UI.NewInventory;

namespace TalviNex
{
    using Player = Commerce.Player;
    using GeneralTransaction = Commerce.GeneralTransaction;

    public class Store : MonoBehaviour, INavigationalUiGroup, IUiIdentifier, IRetractableUI
    {
        public enum Menu
        {
            Purchase = 0,
            Sales = 1
        }

        public Player Player { get; private set; }
        public Merchant Merchant { get; private set; }
        public MerchantDialogue MerchantDialogue { get; private set; }
        public StoreItemDataBase StoreItemDataBase { get; private set; }
        public GeneralTransaction PurchaseTransaction { get; private set; }
        public GeneralTransaction SalesTransaction { get; private set; }

        [Header("상인과의 거래에 사용되는 화폐를 표기해줍니다.")]
        [SerializeField]
        private CurrencyTab _currencyTab;

        [Header("유저가 아이템을 구매하는데 사용하는 UI")]
        [SerializeField]
        private ItemPurchasePanel _purchasePanel;

        [Header("유저가 아이템을 판매하는데 사용하는 UI")]
        [SerializeField]
        private ItemSalesPanel _salesPanel;

        [Header("상인과의 대화를 진행시킵니다.")]
        [SerializeField]
        private StoreDialogue _storeDialogue;

        /// <summary>
        /// Currencies that Setup passes to the currency tab as the list it shows.
        /// </summary>
        [SerializeField]
        private Currency[] _currencies;

        [SerializeField]
        private SamplePurchaseLimitIndicatorView _samplePurchaseLimitIndicator;

        [SerializeField]
        UnityEvent _onOpen = new UnityEvent();

        [SerializeField]
        UnityEvent _onClose = new UnityEvent();

        NavigationalUIStack _uiStack = new NavigationalUIStack();

        /// <summary>
        /// Menu chosen by the last Open call; Open, RebuildUI and RefreshUI compare it with 0,
        /// which is Menu.Purchase.
        /// </summary>
        Menu _designatedStoreMenu;

        public string UiIdentifier => "StoreUI_StoreMain";

        public Selectable FirstSelection => null;
        public Selectable LastSelection => null;

        public void Setup(StorePlayerObject playerObject, StoreMerchantObject merchantObject, IStoreDialogueView dialogueView)
        {
            Player = playerObject.Player;
            Merchant = merchantObject.Merchant;
            MerchantDialogue = new MerchantDialogue(dialogueView, Merchant.DialoguePack);
            StoreItemDataBase = new StoreItemDataBase(Merchant.Catalog, Player.Catalog);

            _currencyTab.Setup(Player);
            // The tab gets the player before its list is rebuilt, so Open can later bind the tab
            // to the player's wallet.
            _currencyTab.ReBuildView(_currencies);

            // AddConstraint appends, so the old predicates are cleared first; otherwise a second
            // Setup would keep rules tied to an earlier merchant.
            Player.Catalog.ClearConstraint();
            Player.Catalog.AddConstraint((item) =>
            {
                // A constraint that returns true hides the item from sale; here, items priced at
                // zero or priced in a currency the merchant cannot pay are excluded.
                var price = Player.Catalog.GetPrice(item);
                // 가격이 없다면?
                if (price.Amount == 0) return true;
                return !Merchant.CheckPayableCurrency(price.Currency);
            });
            if(Merchant.Constraint != null) Player.Catalog.AddConstraint(Merchant.Constraint);

            Merchant.Catalog.ClearConstraint();

            // The two transactions take player and merchant in opposite order, one for each trade
            // direction.
            PurchaseTransaction = new GeneralTransaction(Player, Merchant);
            _purchasePanel.Setup(StoreItemDataBase, Player, PurchaseTransaction, MerchantDialogue, _currencyTab, Merchant.Catalog.CurrencyType);
            
            SalesTransaction = new GeneralTransaction(Merchant, Player);
            _salesPanel.Setup(StoreItemDataBase, SalesTransaction, MerchantDialogue, _currencyTab, Merchant.Catalog.CurrencyType);

            _storeDialogue.Initialize(dialogueView, true);

            _uiStack.Register(this);
            _uiStack.Register(_purchasePanel);
            _uiStack.Register(_salesPanel);
        }

        public bool IsOpened
        {
            get; private set;
        }

        public void Open(Menu storeType)
        {
            // If the store is already open, only the designated menu changes; the explicit Open
            // returns early and no panel is reopened.
            Designate(storeType);
            ((IRetractableUI)this).Open();
        }

        void IRetractableUI.Open()
        {
            try
            {
                if(IsOpened) return;

                IsOpened = true;

                _onOpen.Invoke();

                // The store is marked as the stack root before the chosen panel is pushed.
                _uiStack.DenoteRoot(this);
                if (_designatedStoreMenu == 0)
                {
                    // The panel is rebuilt, then refreshed, and then opened both on the stack and
                    // on itself.
                    _purchasePanel.RebuildView();
                    _purchasePanel.RefreshView();
                    _uiStack.Open(_purchasePanel);
                    _purchasePanel.Open();
                }
                else
                {
                    _salesPanel.RebuildView();
                    _salesPanel.RefreshView();
                    _uiStack.Open(_salesPanel);
                    _salesPanel.Open();
                }
            }
            catch(Exception e)
            {
                // Exceptions during opening are logged and not passed to the caller.
                Debug.LogException(e);
            }
        }



        public void Close()
        {
            try
            {
                if (!IsOpened) return;

                IsOpened = false;

                // 기존 "Close" 호출부를 수정하지 말고 이벤트 시스템으로 넘어가기
                _onClose.Invoke();
                // The currency tab unbinds and hides its view models before the panels are closed.
                _currencyTab.Close();

                while (!_uiStack.IsEmpty()) _uiStack.Close();
                _uiStack.Clear();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void RebuildUI()
        {
            if (_designatedStoreMenu == 0)
            {
                _purchasePanel.RebuildView();
            }
            else
            {
                _salesPanel.RebuildView();
            }
        }

        public void RefreshUI()
        {
            if (_designatedStoreMenu == 0)
            {
                _purchasePanel.RefreshView();
            }
            else
            {
                _salesPanel.RefreshView();
            }
        }

        void Designate(Menu storeType)
        {
            _designatedStoreMenu = storeType;
        }

        /// <summary>
        /// Dialogue Lua를 통해 상점 초상화 이펙트를 재생합니다.
        /// 추가적인 처리가 필요하면 이 메서드에 넣어주시면 됩니다.
        /// </summary>
        public void SetMerchantPortrait(RuntimeAnimatorController anim)
        {
            _storeDialogue.SetPortrait(anim);
        }

        void INavigationalUiGroup.UpdateNavigationalUiGroup(float deltaTime)
        {

        }

        void INavigationalUiGroup.OnAcquireNavigationFocus()
        {
            
        }

        void INavigationalUiGroup.OnLooseNavigationFocus()
        {
            
        }
    }
}
