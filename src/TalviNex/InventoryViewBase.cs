/*
 * Builds and refreshes a grid of inventory slot views for one fixed-size item collection and turns
 * slot selection events into its own submit, cancel, select and deselect events. Initialize must
 * run first to set the navigation stack and rule, and SetUp must run before Open to supply the
 * inventory. Open rebuilds the slots at once and then subscribes to inventory updates; later
 * updates only set a dirty flag, and LateUpdate rebuilds once per frame. Swapping is a two-step
 * mode: EnterSwapMode records the source slot, SetLastSelection tracks the destination, and Swap
 * moves the item and returns to Select mode.
 */
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.UI.Panels;
using System;
using System.Collections.Generic;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex
{
    [Obsolete("이 컴포넌트 대신 InventoryUIViewModel을 대신 사용하세요.")]
    public abstract class InventoryViewBase : MonoBehaviour, INavigationalUiGroup, IUiIdentifier, IRetractableUI
    {
        /// <summary>
        /// Event data that carries the index of the slot being held.
        /// </summary>
        public class SlotHoldEventData : BaseEventData
        {
            public SlotHoldEventData(EventSystem eventSystem, int slotIndex) : base(eventSystem)
            {
                SlotIndex = slotIndex;
            }
            public int SlotIndex;
        }
        public enum ControlMode
        {
            Select,
            Swap
        }

        [SerializeField]
        [LabelAttribute("[Option] Currency Menu")]
        private InventoryCurrencyMenu _currencyMenu;

        [Space]
        [SerializeField] private Transform _slotParent;
        [SerializeField] private GameObject _slotPrefab;
        [SerializeField, ShowIf("_useRestrictedSlotCount")] private GameObject _lockSlotPrefab;
        [SerializeField] private SafeDestroy _safeDestroy;
        [SerializeField] private NavigationAutoConfigure _navigationConfigure;
        [SerializeField] private InventorySlotEventHandlerBase _slotEventHandler;
        [SerializeField] private bool _useRestrictedSlotCount = true;

        /// <summary>
        /// Supplies the name and icon lookups passed to every new slot view.
        /// </summary>
        private InventoryPredefinedRule _rule;

        /// <summary>
        /// Holds only real item slots, in the same order they were created under _slotParent; lock
        /// slots are never added, so HasSlot and GetSlot stop before them.
        /// </summary>
        private List<(IInventorySlotView, GameObject)> _slots = new();
        protected Dictionary<IInventorySlotView, SelectableUiElement> _slotSelectables = new();

        public abstract FixedSizeItemCollection SelectedItemCollection { get; }
        protected Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory _inventory;
        /// <summary>
        /// Sibling index of the last selected slot. It is used as the destination index in Swap and
        /// picks the slot that ChangeControlMode recolors.
        /// </summary>
        protected int _lastSelectionIndex;

        /// <summary>
        /// Number of item stacks the slots were last built for; UpdateSlotCount compares against it
        /// to skip rebuilding.
        /// </summary>
        private int _inventorySlotCount;

        private static readonly Color _SelectModeCursorColor = Color.white;
        private static readonly Color _SwapModeCursorColor = new Color32(120, 68, 139, 255);
        private Color _currentCursorColor = _SelectModeCursorColor;

        public string UiIdentifier => gameObject.name + "_UI";
        private NavigationalUIStack _uiStack;

        public Selectable FirstSelection => _navigationConfigure.FirstSelection;
        /// <summary>
        /// Returns the Selectable at _lastSelectionIndex. If that index is at or beyond the slot
        /// count, it resets the index to 0 and falls back to FirstSelection.
        /// </summary>
        public Selectable LastSelection
        {
            get
            {
                if (_lastSelectionIndex >= _inventorySlotCount)
                {
                    _lastSelectionIndex = 0;
                    return FirstSelection;
                }

                return _slotParent.GetChild(_lastSelectionIndex).GetComponent<Selectable>();
            }
        }
        public bool IsOpened { get; private set; }

        private int _maxInventorySlotCount => _inventory.MaxItemAmount;

        private Func<Opsive.UltimateInventorySystem.Core.Item, bool> _disableFilter;

        public event Action<BaseEventData, ItemInfo?, IInventorySlotView, bool> OnInventorySlotSubmit;
        public event Action<ItemInfo?, IInventorySlotView, bool> OnInventorySlotCancel;
        public event Action<ItemInfo?, IInventorySlotView, bool> OnInventorySlotSelect;
        public event Action<ItemInfo?, IInventorySlotView, bool> OnInventorySlotDeselect;

        /// <summary>
        /// When no stack is passed in, creates a private stack and marks this view as its root, so
        /// the view can also work standalone.
        /// </summary>
        public void Initialize(NavigationalUIStack uiStack, InventoryPredefinedRule rule)
        {
            _rule = rule;
            _uiStack = uiStack ?? new NavigationalUIStack();
            _uiStack.Register(this);
            if (uiStack == null) _uiStack.DenoteRoot(this);

            if (_slotEventHandler != null) _slotEventHandler.Initialize(this, _uiStack, rule);
        }

        public virtual void SetUp(Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory inventory, Func<Opsive.UltimateInventorySystem.Core.Item, bool> disableFilter)
        {
            _inventory = inventory;
            _disableFilter = disableFilter;
        }

        public void Open()
        {
            // Repeated calls are ignored, so the inventory handler is subscribed only once.
            if (IsOpened) return;
            IsOpened = true;
            gameObject.SetActive(true);

            // Builds the slots synchronously before the view joins the stack, so a selection
            // exists for the first focus.
            ImmediateUpdateUI();

            _uiStack.Open(this);
            _inventory.OnInventoryUpdated += UpdateUI;
        }

        public void Close()
        {
            if (!IsOpened) return;
            IsOpened = false;

            _uiStack.Close(this);
            // Switches back to Select mode so that a pending swap does not carry over to the next
            // Open.
            ChangeControlMode(ControlMode.Select);

            gameObject.SetActive(false);

            _inventory.OnInventoryUpdated -= UpdateUI;
        }

        private bool _updateDirty;
        /// <summary>
        /// Applies the deferred refresh before the deferred focus, so focus lands on slots that
        /// have already been rebuilt.
        /// </summary>
        private void LateUpdate()
        {
            if (_updateDirty)
            {
                _updateDirty = false;
                UpdateUIInternal();
            }

            if (_focusDirty)
            {
                _focusDirty = false;
                FocusInternal();
            }
        }

        /// <summary>
        /// Only marks the view dirty. Several inventory updates in one frame lead to a single
        /// UpdateUIInternal in LateUpdate.
        /// </summary>
        public void UpdateUI() => _updateDirty = true;

        public void ImmediateUpdateUI() => UpdateUIInternal();

        private void UpdateUIInternal()
        {
            // The slots are rebuilt only when the stack count changes, so in the common case
            // existing slot objects are reused.
            UpdateSlotCount(SelectedItemCollection.NumberOfStacks);

            var stacks = SelectedItemCollection.GetAllItemStacks();
            int idx = 0;
            foreach (var stack in stacks)
            {
                if (!HasSlot(idx)) break;

                IInventorySlotView slotView = GetSlot(idx);
                SelectableUiElement selectable = _slotSelectables[slotView];
                // An empty stack gives a null ItemInfo, and slot views and event listeners receive
                // that null.
                ItemInfo? itemInfo = (stack.Item == null) ? null : new ItemInfo(stack);
                // Without a filter, no slot is disabled.
                bool isDisabledSlot = _disableFilter?.Invoke(stack.Item) ?? false;

                // Each listener captures this refresh's itemInfo and disabled flag. Clearing first
                // keeps stale captures from firing and stops handlers from piling up across
                // refreshes.
                selectable.SubmitWithEventDataEvent.RemoveAllListeners();
                selectable.SubmitWithEventDataEvent.AddListener(eventData =>
                {
                    OnInventorySlotSubmit?.Invoke(eventData, itemInfo, slotView, isDisabledSlot);
                });

                selectable.CancelEvent.RemoveAllListeners();
                selectable.CancelEvent.AddListener(() =>
                    OnInventorySlotCancel?.Invoke(itemInfo, slotView, isDisabledSlot)
                );

                selectable.SelectEvent.RemoveAllListeners();
                selectable.SelectEvent.AddListener(() =>
                    OnInventorySlotSelect?.Invoke(itemInfo, slotView, isDisabledSlot)
                );

                selectable.DeSelectEvent.RemoveAllListeners();
                selectable.DeSelectEvent.AddListener(() =>
                    OnInventorySlotDeselect?.Invoke(itemInfo, slotView, isDisabledSlot)
                );

                slotView.UpdateView(itemInfo);
                slotView.SetEnable(!isDisabledSlot);

                idx++;
            }

            if (_currencyMenu != null)
                _currencyMenu.UpdateView(_inventory.GetCurrencyOwner());
        }

        public void SlotFrameClear()
        {
            foreach ((IInventorySlotView, GameObject) slot in _slots)
            {
                slot.Item1.SetCursorVisible(false);
            }
        }

        public void SlotAppearanceClear()
        {
            foreach ((IInventorySlotView, GameObject) slot in _slots)
            {
                slot.Item1.SetSelectionVisible(false);
            }
        }

        private bool _focusDirty;
        public void Focus() => _focusDirty = true;

        private void FocusInternal()
        {
            EventSystem.current.SetSelectedGameObject(LastSelection.gameObject);
        }

        public void ResetLastSelection()
        {
            _lastSelectionIndex = 0;
        }

        public void SetLastSelection(IInventorySlotView slot)
        {
            // A sibling index equals the slot index because all children of _slotParent are
            // destroyed before the slots are created in order. A null slot resets the index to 0.
            _lastSelectionIndex = slot != null ? _slotSelectables[slot].transform.GetSiblingIndex() : 0;

            // Gives the newly selected slot the cursor color of the current mode, such as the swap
            // color while a swap is pending.
            if (slot != null)
                slot.SetCursorColor(_currentCursorColor);
        }
        private void UpdateSlotCount(int count)
        {
            if (_inventorySlotCount == count) return;

            _inventorySlotCount = count;

            _slots.Clear();
            _slotSelectables.Clear();

            // i is never incremented. The loop keeps destroying child 0 and ends only once
            // DestroyThrough has detached it from _slotParent.
            for (int i = 0; i < _slotParent.childCount;)
            {
                _safeDestroy.DestroyThrough(_slotParent.GetChild(i).gameObject);
            }

            // With restricted counts, it creates MaxItemAmount slots and fills the tail with lock
            // slots: 5 stacks and a maximum of 8 give 5 item slots and 3 lock slots. Without the
            // restriction, it creates only the item slots.
            for (int i = 0; i < (_useRestrictedSlotCount ? _maxInventorySlotCount : count); i++)
            {
                if (i < count)
                    CreateSlot();
                else
                    CreateLockSlot();
            }

            // Navigation is rebuilt after every slot exists, because it depends on the new
            // children.
            _navigationConfigure.AutoConfigure();

            void CreateSlot()
            {
                var go = Instantiate(_slotPrefab, _slotParent, false);
                var slot = go.GetComponent<IInventorySlotView>();
                slot.Initialize(_rule.GetItemName, _rule.GetItemIcon);

                _slots.Add((slot, go));
                _slotSelectables.Add(slot, go.GetComponent<SelectableUiElement>());
            }

            void CreateLockSlot()
            {
                Instantiate(_lockSlotPrefab, _slotParent, false);
            }
        }

        /// <summary>
        /// Records the source collection and index. The destination comes later from
        /// _lastSelectionIndex, so SetLastSelection must run for the target slot before Swap.
        /// </summary>
        public void EnterSwapMode(ItemInfo itemInfo, int slotIndex)
        {
            ChangeControlMode(ControlMode.Swap);
            _swapItemInfo = itemInfo;
            _swapIndex = slotIndex;
        }
        public void Swap(ItemInfo? itemInfo)
        {
            var fromItemCollection = (FixedSizeItemCollection)_swapItemInfo.ItemCollection;
            // A null target means an empty slot, so the move targets the collection currently
            // shown.
            var toItemCollection = itemInfo.HasValue ? ((FixedSizeItemCollection)itemInfo.Value.ItemCollection) : SelectedItemCollection;

            ChangeControlMode(ControlMode.Select);

            // Shows the name on the destination slot only when an item was there.
            _slots[_lastSelectionIndex].Item1.SetNameVisible(itemInfo.HasValue);

            // Dropping an item onto its own slot only leaves swap mode.
            if (fromItemCollection == toItemCollection && _lastSelectionIndex == _swapIndex)
            {
                return;
            }

            // 오리지널 스왑
            FixedSizeItemCollection.Move(fromItemCollection, _swapIndex, toItemCollection, _lastSelectionIndex);
        }

        public ControlMode GetControlMode() => _controlMode;

        /// <summary>
        /// Only the slot at _lastSelectionIndex is recolored here; other slots get the current
        /// color as they are selected through SetLastSelection.
        /// </summary>
        public void ChangeControlMode(ControlMode controlMode)
        {
            if (_controlMode == controlMode) return;

            _controlMode = controlMode;

            _currentCursorColor = controlMode == ControlMode.Swap ? _SwapModeCursorColor : _SelectModeCursorColor;
            _slots[_lastSelectionIndex].Item1.SetCursorColor(_currentCursorColor);
        }
        protected bool HasSlot(int index) => index >= 0 && index < _slots.Count;
        protected IInventorySlotView GetSlot(int index) => _slots[index].Item1;
        private ControlMode _controlMode;
        private ItemInfo _swapItemInfo;
        private int _swapIndex;

        public void UpdateNavigationalUiGroup(float deltaTime) { }

        public void OnAcquireNavigationFocus() { }

        public void OnLooseNavigationFocus() { }
    }
}
