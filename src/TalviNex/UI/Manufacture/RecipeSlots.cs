/*
 * Keeps a set of recipe slot objects under one parent, along with the list, count and event wiring
 * that mirror them. AdjustSlot creates hidden slots or removes the last ones. It then rescans the
 * parent's children into the list, rebinds events and recomputes vertical navigation; Initialize
 * runs the same three steps. Each slot's select, submit and deselect events forward to the
 * collection's events with the slot as the argument, and selecting a slot also centres the scroll
 * view on it. Cached delegates let ReBindEvents remove exactly the listener it added earlier
 * before adding a new one.
 */
using System.Collections.Generic;
using Opsive.Shared.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex.UI.Manufacture
{
    internal class RecipeSlots : MonoBehaviour
    {
        [Header("슬롯이 위치할 트랜스폼")] [SerializeField]
        private Transform _slotParentPivot;

        /// <summary>
        /// Removed slots are moved here before Destroy, which Unity defers to the end of the frame.
        /// This keeps the same-frame rescan of the slot parent from finding them.
        /// </summary>
        [SerializeField] private Transform _trashBin;

        [SerializeField] private ScrollRect _scrollRect;

        [Header("수직 네비게이션 자동 설정 모듈")] [SerializeField]
        private VerticalNavigationAutoConfigure _verticalNavigationAutoConfigure;

        [SerializeField] private ScrollRectEnsureVisible _scrollBarController;

        [Header("레시피 슬롯 Prefab을 연결")] [SerializeField]
        private RecipeSlot _recipeSlotPrefab;

        [Header("레시피 슬롯이 표시될 공간")] [SerializeField]
        private ContentSizeFitter _contentSizeFitter;

        public UnityEvent<RecipeSlot> OnSpecificSlotSubmit;
        public UnityEvent<RecipeSlot> OnSpecificSlotSelect;
        public UnityEvent<RecipeSlot> OnSpecificSlotDeSelect;
        /// <summary>
        /// Mirrors the RecipeSlot children of the slot parent in sibling order and is rebuilt by
        /// UpdateData.
        /// </summary>
        private List<RecipeSlot> _slots = new();
        public NavigationAutoConfigure NavigationConfigure => _verticalNavigationAutoConfigure;

        public int Count { get; private set; }

        #region Performance Patches

        /// <summary>
        /// Holds the exact delegate added to each slot, because RemoveListener needs that same
        /// instance.
        /// </summary>
        private readonly Dictionary<RecipeSlot, UnityAction> _cachedSubmitEvents = new();
        private readonly Dictionary<RecipeSlot, UnityAction> _cachedSelectEvents = new();
        private readonly Dictionary<RecipeSlot, UnityAction> _cachedDeselectEvents = new();

        #endregion

        public void Initialize()
        {
            UpdateData();
            ReBindEvents();
            RecomputeNavigation();
        }

        public void ReBindEvents()
        {
            foreach (var recipeSlot in _slots)
            {
                // Removing the previous delegate first keeps one listener per slot, however often
                // this runs.
                if (_cachedSubmitEvents.TryGetValue(recipeSlot, out var submitAction) && submitAction != null)
                {
                    recipeSlot.Selectable.SubmitEvent.RemoveListener(submitAction);
                }

                // Each closure captures its own foreach slot, so the forwarded event reports the
                // right slot.
                _cachedSubmitEvents[recipeSlot] = () => OnSpecificSlotSubmit.Invoke(recipeSlot);
                recipeSlot.Selectable.SubmitEvent.AddListener(_cachedSubmitEvents[recipeSlot]);

                if (_cachedSelectEvents.TryGetValue(recipeSlot, out var selectAction) && selectAction != null)
                {
                    recipeSlot.Selectable.SelectEvent.RemoveListener(selectAction);
                }

                _cachedSelectEvents[recipeSlot] = () =>
                {
                    OnSpecificSlotSelect.Invoke(recipeSlot);
                    // Selecting a slot both notifies listeners and keeps that slot centred.
                    ControlScrollView(recipeSlot);
                };
                recipeSlot.Selectable.SelectEvent.AddListener(_cachedSelectEvents[recipeSlot]);

                if (_cachedDeselectEvents.TryGetValue(recipeSlot, out var deselectAction) && deselectAction != null)
                {
                    recipeSlot.Selectable.DeSelectEvent.RemoveListener(deselectAction);
                }

                _cachedDeselectEvents[recipeSlot] = () => OnSpecificSlotDeSelect.Invoke(recipeSlot);
                recipeSlot.Selectable.DeSelectEvent.AddListener(_cachedDeselectEvents[recipeSlot]);
            }
        }

        public void RecomputeNavigation()
        {
            _verticalNavigationAutoConfigure.AutoConfigure();
        }

        public void SetSlot(int index, ManufactureUICraftRecipeDataModel recipe)
        {
            _slots[index].SetSlotData(recipe);
        }

        public int GetSlotIndex(RecipeSlot slot)
        {
            // Returns -1 for a slot that is not in the list or is no longer under the slot parent.
            if (!_slots.Contains(slot)) return -1;
            if (!slot.transform.IsChildOf(_slotParentPivot)) return -1;

            return _slots.IndexOf(slot);
        }

        public RecipeSlot GetSlotAtIndex(int index)
        {
            // There is no range check here, so callers must pass an index below Count.
            return _slots[index];
        }

        public void UpdateView(ManufactureModel data, int index)
        {
            // Passes true as the withOutNotify flag of the lock check on every refresh.
            _slots[index].UpdateView(data, true);
            _slots[index].SetVisibility(true);

            // The layout is rebuilt right away, once per slot, so the content size is current for
            // scrolling in the same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_contentSizeFitter.transform as RectTransform);
        }

        public void SetHighlight(int index, bool on)
        {
            // Out-of-range indices and missing slots are ignored.
            if (index < 0) return;
            if (index >= Count) return;
            if (_slots[index] == null) return;

            _slots[index].SetHighlightVisibility(on);
        }

        public void SetScrollViewAt(int index)
        {
            ControlScrollView(_slots[index]);
        }

        public void AdjustSlot(int count)
        {
            // With Count 5 and count 3, difference is -2 and the last two slots are removed. With
            // count 8, three new slots are created.
            var difference = count - Count;
            if (difference == 0)
            {
                // An unchanged size also skips the rescan, rebind and navigation steps.
                return;
            }

            if (difference > 0)
            {
                Expand(difference);
            }
            else
            {
                difference = Mathf.Abs(difference);
                Reduce(difference);
            }

            UpdateData();
            ReBindEvents();
            RecomputeNavigation();
        }

        private void Expand(int count)
        {
            for (int i = 0; i < count; i++)
            {
                CreateRecipeSlot();
            }
        }

        private void Reduce(int count)
        {
            // Borrows a pooled list, which is cleared and returned at the end.
            var tempList = GenericObjectPool.Get<List<Transform>>();

            var childCount = _slotParentPivot.childCount;
            // Examines only the last count children, starting from the end, and passes over any
            // without a RecipeSlot.
            for (int i = childCount - 1; i >= childCount - count; i--)
            {
                var child = _slotParentPivot.GetChild(i);
                if (child.GetComponent<RecipeSlot>())
                {
                    tempList.Add(child);
                }
            }

            // Children are collected first and moved afterwards, so reparenting does not shift the
            // child indices during the walk above.
            for (int i = tempList.Count - 1; i >= 0; --i)
            {
                var child = tempList[i];
                MoveToTrashBinAndCallDestory(child.gameObject);
            }

            tempList.Clear();
            GenericObjectPool.Return(tempList);
        }

        private RecipeSlot CreateRecipeSlot()
        {
            var recipeSlot = Instantiate(_recipeSlotPrefab, _slotParentPivot);
            recipeSlot.Initialize();
            // New slots start hidden, and UpdateView shows them once they hold data.
            recipeSlot.SetVisibility(false);

            return recipeSlot;
        }

        private void UpdateData()
        {
            // Rebuilds from the hierarchy instead of tracking additions and removals, so after
            // this runs Count equals the number of RecipeSlot children found.
            Count = 0;
            _slots.Clear();
            foreach (Transform child in _slotParentPivot.transform)
            {
                var slot = child.GetComponent<RecipeSlot>();
                if (slot != null)
                {
                    _slots.Add(slot);
                    Count++;
                }
            }
        }

        private void MoveToTrashBinAndCallDestory(GameObject go)
        {
            // Passing true keeps the object's world position while it waits for the deferred
            // Destroy.
            go.transform.SetParent(_trashBin, true);

            Destroy(go);
        }

        private void ControlScrollView(RecipeSlot slot)
        {
            var t = slot.transform;
            // A slot with no parent is skipped instead of being centred.
            if (t.parent == null)
            {
                return;
            }

            _scrollBarController.CenterOnItem(slot.GetComponent<RectTransform>());
        }
    }
}
