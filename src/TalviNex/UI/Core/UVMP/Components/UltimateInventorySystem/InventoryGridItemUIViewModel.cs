/*
 * Represents one inventory grid slot, forwarding its state to an ItemSlotUIView. Every access
 * checks that the view exists. On a content update, the parent grid fills the slot first, through
 * the setters here. OnItemSlotUpdated then receives the stack that was set, so the page can adjust
 * the slot. Lock and enable combine into one view state, and grid selection maps to HasFocus.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem
{
    /// <summary>
    /// One slot of an inventory grid. When its index changes the grid fills it, then OnItemSlotUpdated lets the
    /// page adjust it for the stack it shows (or null for an empty slot).
    /// </summary>
    public class InventoryGridItemUIViewModel : FancyGridItemUIViewModel<InventoryGridUIViewModel>, IInventoryGridItemPresenter
    {
        [SerializeField] private ItemSlotUIView _itemSlotView;
        [SerializeField] private GameObject _wishListMarkerView;

        /// <summary>
        /// The last stack given to SetItemStack. ClearContent resets it to null, and
        /// OnItemSlotUpdated receives it.
        /// </summary>
        private ItemStack _itemStack;
        private bool _isLocked;
        private bool _isEnabled = true;

        public IInventoryGridItemPresenter.ItemSlotUpdatedCallback OnItemSlotUpdated { get; set; }

        public Sprite Placeholder
        {
            get => _itemSlotView ? _itemSlotView.PlaceholderIcon : null;
            set
            {
                if (_itemSlotView)
                    _itemSlotView.SetPlaceholderSprite(value);
            }
        }

        public CursorState CursorState
        {
            get => _itemSlotView ? _itemSlotView.CursorState : CursorState.Default;
            set
            {
                if (_itemSlotView)
                    _itemSlotView.CursorState = value;
            }
        }

        public bool HasFocus
        {
            get => _itemSlotView && _itemSlotView.HasFocus;
            set
            {
                if (_itemSlotView)
                    _itemSlotView.HasFocus = value;
            }
        }

        /// <summary>
        /// Each of the IsLocked and IsEnabled setters applies the combined state to the view at
        /// once.
        /// </summary>
        public bool IsLocked
        {
            get => _isLocked;
            set
            {
                _isLocked = value;
                ApplyState();
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                ApplyState();
            }
        }

        public bool IsWishListed
        {
            get => _wishListMarkerView && _wishListMarkerView.activeSelf;
            set
            {
                if (_wishListMarkerView)
                    _wishListMarkerView.SetActive(value);
            }
        }

        /// <summary>
        /// Returns the slot to its defaults: unlocked, enabled, not wish-listed, with the cursor
        /// state taken from the parent's FocusedCursorState, or Default when there is no parent.
        /// </summary>
        public override void ClearContent()
        {
            _itemStack = null;
            _isLocked = false;
            _isEnabled = true;
            IsWishListed = false;
            if (_itemSlotView)
            {
                _itemSlotView.ClearContent();
                _itemSlotView.CursorState = ParentPresenter != null ? ParentPresenter.FocusedCursorState : CursorState.Default;
            }
            ApplyState();
        }

        public void SetItemStack(ItemStack itemStack)
        {
            _itemStack = itemStack;
            // A null stack clears _itemStack but leaves the item the view already shows.
            if (_itemSlotView && itemStack != null)
                _itemSlotView.SetItem(new ItemInfo(itemStack));
        }

        public void SetItemAmount(ItemAmount itemAmount)
        {
            if (_itemSlotView)
                _itemSlotView.SetItem(itemAmount);
        }

        public void SetItemDefinition(ItemDefinition itemDefinition)
        {
            if (_itemSlotView)
                _itemSlotView.SetItem(itemDefinition);
        }

        public void SetSlotAmount(int amount)
        {
            if (_itemSlotView)
                _itemSlotView.SetAmountTotal(amount);
        }

        /// <summary>
        /// Fills the slot again from the grid.
        /// </summary>
        public void Refresh() => OnUpdateContent();

        /// <summary>
        /// The order matters: the parent fills the slot first, and only then does the callback see
        /// the resulting _itemStack. ParentPresenter is not null-checked here.
        /// </summary>
        protected override void OnUpdateContent()
        {
            ParentPresenter.OnCellUpdate(this);
            OnItemSlotUpdated?.Invoke(this, _itemStack);
        }

        protected override void OnSelect() => HasFocus = true;

        protected override void OnDeselect() => HasFocus = false;

        private void ApplyState()
        {
            if (_itemSlotView)
                _itemSlotView.SetState(_isLocked ? ItemSlotUIViewState.Locked : _isEnabled ? ItemSlotUIViewState.Normal : ItemSlotUIViewState.Disabled);
        }
    }
}
