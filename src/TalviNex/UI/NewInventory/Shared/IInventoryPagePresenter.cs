/*
 * Declares the page-level contract that inventory presenter handlers reach through their system
 * bridge's UIContext. It groups the three inventory grids (player, equipment, trading), three
 * currency presenters and a shared context menu presenter. It also carries the input action
 * references and toggle events for page input, plus requests that act on the page as a whole: HUD
 * visibility, layout, input prompts, the floating item-info panel and closing the page. Handlers
 * place the item-info panel with SetItemInfoPosition and then fill it with SetItemInfoContent,
 * passing null to clear it.
 */
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using UnityEngine;
using UnityEngine.InputSystem;
using System;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;

namespace TalviNex.UI.NewInventory.Shared
{
    /// <summary>
    /// Handlers get this from SystemBridge.UIContext and use it to reach the shared context menu,
    /// the sibling inventory grids and the item-info panel.
    /// </summary>
    public interface IInventoryPagePresenter : IBridgePresenter
    {
        //------------------------------------------------------------
        // Services
        //

        bool ShowItemInfo { get; set; }


        //------------------------------------------------------------
        // Inventory
        //

        IInventoryPresenter PlayerInventoryPresenter { get; }
        /// <summary>
        /// Equipment handlers read PlayerInventoryPresenter, not this one, to place the item-info
        /// panel beside the main grid.
        /// </summary>
        IInventoryPresenter PlayerEquipmentPresenter { get; }
        IInventoryPresenter TradingInventoryPresenter { get; }


        //------------------------------------------------------------
        // Currency
        //

        ICurrencyPresenter PlayerGoldCoinPresenter { get; }
        ICurrencyPresenter PlayerLunarCoinPresenter { get; }
        ICurrencyPresenter PlayerRitoringCoinPresenter { get; }


        //------------------------------------------------------------
        // Contextmenu
        //

        IContextMenuPresenter ContextMenuPresenter { get; }


        //------------------------------------------------------------
        // InputActions
        //

        public InputActionReference MoveActionReference { get; }
        public InputActionReference SubmitActionReference { get; }
        public InputActionReference CancelActionReference { get; }
        public InputActionReference BatchMoveActionReference { get; }
        public InputActionReference MoveAllToCurrentActionReference { get; }
        public InputActionReference ToggleItemInfoActionReference { get; }
        public InputActionReference SortActionReference { get; }
        public InputActionReference ToggleEquipmentActionReference { get; }
        public InputActionReference ToggleTradingInventoryActionReference { get; }

        event Action OnToggleItemInfoPressed;
        event Action OnToggleEquipmentPressed;
        event Action OnToggleTradingInventoryPressed;

        //------------------------------------------------------------
        // Bundle apis
        //

        void RequestShowHUD(HUDType huds = HUDType.All);
        void RequestHideHUD(HUDType huds = HUDType.All);

        void SetLayout(string layoutID);
        void SetInputPrompts(InventoryPageInputPromptOptions options);

        void SetItemInfoContent(ItemDefinition itemDefinition);
        /// <summary>
        /// The quantity parameter defaults to -1 and the fallback currency to null when a caller
        /// only has a definition and a price.
        /// </summary>
        void SetItemInfoContent(ItemDefinition itemDefinition, CurrencyAmount currencyAmount, int quantity = -1, CurrencyAlias? fallbackCurrency = null);
        /// <summary>
        /// Callers pass a corner of a grid's world rect, a direction and a pivot. Player and
        /// equipment handlers use rect.max with Vector2.left and Vector2.up. The trading handler
        /// uses (xMin, yMax) with Vector2.right and Vector2.one.
        /// </summary>
        void SetItemInfoPosition(Vector2 worldPosition, Vector2 offset, Vector2 pivot);

        /// <summary>
        /// The optional callback and skipTransition flag let a caller chain work after the
        /// equipment panel shows or hides.
        /// </summary>
        void TogglePlayerEquipment(bool show, bool skipTransition = false, Action finishCallback = null);
        void ClosePage();
    }
}
