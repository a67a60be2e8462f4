/*
 * Turns a FancyScrollRect into a focusable list that is driven by EventSystem keyboard or gamepad
 * navigation rather than only by scrolling. Data arrives as a DummyList through RefreshData, which
 * records total and actual counts, updates the cells and places the selection. Move events then
 * pass through HandleNavigation and EvaluateIndexByMoveDirection, which either hand focus to a
 * neighbouring Selectable or change SelectedIndex and scroll so that index stays aligned.
 * SelectedIndex, IsSelected and the counts reach item cells through FancyScrollUIViewContext. A
 * cursor RectTransform is shown or hidden every frame, and it is fitted around any RectTransform
 * passed to OnUpdateSelectionCursorPosition. A static extension class attaches and detaches
 * listeners in one call.
 */
using FancyScrollView;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP.Helpers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components.FancyScrollView
{
    /// <summary>
    /// The Selectable supplies EventSystem focus and the neighbour lookup, and the Scroller drives
    /// the position. Unity adds both required components along with this one.
    /// </summary>
    [RequireComponent(typeof(Scroller))]
    [RequireComponent(typeof(Selectable))]
    public class FancyScrollUIView : FancyScrollRect<int, FancyScrollUIViewContext>,
        IView,
        ISelectHandler,
        IDeselectHandler,
        IMoveHandler,
        ISubmitHandler
    {
        #region Backing Fields
        /// <summary>
        /// This is a data index, not a cell index. It can sit outside the current range after the
        /// data shrinks, because out-of-range scroll targets leave it untouched.
        /// </summary>
        private int _selectedIndex = 0;
        private bool _disableIndexNavigation = false;
        #endregion Backing Fields

        [SerializeField, Label("커서 트랜스폼")]
        private RectTransform _selectionCursorTransform;
        [SerializeField, Label("커서 내부 여백")]
        private RectOffset _selectionCursorPadding;
        [SerializeField, FormerlySerializedAs("itemPrefab"), Label("항목 프리펩")]
        private FancyScrollItemUIView _itemPrefab;
        /// <summary>
        /// Holds the prefab's size along the scroll axis. Null means it has not been read yet or
        /// there is no prefab; EnsureCellSizeCached fills it.
        /// </summary>
        protected float? _cachedCellSize = null;

        #region UnityEvents
        [SerializeField, FormerlySerializedAs("UnityEvent_OnMove")]
        private UnityEvent<FancyScrollUIView, AxisEventData> _onMove;
        [SerializeField]
        private UnityEvent<FancyScrollUIView, AxisEventData> _onCursorMove;
        [SerializeField, FormerlySerializedAs("UnityEvent_OnSelect")]
        private UnityEvent<FancyScrollUIView, BaseEventData> _onSelect;
        [SerializeField, FormerlySerializedAs("UnityEvent_OnDeselect")]
        private UnityEvent<FancyScrollUIView, BaseEventData> _onDeselect;
        [SerializeField, FormerlySerializedAs("UnityEvent_OnSubmit")]
        private UnityEvent<FancyScrollUIView, BaseEventData> _onSubmit;

        /// <summary>
        /// Raised by the SelectedIndex setter and raised again by both RefreshData overloads.
        /// </summary>
        [SerializeField]
        private UnityEvent<FancyScrollUIView, int> _onSelectionChanged = null;
        #endregion UnityEvents

        #region Properties
        /// <summary>
        /// 스크롤 가능한지 판단합니다.
        /// </summary>
        protected override bool Scrollable
        {
            get
            {
                // With the overflow option off, the view always scrolls. With it on, scrolling is
                // enabled only when there are more items than visible slots, for example 6 items
                // with 5 visible.
                if (ShowScrollbarIfOverflow == false)
                {
                    return true;
                }
                return this.ItemCount > MaxVisibleItemCount;
            }
        }

        public Scroller Scroller => base.Scroller;
        /// <summary>
        /// 항목 배치 방향을 반환합니다.
        /// <br/>
        /// <see cref="Direction.Horizontal"/>이면 행 당 1개씩만 표시할 수 있습니다. 즉, <br/>
        /// 열 수는 <see cref="MaxVisibleItemCount"/>로 조절합니다. 나머지는 여백 설정으로 조절합니다.
        /// </summary>
        public ScrollDirection ScrollDirection => (Scroller) ? base.Scroller.ScrollDirection : ScrollDirection.Vertical;
        public Selectable Selectable { get; private set; }
        private bool _isSelectableNavigationEnabled
        {
            get => Selectable.navigation.mode != Navigation.Mode.None;
            set
            {
                // Assigning a new Navigation struct resets every other navigation field to its
                // default, so this only ever produces Automatic or None with default settings.
                Navigation navigation = new Navigation() { mode = (value) ? Navigation.Mode.Automatic : Navigation.Mode.None };
                Selectable.navigation = navigation;
            }
        }
        /// <summary>
        /// 항목에 넘길 컨텍스트를 반환합니다.
        /// </summary>
        /// <returns></returns>
        public FancyScrollUIViewContext GetContext()
        {
            return this.Context;
        }
        /// <summary>
        /// 첫 번째 줄 앞쪽 여백
        /// </summary>
        public float ItemStartSpacing
        {
            get => paddingHead;
            set => paddingHead = value;
        }
        /// <summary>
        /// 마지막 줄 끝 쪽 여백
        /// </summary>
        public float ItemEndSpacing
        {
            // Any value set here in the editor is replaced by half of ItemSpacing the next time
            // OnValidate runs.
            get => paddingTail;
            set => paddingTail = value;
        }
        /// <summary>
        /// 행 사이 간격
        /// </summary>
        public float ItemSpacing
        {
            get => spacing;
            set => spacing = value;
        }
        /// <summary>
        /// 스크롤 정렬(alignment)을 계산하기 위한 중간값입니다.
        /// <br/>
        /// 짝수 표시 개수일 경우, 내림 정렬 10개 (홀수 행)에 맞춰 끝 슬롯을 기준으로 계산하고 있으므로,<br/>
        /// 최대 표시 개수에서 1을 뺀 것을 2로 나눠 추가로 정렬을 이 프로퍼티로 밀어줍니다.
        /// <br/>
        /// 예를 들어 5, 7개 표시일 경우, 0.5/3 = 0.PPPPP 만큼 조절합니다.
        /// </summary>
        public float ScrollAlignmentHalfOffset => 0.5f - (1.0f / ((MaxVisibleItemCount - 1) * 2.0f));
        /// <summary>
        /// 항목에 대한 선택된 데이터 인덱스입니다.
        /// </summary>
        /// <remarks>
        /// 반환하고자 한다면, 유효성 검증 <see cref="IsIndexOutOfRange"/>을 하시길 바랍니다.
        /// </remarks>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // Listeners run before the field is stored, so reading SelectedIndex inside a
                // callback still gives the previous index; the new one arrives as the argument.
                // Assigning the same value raises nothing.
                if (_selectedIndex != value)
                {
                    _onSelectionChanged?.Invoke(this, value);
                }
                _selectedIndex = value;
            }
        }
        /// <summary>
        /// 항목 인덱스 내비게이션 비활성화 여부입니다.
        /// </summary>
        public bool DisableIndexNavigation
        {
            get => _disableIndexNavigation;
            set => _disableIndexNavigation = value;
        }
        /// <summary>
        /// 포커스되었는지 판단합니다.
        /// </summary>
        public bool IsSelected { get; private set; } = false;
        /// <summary>
        /// FancyScrollView 패키지에서 보여지는 행의 프리펩입니다.
        /// </summary>
        protected override GameObject CellPrefab => (_itemPrefab) ? _itemPrefab.gameObject : null;
        /// <summary>
        /// Parity matters. Even counts align with ScrollAlignmentHalfOffset instead of 0.5, for
        /// example 4 visible gives 0.5 - 1/((4-1)*2) = 0.333 and 6 gives 0.4.
        /// </summary>
        [field: SerializeField, Label("항목 최대 표시 개수")]
        [field: FormerlySerializedAs("<_maxVisibleItemCount>k__BackingField")]
        public int MaxVisibleItemCount { get; protected set; } = 5;
        [field: SerializeField, Label("빈 항목 표시하기")]
        public bool ShowEmptySlot { get; private set; } = true;
        [field: SerializeField, Label("표시 개수 초과 시 스크롤바 표시")]
        public bool ShowScrollbarIfOverflow { get; private set; } = true;
        [field: SerializeField, Label("네비게이션 탈출 가능")]
        public bool IsNavigationEscapable { get; private set; } = true;
        [field: SerializeField, Label("행 이동 래핑")]
        public bool WrapRowSelection { get; private set; } = false;
        [field: SerializeField, Label("표시 항목 기준으로 래핑")]
        public bool WrapByDisplayingItemCount { get; private set; } = false;
        protected override float CellSize
        {
            get
            {
                // While no prefab is assigned, the cache stays null and is re-read on every
                // access. Each access then logs a warning and CellSize reads as 0.
                EnsureCellSizeCached();
                return _cachedCellSize.GetValueOrDefault();
            }
        }
        /// <summary>
        /// 슬롯 또는 없음 데이터 포함 총 개수입니다.
        /// </summary>
        public int DataCount { get; private set; } = 0;
        /// <summary>
        /// 순수 데이터 개수인 액츄얼 데이터 카운트입니다.
        /// </summary>
        public int ActualDataCount { get; private set; } = 0;
        /// <summary>
        /// 현재 항목의 개수를 반환합니다. 빈 항목을 보여주지 않는다면, 순수 행 데이터 개수를 반환합니다.
        /// </summary>
        public int ItemCount => (ShowEmptySlot) ? DataCount : ActualDataCount;
        /// <summary>
        /// This is the range used for validity, clamping and wrapping: displayed slots when
        /// WrapByDisplayingItemCount is on, otherwise only real data. For example, 3 real items
        /// shown in 5 slots give 5 or 3.
        /// </summary>
        public int WrappingItemCount => (WrapByDisplayingItemCount) ? ItemCount : ActualDataCount;

        /// <summary>
        /// 인덱스가 데이터 셋 길이를 벗어나는 경우를 점검합니다.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool IsIndexOutOfRange(int index)
        {
            // The valid range is 0 to WrappingItemCount - 1. With a count of 0, every index is out
            // of range.
            return index < 0 || !(index < Mathf.Max(0, WrappingItemCount));
        }
        public int ClampIndex(int index)
        {
            // With a count of 0 this returns 0, which IsIndexOutOfRange still rejects.
            return Mathf.Clamp(index, 0, Mathf.Max(0, this.WrappingItemCount - 1));
        }
        public int RepeatIndex(int index)
        {
            // Wraps at both ends: with 5 items, -1 becomes 4 and 5 becomes 0. A count of 0 is
            // treated as 1, so the result is then always 0.
            return (int)Mathf.Repeat(index, Mathf.Max(1, WrappingItemCount));
        }

        #region Events
        /// <summary>
        /// Internal, so it is raised only through RequestRefresh and attached through BindEvents.
        /// The refresh itself is carried out by whoever listens.
        /// </summary>
        internal event Action<bool> _onRequestRefresh = null;
        public event UnityAction<FancyScrollUIView, AxisEventData> OnMove
        {
            add => _onMove.AddListener(value);
            remove => _onMove.RemoveListener(value);
        }
        public event UnityAction<FancyScrollUIView, AxisEventData> OnCursorMove
        {
            add => _onCursorMove.AddListener(value);
            remove => _onCursorMove.RemoveListener(value);
        }
        public event UnityAction<FancyScrollUIView, BaseEventData> OnSelect
        {
            add => _onSelect.AddListener(value);
            remove => _onSelect.RemoveListener(value);
        }
        public event UnityAction<FancyScrollUIView, BaseEventData> OnDeselect
        {
            add => _onDeselect.AddListener(value);
            remove => _onDeselect.RemoveListener(value);
        }
        public event UnityAction<FancyScrollUIView, BaseEventData> OnSubmit
        {
            add => _onSubmit.AddListener(value);
            remove => _onSubmit.RemoveListener(value);
        }

        public event UnityAction<FancyScrollUIView, int> OnSelectionChanged
        {
            add => _onSelectionChanged.AddListener(value);
            remove => _onSelectionChanged.RemoveListener(value);
        }
        #endregion Events
        #endregion Properties

        protected override void OnValidate()
        {
            base.OnValidate();
            // Recaching picks up prefab or direction changes made in the inspector. paddingTail is
            // then forced to half the spacing.
            EnsureCellSizeCached(true);
            paddingTail = spacing / 2f;
        }

        protected virtual void Awake()
        {
            if (!Selectable)
            {
                // Cached once here; every navigation toggle below goes through this reference.
                Selectable = GetComponent<Selectable>();
            }
        }
        private void OnEnable()
        {
            var current = EventSystem.current;
            // If the EventSystem already points at this object when it is enabled, no select event
            // arrives. The handler is therefore called directly to set IsSelected and switch off
            // Selectable navigation.
            if (current?.currentSelectedGameObject == gameObject)
            {
                ((ISelectHandler)this).OnSelect(null);
            }
        }
        private void OnDisable()
        {
            var current = EventSystem.current;
            // Deselects and clears the EventSystem so focus does not stay on an inactive object.
            // Listeners receive a null event.
            if (current?.currentSelectedGameObject == gameObject)
            {
                ((IDeselectHandler)this).OnDeselect(null);
                current.SetSelectedGameObject(null);
            }
        }

        /// <summary>
        /// 항목 간 크기가 동적으로 변하지 않는 경우에만 사용해주세요.
        /// <br/>
        /// 사용자 정의 크기 설정을 사용할 수 있습니다. (고정 값)
        /// <br/>
        /// 사용자 정의 크기를 정의하지 않았다면, 기본 셀 크기를 사용합니다.
        /// </summary>
        private void EnsureCellSizeCached(bool forceReload = false)
        {
            if (forceReload == false && _cachedCellSize.HasValue) return;

            if (_itemPrefab == false)
            {
                Debug.LogWarning($"[{nameof(FancyScrollUIView)}] _itemPrefab 프리펩이 없습니다.", gameObject);
                _cachedCellSize = null;
                return;
            }

            // sizeDelta matches the rendered size only when the prefab's anchors are not stretched
            // along the scroll axis.
            var itemRT = _itemPrefab.GetComponent<RectTransform>();
            Vector2 cellSize = itemRT.sizeDelta;

            if (this.ScrollDirection == ScrollDirection.Horizontal)
            {
                _cachedCellSize = cellSize.x;
            }
            else
            {
                _cachedCellSize = cellSize.y;
            }
        }

        private void Start()
        {
            // When the source is not a DummyList yet, the view is filled with a DummyList whose
            // two delegates both return MaxVisibleItemCount.
            if (base.ItemsSource is not DummyList)
            {
                this.RefreshData(new DummyList(() => { return MaxVisibleItemCount; }, () => { return MaxVisibleItemCount; }));
            }
        }

        protected override void Initialize()
        {
            // The cell size is recached before base setup so that any CellSize read there matches
            // the current prefab and direction. The context is bound only afterwards.
            this.EnsureCellSizeCached(true);
            base.Initialize();
            
            // 컨텍스트 초기화 다시 함
            Context.Initialize(this);
        }
        public void RequestRefresh(bool keepCurrentIndex = false)
        {
            _onRequestRefresh?.Invoke(keepCurrentIndex);
        }
        internal void RefreshDummyData(DummyList items)
        {
            // A null list counts as empty. DataCount includes empty slots, ActualDataCount counts
            // only real data, and ItemCount picks between them.
            DataCount = items?.Count ?? 0;
            ActualDataCount = items?.DataCount ?? 0;
            base.UpdateContents(items);
        }
        internal void RefreshData(DummyList items, int preSelectedIndex = 0)
        {
            RefreshDummyData(items);
            // JumpTo sets SelectedIndex unless the index is out of range, in which case the old
            // index stays. The change event is then raised unconditionally with whatever index
            // remains.
            JumpTo(preSelectedIndex);
            _onSelectionChanged?.Invoke(this, SelectedIndex);
        }
        internal void RefreshData(DummyList items, bool keepCurrentIndex, bool jump = true)
        {
            RefreshDummyData(items);

            // Keeping the index clamps it into the new range, so selection 7 over 4 items becomes
            // 3. Without jump, an animated scroll starts only when the index actually changes.
            int newIndex = (keepCurrentIndex) ? ClampIndex(SelectedIndex) : 0;
            if (jump)
            {
                JumpTo(newIndex);
            }
            else if (this.SelectedIndex != newIndex)
            {
                if (MaxVisibleItemCount % 2 == 0)
                {
                    ScrollTo(newIndex, ScrollAlignmentHalfOffset);
                }
                else
                {
                    ScrollTo(newIndex, 0.5f);
                }
            }
            // Raised with newIndex even if the setter has already raised it, so listeners can be
            // called twice for one refresh.
            _onSelectionChanged?.Invoke(this, newIndex);
        }

        private void LateUpdate()
        {
            // Polled every frame, so the cursor's visibility follows focus and data changes
            // without needing extra events.
            this.UpdateCursorVisibility();
        }
        private void UpdateCursorVisibility()
        {
            if (!_selectionCursorTransform) return;

            if (!IsSelected)
            {
                _selectionCursorTransform.gameObject.SetActive(false);
                return;
            }
            
            // Hidden when empty slots are not drawn and there is no real data, because no visible
            // cell lies under it.
            if (!ShowEmptySlot && ActualDataCount == 0)
            {
                _selectionCursorTransform.gameObject.SetActive(false);
                return;
            }

            _selectionCursorTransform.gameObject.SetActive(true);
        }
        public void OnUpdateSelectionCursorPosition(RectTransform sender)
        {
            if (!_selectionCursorTransform) return;

            var selectionCursorLocal = _selectionCursorTransform;
            var selectionCursorParentLocal = selectionCursorLocal.parent;

            // A zero pivot makes anchoredPosition the lower-left corner, which minWorld supplies.
            // This equals the parent-local position only if the cursor's anchors sit at the
            // parent's pivot.
            _selectionCursorTransform.pivot = Vector2.zero;

            var (minWorld, maxWorld) = sender.GetWorldDimension();

            // Both corners are brought into the cursor parent's space, so the padding is applied
            // in that space's units.
            minWorld = selectionCursorParentLocal.InverseTransformPoint(minWorld);
            maxWorld = selectionCursorParentLocal.InverseTransformPoint(maxWorld);

            // For example, corners (10,20) and (110,60) with padding left 4, right 4, bottom 2 and
            // top 2 give position (6,18) and size (108,44).
            minWorld.x -= _selectionCursorPadding.left;
            minWorld.y -= _selectionCursorPadding.bottom;
            maxWorld.x += _selectionCursorPadding.right;
            maxWorld.y += _selectionCursorPadding.top;

            _selectionCursorTransform.anchoredPosition = minWorld;
            _selectionCursorTransform.sizeDelta = maxWorld - minWorld;
        }

        #region Event Handlers
        void IMoveHandler.OnMove(AxisEventData eventData)
        {
            // Moves are ignored while the view is unfocused. _onMove fires after navigation, even
            // when focus has just passed to another Selectable.
            if (!IsSelected) return;
            this.HandleNavigation(eventData);
            _onMove?.Invoke(this, eventData);
        }
        void ISelectHandler.OnSelect(BaseEventData eventData)
        {
            IsSelected = true;
            _onSelect?.Invoke(this, eventData);
            // While the view is focused, navigation mode None gives the Selectable's own move
            // handling no target, so HandleNavigation alone decides where movement goes.
            _isSelectableNavigationEnabled = false;
        }
        void IDeselectHandler.OnDeselect(BaseEventData eventData)
        {
            IsSelected = false;
            _onDeselect?.Invoke(this, eventData);
            // Turned back on so the automatic navigation of other Selectables can reach this view
            // again.
            _isSelectableNavigationEnabled = true;
        }
        void ISubmitHandler.OnSubmit(BaseEventData eventData)
        {
            _onSubmit?.Invoke(this, eventData);
        }
        #endregion Event Handlers
        #region Helpers
        private void HandleNavigation(AxisEventData eventData)
        {
            if (!IsSelected) return;

            // 항목 내비게이션 판단

            (bool isOutOfRange, int index) = EvaluateIndexByMoveDirection(this.SelectedIndex, eventData.moveDir);

            // Focus can escape only when the move leaves the list: a sideways move, or a step past
            // either end.
            if (IsNavigationEscapable && isOutOfRange)
            {
                Vector3 direction = eventData.moveDir switch
                {
                    MoveDirection.Up => Vector3.up,
                    MoveDirection.Down => Vector3.down,
                    MoveDirection.Left => Vector3.left,
                    MoveDirection.Right => Vector3.right,
                    _ => Vector3.zero,
                };
                if (eventData.moveDir != MoveDirection.None)
                {
                    // Navigation is enabled just for the FindSelectable lookup and then disabled
                    // again, because the view keeps it off while focused. The view's rotation
                    // turns the local direction into world space.
                    _isSelectableNavigationEnabled = true;
                    var oldSelectable = Selectable.FindSelectable(this.transform.rotation * direction);
                    _isSelectableNavigationEnabled = false;

                    if (oldSelectable)
                    {
                        // Setting selectedObject makes the EventSystem select the neighbour, which
                        // sends this view its deselect event.
                        eventData.selectedObject = oldSelectable.gameObject;
                        IsSelected = false;
                        return;
                    }
                }
            }
            // When there is no escape or no neighbour, focus is kept here explicitly so the
            // EventSystem does not move it.
            IsSelected = true;
            eventData.selectedObject = gameObject;

            if (_disableIndexNavigation) return;

            // 래핑 처리
            if (WrapRowSelection == false)
            {
                // Clamping stops at the ends. Up at index 0 gives -1, which clamps to 0, so
                // nothing scrolls or fires.
                index = ClampIndex(index);

                if (index != this.SelectedIndex)
                {
                    this.SelectedIndex = index;
                    // This two-argument overload animates, using 0.5 alignment whatever the
                    // visible count.
                    ScrollTo(this.SelectedIndex, 0.5f);

                    _onCursorMove?.Invoke(this, eventData);
                }
            }
            else
            {
                index = RepeatIndex(index);

                if (index != this.SelectedIndex)
                {
                    var diff = Mathf.Abs(index - this.SelectedIndex);
                    this.SelectedIndex = index;

                    // For example, with 5 items, Down at 4 gives 5, which wraps to 0. The
                    // difference of 4 equals ActualDataCount - 1, so the view jumps instead of
                    // animating through the whole list.
                    if (diff == 0 || diff == (ActualDataCount - 1))
                    {
                        JumpTo(this.SelectedIndex);
                    }
                    // 짝수라면 약간의 편법으로 정렬해야 합니다.
                    else if (MaxVisibleItemCount % 2 == 0)
                    {
                        ScrollTo(this.SelectedIndex, this.ScrollAlignmentHalfOffset);
                    }
                    else
                    {
                        ScrollTo(this.SelectedIndex, 0.5f);
                    }
                    _onCursorMove?.Invoke(this, eventData);
                }
            }
        }
        public void JumpTo(int index)
        {
            // Duration 0 makes the move instant, and Refresh then redraws the cells at the new
            // position.
            ScrollTo(index, 0f, EasingCore.Ease.Linear);
            Refresh();
        }

        /// <summary>
        /// 지정한 인덱스에 포커스 인되는 상태로 이동합니다.
        /// </summary>
        /// <param name="targetIndex"></param>
        public virtual void ScrollTo(int targetIndex, float alignment = 0.5f)
        {
            // Out-of-range targets are ignored and SelectedIndex is left untouched. The base call
            // receives 0.5 as its duration argument and alignment as its alignment.
            if (IsIndexOutOfRange(targetIndex)) return;

            SelectedIndex = targetIndex;
            base.ScrollTo(targetIndex, 0.5f, alignment);
        }
        /// <summary>
        /// 지정한 인덱스에 포커스 인되는 상태로 애니메이션하며 이동합니다. <br/>
        /// 짝수 표시 개수일 경우, 이동 애니메이션 이후, 정렬이 오프셋되는 문제를 해결했습니다. (REQ)
        /// </summary>
        /// <param name="targetIndex"></param>
        /// <param name="duration"></param>
        public virtual void ScrollTo(int targetIndex, float duration, EasingCore.Ease ease)
        {
            if (IsIndexOutOfRange(targetIndex)) return;

            float offset = 0.5f;
            
            // 짝수 표시 개수일 때, 애니메이션 이후 _ScrollTo 애니메이션이 OnComplete 되면, 애니메이션이 끝난 이후 alignment = offset 이라서, offset 오프셋을 따로 줬었음
            if (this.MaxVisibleItemCount % 2 == 0)
            {
                // Uses the same parity rule as navigation, so animated moves and instant jumps
                // settle at the same alignment.
                offset = ScrollAlignmentHalfOffset;
            }

            SelectedIndex = targetIndex;
            base.ScrollTo(targetIndex, duration, ease, offset);
        }

        public (bool, int) EvaluateIndexByMoveDirection(int currentIndex, MoveDirection direction)
        {
            var index = currentIndex;

            // After remapping, Up and Down always mean previous and next item, and Left and Right
            // always mean leaving the list.
            EnsureDirectionIsAligned(ref direction);

            bool isOutOfRange = false;

            switch (direction)
            {
                case MoveDirection.Left:
                case MoveDirection.Right:
                    isOutOfRange = true;
                    break;
                case MoveDirection.Up:
                    --index;
                    break;
                case MoveDirection.Down:
                    ++index;
                    break;
                default:
                    break;
            }
            // Out of range is also reported for MoveDirection.None when the current index is
            // already invalid.
            isOutOfRange |= IsIndexOutOfRange(index);

            return (isOutOfRange, index);
        }

        private void EnsureDirectionIsAligned(ref MoveDirection direction)
        {
            // In a horizontal list, Left and Right become previous and next, and Up and Down
            // become sideways moves that escape.
            if (ScrollDirection == ScrollDirection.Horizontal) // 방향에 따라서 판단 방향을 조절해야 합니다. 가로 행일 때는 세로로 판단하지 않음
            {
                switch (direction)
                {
                    case MoveDirection.Up:
                        direction = MoveDirection.Left;
                        break;
                    case MoveDirection.Down:
                        direction = MoveDirection.Right;
                        break;
                    case MoveDirection.Left:
                        direction = MoveDirection.Up;
                        break;
                    case MoveDirection.Right:
                        direction = MoveDirection.Down;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion Helpers
    }

    public static class FancyScrollUIViewBindExtension
    {
        public static void BindEvents(this FancyScrollUIView context,
            Action<bool> onRequestRefresh = null,
            UnityAction<FancyScrollUIView, AxisEventData> onMove = null,
            UnityAction<FancyScrollUIView, AxisEventData> onCursorMove = null, 
            UnityAction<FancyScrollUIView, BaseEventData> onSelect = null,
            UnityAction<FancyScrollUIView, BaseEventData> onDeselect = null,
            UnityAction<FancyScrollUIView, int> onSelectionChanged = null,
            UnityAction<FancyScrollUIView, BaseEventData> onSubmit = null)
        {
            // context == false uses UnityEngine.Object's bool conversion, so a destroyed view is
            // rejected as well as null.
            if (context == false)
            {
                Debug.LogError($"[{nameof(FancyScrollUIView)}] 이벤트를 바인딩 할 대상이 없습니다.");
                return;
            }

            if (onRequestRefresh != null) context._onRequestRefresh += onRequestRefresh;
            if (onMove != null) context.OnMove += onMove;
            if (onCursorMove != null) context.OnCursorMove += onCursorMove;
            if (onSelect != null) context.OnSelect += onSelect;
            if (onDeselect != null) context.OnDeselect += onDeselect;
            if (onSelectionChanged != null) context.OnSelectionChanged += onSelectionChanged;
            if (onSubmit != null) context.OnSubmit += onSubmit;
        }
        /// <summary>
        /// Removal matches only the same delegate instances that were passed to BindEvents, so a
        /// newly written lambda detaches nothing.
        /// </summary>
        public static void UnbindEvents(this FancyScrollUIView context,
            Action<bool> onRequestRefresh = null,
            UnityAction<FancyScrollUIView, AxisEventData> onMove = null,
            UnityAction<FancyScrollUIView, AxisEventData> onCursorMove = null,
            UnityAction<FancyScrollUIView, BaseEventData> onSelect = null,
            UnityAction<FancyScrollUIView, BaseEventData> onDeselect = null,
            UnityAction<FancyScrollUIView, int> onSelectionChanged = null,
            UnityAction<FancyScrollUIView, BaseEventData> onSubmit = null)
        {
            if (context == false)
            {
                Debug.LogError($"[{nameof(FancyScrollUIView)}] 이벤트를 언바인딩 할 대상이 없습니다.");
                return;
            }

            if (onRequestRefresh != null) context._onRequestRefresh -= onRequestRefresh;
            if (onMove != null) context.OnMove -= onMove;
            if (onCursorMove != null) context.OnCursorMove -= onCursorMove;
            if (onSelect != null) context.OnSelect -= onSelect;
            if (onDeselect != null) context.OnDeselect -= onDeselect;
            if (onSelectionChanged != null) context.OnSelectionChanged -= onSelectionChanged;
            if (onSubmit != null) context.OnSubmit -= onSubmit;
        }
    }
}
