/*
 * Builds and drives the inventory slot grid. It creates slot objects under a pivot transform,
 * fills the remaining cells up to the maximum with filler objects, and rebuilds grid navigation
 * after each change. Each slot reports select and submit back here; this class records the last
 * selection, the last focus and a two-entry submit history, scrolls to a newly selected slot and
 * re-raises both events. Initialize must run first, since it stores the UI stack, the maximum slot
 * count and the rule that slots use for names and icons. Index-based setters address pivot
 * children by sibling index, so fillers occupy indexes too.
 */
using System.Collections.Generic;

using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.UI;
using TalviNex.UI.Core.UVMP.Components;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Label = NaughtyAttributes.LabelAttribute;
using Header = UnityEngine.HeaderAttribute;
using Debug = UnityEngine.Debug;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TalviNex.Core.ContentDatabase;
using System.Collections;
using Array = System.Array;

namespace TalviNex
{
    public class InventoryItemSlotMenu : MonoBehaviour, INavigationalUiGroup, IUiIdentifier, IRetractableUI
    {
        /// <summary>
        /// Inventory Manager 및 Currency Container로 각종 로직이 호출되기에
        /// 로직 연결부 작업 편의성을 위해 View가 아닌 Manager처럼 선언합니다.
        /// </summary>
        public string UiIdentifier => "Unique_InventorySlotNavigationGroup";

        [@Header("그리드 설정")]
        [SerializeField]
        private GridLayoutGroup _gridLayoutGroup;

        [SerializeField]
        private GridLayoutNavigationAutoConfigure _layoutNavigationAutoConfigure;

        [@Header("Slot들이 붙어야하는 부모 Transform")]
        [SerializeField]
        private Transform _itemSlotsParentPivot;

        [SerializeField]
        private GameObject _inventoryPanelObject;

        [@Header("ItemSlot Prefab")]
        [SerializeField]
        private InventoryItemSlot _slotPrefab;

        [SerializeField]
        private GameObject _deactivatedSlotPrefab;

        /// <summary>
        /// Total number of cells that SetSlotCount builds, real slots plus fillers. It is set by
        /// Initialize.
        /// </summary>
        private int _maxSlotCount;

        /// <summary>
        /// Number of real slots requested by SetSlotCount or left after Reduce. ItemSlotViewCount
        /// exposes this value.
        /// </summary>
        private int _slotCount;

        [SerializeField]
        private SafeDestroy _safeDestroy;

        [SerializeField]
        private ScrollRect _scrollRect;

        private UnityEngine.UI.Selectable _lastSelection;
        /// <summary>
        /// Sibling index of the slot last scrolled to. It starts at 0, so the first select on slot
        /// 0 does not scroll.
        /// </summary>
        private int _lastSelectedSlotIndex;

        private NavigationalUIStack _uiStack;

        private InventoryPredefinedRule _predefinedRule;

        private bool _isInitialized;

        public UnityEngine.UI.Selectable FirstSelection => _layoutNavigationAutoConfigure.FirstSelection;

        /// <summary>
        /// Falls back to the navigation setup's first selectable until a slot has been selected.
        /// </summary>
        public UnityEngine.UI.Selectable LastSelection => _lastSelection == null ? FirstSelection : _lastSelection;

        public InventoryItemSlot LastFocus { get; private set; }

        /// <summary>
        /// The getter reads offset -1 of the history, the entry that NotifySubmitChanged logs as
        /// previous, while the newest write sits at offset 0. The setter advances the pivot before
        /// writing, just as NotifySubmitChanged does.
        /// </summary>
        public InventoryItemSlot LastSubmit
        {
            get => _submitHistory.Get(-1);
            set
            {
                _submitHistory.MovePivot();
                _submitHistory.Set(value);
            }
        }

        private FixedSizeBuffer<InventoryItemSlot> _submitHistory = new FixedSizeBuffer<InventoryItemSlot>(2);

        public bool IsOpened { get; private set; }

        public int ColumnConstraintCount
        {
            get => _gridLayoutGroup.constraintCount;
            set => _gridLayoutGroup.constraintCount = value;
        }

        public int ItemSlotViewCount => _slotCount;

        internal InventoryPredefinedRule PredefinedRule => _predefinedRule;

        [@Header("어떤 슬롯이 Submit 됐을 때 실행됩니다.")]
        [SerializeField]
        private UnityEvent<InventoryItemSlot> _onSpecificSlotSubmit = new UnityEvent<InventoryItemSlot>();

        [@Header("어떤 슬롯이 Select 됐을 때 실행됩니다.")]
        [SerializeField]
        private UnityEvent<InventoryItemSlot> _onSpecificSlotSelect = new UnityEvent<InventoryItemSlot>();

        public UnityEvent<InventoryItemSlot> OnSpecificSlotSubmit => _onSpecificSlotSubmit;

        public UnityEvent<InventoryItemSlot> OnSpecificSlotSelect => _onSpecificSlotSelect;

        /// <summary>
        /// With overwrite false, a second call is ignored. Clearing the two public events removes
        /// only the listeners added from code. Existing children that carry a slot component are
        /// then rebound, navigation is rebuilt, and LastFocus starts at the slot of the first
        /// selectable. The panel stays hidden until Open.
        /// </summary>
        public void Initialize(InventoryPredefinedRule predefinedRule, NavigationalUIStack uiStack, bool overwrite, int maxSlotCount)
        {
            if (_isInitialized && !overwrite)
            {
                return;
            }

            _uiStack = uiStack;
            _maxSlotCount = maxSlotCount;
            _predefinedRule = predefinedRule;

            OnSpecificSlotSubmit?.RemoveAllListeners();
            OnSpecificSlotSelect.RemoveAllListeners();

            foreach (var itemSlot in GetItemSlotSequentially())
            {
                InitializeItemSlotWithBinding(itemSlot);
            }

            _layoutNavigationAutoConfigure.AutoConfigure();

            LastFocus = LastSelection.GetComponent<InventoryItemSlot>();

            _inventoryPanelObject.SetActive(false);
            _isInitialized = true;
        }

        /// <summary>
        /// IsOpened keeps the panel and the UI stack in step, so repeated Open or Close calls do
        /// nothing.
        /// </summary>
        public void Open()
        {
            if (IsOpened)
            {
                return;
            }
            IsOpened = true;

            _inventoryPanelObject.SetActive(true);

            _uiStack.Open(this);
        }

        public void Close()
        {
            if (!IsOpened)
            {
                return;
            }

            _inventoryPanelObject.SetActive(false);
            IsOpened = false;

            _uiStack.Close(this);
        }

        /// <summary>
        /// Out-of-range indexes are ignored, and a filler child is skipped by the null check.
        /// </summary>
        public void SetVisibility(int slotIndex, bool visibility, bool controlNameAlso, bool controlCursorAlso)
        {
            if (!IsSlotIndexValid(slotIndex))
            {
                return;
            }

            var slot = GetItemSlot(slotIndex);

            if (slot != null)
            {
                slot.SetVisibility(visibility, controlNameAlso, controlCursorAlso);
            }
        }

        public void SetCursorVisibility(int slotIndex, bool visible)
        {
            if (!IsSlotIndexValid(slotIndex))
            {
                return;
            }

            var itemSlot = GetItemSlot(slotIndex);
            if (itemSlot != null)
            {
                itemSlot.SetCursorVisibility(visible);
            }
        }

        /// <summary>
        /// Compares against every child of the pivot, fillers included. An index on a filler
        /// therefore counts as present, and any negative index returns true.
        /// </summary>
        public bool HasItemSlot(int slotIndex)
        {
            return _itemSlotsParentPivot.childCount - 1 >= slotIndex;
        }

        /// <summary>
        /// Returns true for any in-range index, including a filler child without a slot component,
        /// where nothing is set. It returns false only when the index is past the last child.
        /// </summary>
        public bool SetItemSlot(ItemInfo? itemInfo, int slotIndex)
        {
            if (!IsSlotIndexValid(slotIndex))
            {
                return false;
            }

            var itemSlot = GetItemSlot(slotIndex);
            if (itemSlot != null)
            {
                itemSlot.SetItem(itemInfo);
            }

            return true;
        }

        /// <summary>
        /// Unlike SetItemSlot, this setter and the next two call the slot without a null check, so
        /// the index must land on a real slot and not on a filler.
        /// </summary>
        public void SetSlotEnabled(int slotIndex, bool enabled)
        {
            if (!IsSlotIndexValid(slotIndex))
            {
                return;
            }

            var slotItemView = GetItemSlot(slotIndex);
            slotItemView.SetEnabled(enabled);
        }

        public void SetSlotEmpty(int slotIndex)
        {
            if (!IsSlotIndexValid(slotIndex))
            {
                return;
            }

            var slotItemView = GetItemSlot(slotIndex);
            slotItemView.SetEmpty();
        }

        public void SetCursorMode(int slotIndex, InventoryUI.InventoryControlMode controlMode)
        {
            if (!IsSlotIndexValid(slotIndex))
            {
                return;
            }

            var slotItemView = GetItemSlot(slotIndex);
            slotItemView.SetCursorMode(controlMode);
        }

        /// <summary>
        /// Negative indexes are clamped to 0 before the bound check. With 12 children, -3 passes
        /// and GetItemSlot then reads child 0, while 12 fails.
        /// </summary>
        private bool IsSlotIndexValid(int slotIndex)
        {
            slotIndex = Mathf.Max(0, slotIndex);

            if (slotIndex >= _itemSlotsParentPivot.childCount)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initialize runs first because it clears the slot's listeners, so the bindings added
        /// after it survive. Submit updates LastFocus before raising the public event, and select
        /// scrolls only when the sibling index differs from the last one scrolled to.
        /// </summary>
        private void InitializeItemSlotWithBinding(InventoryItemSlot itemSlot)
        {
            itemSlot.Initialize(this);

            itemSlot.BindOnSlotSubmit((slot) =>
            {
                LastFocus = slot;
                OnSpecificSlotSubmit?.Invoke(slot);
            });

            itemSlot.BindOnSlotSelect((slot) =>
            {
                int siblingIndex = slot.transform.GetSiblingIndex();

                if (_lastSelectedSlotIndex != siblingIndex)
                {
                    SetScrollCenterOnItem(slot);
                    _lastSelectedSlotIndex = siblingIndex;
                }

                OnSpecificSlotSelect.Invoke(slot);
            });
        }

        /// <summary>
        /// Centres the slot vertically in the scroll view through the ScrollToCenter extension.
        /// </summary>
        private void SetScrollCenterOnItem(InventoryItemSlot inventoryItemSlot)
        {
            _scrollRect.ScrollToCenter((RectTransform)inventoryItemSlot.transform, RectTransform.Axis.Vertical);
        }

        /// <summary>
        /// Searches the real slots one by one, matching by GameObject instance ID. Fillers never
        /// match.
        /// </summary>
        internal bool TryGetItemSlot(UnityEngine.UI.Selectable selectable, out InventoryItemSlot inventoryItemSlot)
        {
            foreach (var itemSlot in GetItemSlotSequentially())
            {
                if (itemSlot.gameObject.GetInstanceID() == selectable.gameObject.GetInstanceID())
                {
                    inventoryItemSlot = itemSlot;
                    return true;
                }
            }

            inventoryItemSlot = null;
            return false;
        }

        /// <summary>
        /// A negative index reads child 0, and a filler child yields null. An index past the last
        /// child makes GetChild throw, so callers check IsSlotIndexValid first.
        /// </summary>
        private InventoryItemSlot GetItemSlot(int slotIndex)
        {
            return _itemSlotsParentPivot?.GetChild(Mathf.Max(0, slotIndex))?.GetComponent<InventoryItemSlot>();
        }

        /// <summary>
        /// Walks the children in sibling order and skips any child without a slot component, so
        /// fillers are never yielded.
        /// </summary>
        private IEnumerable<InventoryItemSlot> GetItemSlotSequentially()
        {
            for (int i = 0; i < _itemSlotsParentPivot.childCount; i++)
            {
                var itemSlot = _itemSlotsParentPivot.GetChild(i).GetComponent<InventoryItemSlot>();

                if (itemSlot != null)
                {
                    yield return itemSlot;
                }
            }
        }

        /// <summary>
        /// Moves the EventSystem selection to the slot and records it. An index on a filler, or on
        /// a child without a Selectable, is skipped with no effect.
        /// </summary>
        public void ForceSelect(int slotIndex)
        {
            var itemSlot = GetItemSlot(slotIndex);

            if (itemSlot != null && itemSlot.GetComponent<UnityEngine.UI.Selectable>() != null)
            {
                EventSystem.current.SetSelectedGameObject(itemSlot.gameObject);
                NotifySelectionChanged(slotIndex);
            }
        }

        /// <summary>
        /// Records the slot at this sibling index as the last selection. If that slot is a direct
        /// child of the pivot, it also becomes LastFocus.
        /// </summary>
        internal void NotifySelectionChanged(int siblingIndexUnderInventorySlotPivot)
        {
            var selectable = GetItemSlot(siblingIndexUnderInventorySlotPivot).GetComponent<UnityEngine.UI.Selectable>();

            if (selectable != null)
            {
                _lastSelection = selectable;
                ChangeLastFocus(_lastSelection.GetComponent<InventoryItemSlot>());
            }
        }

        /// <summary>
        /// A slot outside the pivot gives index -1 and is ignored.
        /// </summary>
        internal void NotifySelectionChanged(InventoryItemSlot itemSlot)
        {
            var index = GetSlotIndex(itemSlot);

            if (index < 0)
            {
                return;
            }

            var selectable = GetItemSlot(index).GetComponent<UnityEngine.UI.Selectable>();
            if (selectable != null)
            {
                _lastSelection = selectable;
                ChangeLastFocus(itemSlot);
            }
        }

        /// <summary>
        /// Only direct children of the pivot can become LastFocus.
        /// </summary>
        private void ChangeLastFocus(InventoryItemSlot itemSlot)
        {
            if (itemSlot != null && itemSlot.transform.parent == _itemSlotsParentPivot)
            {
                LastFocus = itemSlot;
            }
        }

        /// <summary>
        /// Advances the two-entry history and writes this slot at offset 0, which leaves the prior
        /// submit at offset -1. The loop only logs the two entries.
        /// </summary>
        internal void NotifySubmitChanged(InventoryItemSlot itemSlot)
        {
            // 만약 이중 입력에 문제가 있다면, LastSubmit 핸들링을 제일 먼저 처리하도록.
            _submitHistory.MovePivot();

            _submitHistory.Set(itemSlot);

            Debug.Log($"Last Submit 교체 : {itemSlot.transform.name}");

            for (int i = 0; i < 2; i++)
            {
                InventoryItemSlot previous = _submitHistory.Get(-1);
                InventoryItemSlot present = _submitHistory.Get(0);

                Debug.Log($"Previous: {(previous != null ? previous.name : "EMPTY")}");
                Debug.Log($"Current: {(present != null ? present.name : "EMPTY")}");
            }
        }

        /// <summary>
        /// The column is the index modulo the column count and the row is the quotient, so with 5
        /// columns slot 12 gives column 2, row 2. A slot outside the pivot has index -1 and gives
        /// column -1, row 0, because C# division truncates toward zero.
        /// </summary>
        public MatrixCoordinate GetSlotMatrixIndex(InventoryItemSlot itemSlot)
        {
            var itemSlotNumber = GetSlotIndex(itemSlot);

            return new MatrixCoordinate(
                itemSlotNumber % ColumnConstraintCount,
                itemSlotNumber / ColumnConstraintCount,
                ColumnConstraintCount
                );
        }

        /// <summary>
        /// IsChildOf also accepts deeper descendants, whose sibling index is then counted under
        /// their own parent.
        /// </summary>
        public int GetSlotIndex(InventoryItemSlot itemSlot)
        {
            if (!itemSlot.transform.IsChildOf(_itemSlotsParentPivot))
            {
                return -1;
            }

            return itemSlot.transform.GetSiblingIndex();
        }

        /// <summary>
        /// Rebuilds the grid from scratch. Every child is destroyed, then _maxSlotCount cells are
        /// created: the first count of them as real slots and the rest as fillers. With a maximum
        /// of 30 and a count of 18, that is 18 slots and 12 fillers, and a count above the maximum
        /// still builds only 30 cells. The selected sibling index is captured before the children
        /// are destroyed and reselected afterwards.
        /// </summary>
        public void SetSlotCount(int count)
        {
            int lastSelectionSiblingIndex = -1;

            if (_lastSelection != null)
            {
                lastSelectionSiblingIndex = _lastSelection.transform.GetSiblingIndex();
            }

            _slotCount = count;

            // The loop has no increment, so it ends only if DestroyThrough takes each child off
            // the pivot immediately; otherwise child 0 would stay the same object.
            for (int i = 0; i < _itemSlotsParentPivot.childCount;)
            {
                _safeDestroy.DestroyThrough(_itemSlotsParentPivot.GetChild(i).gameObject);
            }

            for (int i = 0; i < _maxSlotCount; i++)
            {
                if (i < _slotCount)
                {
                    CreateItemSlot();
                }
                else
                {
                    // Fillers take grid positions and sibling indexes but carry no slot component.
                    Instantiate(_deactivatedSlotPrefab, _itemSlotsParentPivot, false);
                }
            }

            _layoutNavigationAutoConfigure.AutoConfigure();

            // The old index may now be a filler slot, which ForceSelect skips.
            if (lastSelectionSiblingIndex >= 0)
            {
                ForceSelect(lastSelectionSiblingIndex);
            }
        }

        /// <summary>
        /// Appends the new slots after every existing child, fillers included. A negative count
        /// adds nothing.
        /// </summary>
        public void Expand(int count)
        {
            count = Mathf.Max(0, count);

            for (int i = 0; i < count; i++)
            {
                CreateItemSlot();
            }

            _layoutNavigationAutoConfigure.AutoConfigure();
        }

        /// <summary>
        /// Marks up to count trailing children and destroys them at the end. Because Destroy is
        /// deferred to the end of the frame, the children still count, so the marked number is
        /// subtracted instead. With 10 children, 8 slots and a count of 3, three children are
        /// marked and the slot count becomes min(8, 10 - 3) = 7.
        /// </summary>
        public void Reduce(int count)
        {
            _removalObjects.Clear();
            count = Mathf.Max(0, count);

            for (int i = count; i > 0; i--)
            {
                if (ItemSlotViewCount <= 0)
                {
                    break;
                }

                RemoveItemSlot();
            }

            _slotCount = Mathf.Min(_slotCount, _itemSlotsParentPivot.childCount - _removalObjects.Count);

            foreach (var removalObject in _removalObjects)
            {
                Destroy(removalObject);
            }

            _layoutNavigationAutoConfigure.AutoConfigure();
        }

        /// <summary>
        /// Holds the children marked by RemoveItemSlot within one Reduce call. It is cleared at the
        /// start of each call.
        /// </summary>
        private List<GameObject> _removalObjects = new List<GameObject>();

        /// <summary>
        /// Returns the new slot's sibling index, or -1 without creating anything when the prefab
        /// lacks a slot component. The scale is reset to one after parenting.
        /// </summary>
        private int CreateItemSlot()
        {
            if (!_slotPrefab.GetComponent<InventoryItemSlot>())
            {
                return -1;
            }

            var itemSlot = Instantiate(_slotPrefab);
            itemSlot.transform.SetParent(_itemSlotsParentPivot, false);
            itemSlot.transform.localScale = Vector3.one;

            InitializeItemSlotWithBinding(itemSlot);

            return itemSlot.transform.GetSiblingIndex();
        }

        /// <summary>
        /// Picks the last child not yet marked, so repeated calls walk backward. It does nothing
        /// once every child is marked.
        /// </summary>
        private void RemoveItemSlot()
        {
            int remainingCount = _itemSlotsParentPivot.childCount - _removalObjects.Count;

            if (remainingCount <= 0)
            {
                return;
            }

            _removalObjects.Add(_itemSlotsParentPivot.GetChild(remainingCount - 1).gameObject);
        }

        /// <summary>
        /// There is no bound check here: a negative index clears child 0, and a filler index is
        /// skipped.
        /// </summary>
        public void ClearSlot(int slotIndex)
        {
            var slotItemView = GetItemSlot(slotIndex);
            if (slotItemView != null)
            {
                slotItemView.SetEmpty();
            }
        }

        /// <summary>
        /// Clears only the first ItemSlotViewCount indexes, and skips any filler in that range.
        /// </summary>
        public void ClearAllSlots()
        {
            for (int i = 0; i < ItemSlotViewCount; i++)
            {
                var slotItemView = GetItemSlot(i);
                if (slotItemView != null)
                {
                    slotItemView.SetEmpty();
                }
            }
        }

        /// <summary>
        /// The navigation group callbacks need no work in this class.
        /// </summary>
        void INavigationalUiGroup.OnAcquireNavigationFocus()
        {
        }

        void INavigationalUiGroup.OnLooseNavigationFocus()
        {
        }

        void INavigationalUiGroup.UpdateNavigationalUiGroup(float deltaTime)
        {
        }

        /// <summary>
        /// A serializable UnityEvent subclass with a slot argument, so it can be used as an
        /// inspector field.
        /// </summary>
        [Serializable]
        public class OnSubmitSlotEvent : UnityEvent<InventoryItemSlot>
        {
        }
    }
}
