/*
 * Drives a selectable grid on top of the FancyScrollView grid view, where the items are described
 * only by counts held in a DummyList. RefreshData and RefreshDummyData work out the row and data
 * counts from that list, update the cells and then jump or scroll to a selected index. While the
 * EventSystem has this object selected, move events go through HandleNavigation. It maps the
 * direction to a neighbouring index, wraps or clamps at the edges, or hands selection to another
 * Selectable, and shows the result by scrolling. A cursor RectTransform is fitted to a cell in
 * OnUpdateSelectionCursorPosition and shown or hidden every frame in LateUpdate. Listeners attach
 * through the public events or the BindEvents and UnbindEvents extension methods.
 */
using System;
using EasingCore;
using FancyScrollView;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components.FancyScrollView
{
    /// <summary>
    /// Scroller moves the base view's content, and Selectable lets the EventSystem focus this
    /// object and send it move, select, deselect and submit events.
    /// </summary>
    [RequireComponent(typeof(Scroller))]
    [RequireComponent(typeof(Selectable))]
    public class FancyGridUIView : FancyGridView<int, FancyGridUIViewContext>, IView, IMoveHandler, ISelectHandler,
        IDeselectHandler, ISubmitHandler
    {
        /// <summary>
        /// MaxVisibleRow sets the size of the placeholder list made in Start and the threshold used
        /// by Scrollable. Its parity also picks the scroll alignment.
        /// </summary>
        [field: SerializeField]
        [field: FormerlySerializedAs("<_maxVisibleRow>k__BackingField")]
        [field: Label("항목 최대 표시 개수")]
        public int MaxVisibleRow { get; set; } = 5;

        /// <summary>
        /// When true, ItemCount is DataCount, so placeholder slots can count as items. When false,
        /// only ActualDataCount counts, and the cursor is hidden while there is no real data.
        /// </summary>
        [field: InfoBox("현재 빈 항목 표시하기는 행에 대해서는 작동하나, 열 항목에서 작동하지 않습니다.", EInfoBoxType.Warning)]
        [field: SerializeField]
        [field: Label("빈 항목 표시하기")]
        public bool ShowEmptySlot { get; private set; } = true;

        [field: SerializeField]
        [field: Label("표시 개수 초과 시 스크롤바 표시")]
        public bool ShowScrollbarIfOverflow { get; private set; } = true;

        [field: SerializeField]
        [field: Label("네비게이션 탈출 가능")]
        public bool IsNavigationEscapable { get; private set; } = true;

        /// <summary>
        /// Raised by RequestRefresh with the keep-current-index flag. Because it is internal,
        /// outside code subscribes to it through BindEvents.
        /// </summary>
        internal event Action<bool> _onRequestRefresh;

        protected override bool Scrollable
        {
            get
            {
                // With this option off the view is always scrollable. With it on, the view scrolls
                // only when RowCount exceeds MaxVisibleRow, e.g. 6 rows against 5.
                if (!ShowScrollbarIfOverflow)
                {
                    return true;
                }

                return RowCount > MaxVisibleRow;
            }
        }

        private int _selectedIndex;
        private bool _disableIndexNavigation;

        [SerializeField]
        [Label("커서 트랜스폼")]
        private RectTransform _selectionCursorTransform;

        [SerializeField]
        [Label("커서 내부 여백")]
        private RectOffset _selectionCursorPadding;

        [SerializeField]
        [FormerlySerializedAs("itemPrefab")]
        [Label("항목 프리펩")]
        private FancyGridItemUIView _itemPrefab;

        /// <summary>
        /// Null until a usable prefab size has been read. A later read that finds a zero or
        /// negative size leaves the previous value in place.
        /// </summary>
        protected Vector2? _cachedCellSize;

        public Scroller Scroller => base.Scroller;
        /// <summary>
        /// When there is no Scroller, this falls back to the enum's default value.
        /// </summary>
        public ScrollDirection ScrollDirection => Scroller ? Scroller.ScrollDirection : default;
        public Selectable Selectable { get; private set; }

        private bool _isSelectableNavigationEnabled
        {
            get => Selectable.navigation.mode != Navigation.Mode.None;
            set
            {
                // Assigning a new struct replaces the whole Navigation setting. Any explicit
                // neighbour links set in the inspector are dropped, and the mode becomes Automatic
                // or None.
                var navigation = new Navigation
                {
                    mode = value ? Navigation.Mode.Automatic : Navigation.Mode.None
                };
                Selectable.navigation = navigation;
            }
        }

        [SerializeField]
        [FormerlySerializedAs("UnityEvent_OnMove")]
        private UnityEvent<FancyGridUIView, AxisEventData> _onMove;

        [SerializeField]
        private UnityEvent<FancyGridUIView, AxisEventData> _onCursorMove;

        [SerializeField]
        [FormerlySerializedAs("UnityEvent_OnSelect")]
        private UnityEvent<FancyGridUIView, BaseEventData> _onSelect;

        [SerializeField]
        [FormerlySerializedAs("UnityEvent_OnDeselect")]
        private UnityEvent<FancyGridUIView, BaseEventData> _onDeselect;

        [SerializeField]
        [FormerlySerializedAs("UnityEvent_OnSubmit")]
        private UnityEvent<FancyGridUIView, BaseEventData> _onSubmit;

        [SerializeField]
        private UnityEvent<FancyGridUIView, int> _onSelectionChanged;

        /// <summary>
        /// Exposes the protected base Context, so cell views can reach the shared context.
        /// </summary>
        public FancyGridUIViewContext GetContext()
        {
            return Context;
        }

        protected override void SetupCellTemplate()
        {
            // The base view needs a concrete cell group type to instantiate cells from the prefab.
            Setup<CellGroup>(_itemPrefab);
        }

        public int ColumnCount
        {
            // ColumnCount is used as a divisor in RefreshDummyData and HandleNavigation, so it
            // must not be zero.
            get => startAxisCellCount;
            set => startAxisCellCount = value;
        }

        public float RowStartSpacing
        {
            get => paddingHead;
            set => paddingHead = value;
        }

        public float RowEndSpacing
        {
            get => paddingTail;
            set => paddingTail = value;
        }

        public float RowSpacing
        {
            get => spacing;
            set => spacing = value;
        }

        public float ColumnSpacing
        {
            get => startAxisSpacing;
            set => startAxisSpacing = value;
        }

        public float ScrollAlignmentHalfOffset
        {
            // Used only when MaxVisibleRow is even, where no row sits exactly in the middle. With
            // 4 rows this gives 0.5 - 1/6, about 0.333. With 2 rows it gives 0.
            get { return 0.5f - (1f / ((MaxVisibleRow - 1) * 2f)); }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // The event fires before the field is stored, so a listener that reads
                // SelectedIndex during the callback still sees the old index. Setting the same
                // value raises nothing.
                if (_selectedIndex != value)
                {
                    _onSelectionChanged?.Invoke(this, value);
                }

                _selectedIndex = value;
            }
        }

        /// <summary>
        /// When set, HandleNavigation still keeps or hands over focus but never changes the index.
        /// </summary>
        public bool DisableIndexNavigation
        {
            get => _disableIndexNavigation;
            set => _disableIndexNavigation = value;
        }

        /// <summary>
        /// Set by the select and deselect handlers and by HandleNavigation. It gates move handling
        /// and cursor visibility.
        /// </summary>
        public bool IsSelected { get; private set; }

        [field: SerializeField]
        [field: Label("행 이동 래핑")]
        public bool WrapRowSelection { get; private set; }

        [field: SerializeField]
        [field: Label("열 이동 래핑")]
        public bool WrapColumnSelection { get; private set; }

        /// <summary>
        /// When set, wrapping and range checks use ItemCount. Otherwise they use ActualDataCount.
        /// </summary>
        [field: SerializeField]
        [field: Label("표시 항목 기준으로 래핑")]
        public bool WrapByDisplayingItemCount { get; private set; }

        /// <summary>
        /// 항목의 행 크기를 나타냅니다. (Width or Height)
        /// </summary>
        public float RowSize {
            get
            {
                EnsureCellSizeCached();
                // If no valid size has been cached, this yields a zero vector, so RowSize and
                // ColumnSize read 0.
                var cellSize = _cachedCellSize.GetValueOrDefault();

                // In a vertical grid, rows stack along y. In a horizontal grid the axes swap.
                if (ScrollDirection != ScrollDirection.Horizontal)
                {
                    return cellSize.y;
                }

                // HORIZONTAL (vertical axis is the major rows)
                return cellSize.x;
            }
        }
        
        /// <summary>
        /// 항목의 열 크기를 나타냅니다. (Width or Height)
        /// </summary>
        public float ColumnSize {
            get
            {
                EnsureCellSizeCached();
                var cellSize = _cachedCellSize.GetValueOrDefault();

                if (ScrollDirection != ScrollDirection.Horizontal)
                {
                    return cellSize.x;
                }

                // HORIZONTAL (vertical axis is the major rows)
                return cellSize.y;
            }
        }

        /// <summary>
        /// The base view lays cells out along the scroll axis using this, which is the row extent.
        /// </summary>
        protected override float CellSize
        {
            get { return RowSize; }
        }

        /// <summary>
        /// RowCount counts rows of the whole list, placeholders included. ActualRowCount counts
        /// only full rows of real data, because RefreshDummyData uses integer division.
        /// </summary>
        public int RowCount { get; private set; }
        public int ActualRowCount { get; private set; }
        public int ActualDataCount { get; private set; }
        
        /// <summary>
        /// 아이템 개수 (항상 DataCount과 일치하지 않습니다.)
        /// </summary>
        /// <remarks>ShowEmptySlot 값에 따라 결정됩니다.</remarks>
        public int ItemCount => ShowEmptySlot ? DataCount : ActualDataCount;
        
        /// <summary>
        /// 아이템 개수 (Wrapping에 활용됩니다.)
        /// </summary>
        /// <remarks>WrapByDisplayingItemCount, ItemCount 값에 따라 결정됩니다.</remarks>
        public int WrappingItemCount => WrapByDisplayingItemCount ? ItemCount : ActualDataCount;

        /// <summary>
        /// Runs when inspector values change. It reloads the prefab size and keeps the tail padding
        /// at half the row spacing, e.g. 10 becomes 5.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();
            EnsureCellSizeCached(true);
            RowEndSpacing = RowSpacing / 2f;
        }

        protected virtual void Awake()
        {
            if (!Selectable)
            {
                Selectable = GetComponent<Selectable>();
            }
        }

        private void OnEnable()
        {
            // If the object is re-enabled while still focused, the select handler is replayed so
            // that IsSelected and navigation state match the EventSystem again.
            if (EventSystem.current?.currentSelectedGameObject == gameObject)
            {
                ((ISelectHandler)this).OnSelect(null);
            }
        }

        private void OnDisable()
        {
            EventSystem eventSystem = EventSystem.current;
            // Drops focus on disable so the EventSystem does not keep pointing at an inactive
            // grid, and resets the selected state first.
            if (eventSystem?.currentSelectedGameObject == gameObject)
            {
                ((IDeselectHandler)this).OnDeselect(null);
                eventSystem.SetSelectedGameObject(null);
            }
        }

        /// <summary>
        /// Reads the cell size from the prefab's RectTransform sizeDelta. Unless forced, a cached
        /// value is reused.
        /// </summary>
        private void EnsureCellSizeCached(bool forceReload = false)
        {
            if (!forceReload && _cachedCellSize.HasValue)
            {
                return;
            }

            if (!_itemPrefab)
            {
                Debug.LogWarning($"[FancyGridUIView] _itemPrefab 프리펩이 없습니다.", gameObject);
                _cachedCellSize = null;
                return;
            }

            Vector2 cellSize = _itemPrefab.GetComponent<RectTransform>().sizeDelta;
            // A zero or negative size is rejected with an error and is not cached.
            if (cellSize.x <= 0 || cellSize.y <= 0)
            {
                Debug.LogError($"[FancyGridUIView] _itemPrefab 아이템 프리펩의 RectTransform 크기가 설정되지 않았습니다.", gameObject);
                return;
            }

            _cachedCellSize = cellSize;
        }

        private void Start()
        {
            // Until real data is supplied, the grid is filled with a placeholder list of
            // ColumnCount times MaxVisibleRow entries, e.g. 3 times 5 gives 15.
            if (ItemsSource is not DummyList)
            {
                RefreshData(new DummyList(() => startAxisCellCount * MaxVisibleRow, () => startAxisCellCount * MaxVisibleRow));
            }
        }

        protected override void Initialize()
        {
            // Forces a fresh read of the prefab size before the base view initializes, so CellSize
            // reflects the current prefab. The context is then tied to this view.
            EnsureCellSizeCached(true);

            base.Initialize();
            Context.Initialize(this);
        }

        public void RequestRefresh(bool keepCurrentIndex = false)
        {
            _onRequestRefresh?.Invoke(keepCurrentIndex);
        }

        internal void RefreshDummyData(DummyList items)
        {
            // Integer division; 15 entries over 3 columns gives 5 rows. With 7 real items,
            // ActualRowCount is 2 and the partial last row is not counted. A null list counts as
            // 0.
            RowCount = (items?.Count ?? 0) / ColumnCount;
            ActualDataCount = items?.DataCount ?? 0;
            ActualRowCount = ActualDataCount / ColumnCount;
            UpdateContents(items);
        }

        internal void RefreshData(DummyList items, int preSelectedIndex = 0)
        {
            // JumpTo leaves SelectedIndex unchanged when preSelectedIndex is out of range. The
            // event below then reports whatever index is current.
            RefreshDummyData(items);
            JumpTo(preSelectedIndex);
            _onSelectionChanged?.Invoke(this, SelectedIndex);
        }

        internal void RefreshData(DummyList items, bool keepCurrentIndex, bool jump = true)
        {
            RefreshDummyData(items);
            // A kept index is clamped to the new range, so it survives a shrink, e.g. 9 becomes 4
            // when only 5 items remain. Otherwise selection restarts at 0.
            int newIndex = keepCurrentIndex ? ClampIndex(SelectedIndex) : 0;
            if (jump)
            {
                JumpTo(newIndex);
            }
            else if (newIndex != SelectedIndex)
            {
                // Without a jump, the view animates only when the index actually changes. Odd row
                // counts centre the target row; even ones use the half offset.
                if (MaxVisibleRow % 2 == 0)
                {
                    ScrollTo(newIndex, ScrollAlignmentHalfOffset);
                }
                else
                {
                    ScrollTo(newIndex, 0.5f);
                }
            }

            // Raised on every refresh with the new index, even when it did not change. A change of
            // index may already have raised it through the SelectedIndex setter.
            _onSelectionChanged?.Invoke(this, newIndex);
        }
        
        private void LateUpdate()
        {
            UpdateCursorVisibility();
        }

        private void UpdateCursorVisibility()
        {
            // Visibility is recomputed every frame from IsSelected and the data count, so it
            // follows focus changes without separate calls.
            if (!_selectionCursorTransform)
            {
                return;
            }

            if (!IsSelected)
            {
                _selectionCursorTransform.gameObject.SetActive(false);
                return;
            }

            if (!ShowEmptySlot && ActualDataCount == 0)
            {
                _selectionCursorTransform.gameObject.SetActive(false);
                return;
            }

            _selectionCursorTransform.gameObject.SetActive(true);
        }

        public void OnUpdateSelectionCursorPosition(RectTransform sender)
        {
            if (!_selectionCursorTransform)
            {
                return;
            }

            Transform cursorParent = _selectionCursorTransform.parent;
            // A zero pivot makes anchoredPosition mark the cursor's bottom-left corner, and
            // sizeDelta then spans to the top-right.
            _selectionCursorTransform.pivot = Vector2.zero;
            (Vector2 from, Vector2 to) = sender.GetWorldDimension();
            // Converts the sender's world corners into the cursor parent's local space, so the
            // cursor can cover the cell inside a different hierarchy.
            from = cursorParent.InverseTransformPoint(from);
            to = cursorParent.InverseTransformPoint(to);

            // Padding grows the box outward. A from of (10,20), a to of (110,70) and 5 on every
            // side give a position of (5,15) and a size of (110,60).
            from.x -= _selectionCursorPadding.left;
            from.y -= _selectionCursorPadding.bottom;
            to.x += _selectionCursorPadding.right;
            to.y += _selectionCursorPadding.top;
            _selectionCursorTransform.anchoredPosition = from;
            _selectionCursorTransform.sizeDelta = to - from;
        }

        void IMoveHandler.OnMove(AxisEventData eventData)
        {
            // Move events are ignored unless the grid holds focus. Listeners are called after
            // navigation has been resolved.
            if (!IsSelected)
            {
                return;
            }

            HandleNavigation(eventData);
            _onMove?.Invoke(this, eventData);
        }

        void ISelectHandler.OnSelect(BaseEventData eventData)
        {
            IsSelected = true;
            _onSelect?.Invoke(this, eventData);
            // While the grid is focused, its own navigation is turned off, so index moves are
            // handled here instead of by automatic Selectable navigation.
            _isSelectableNavigationEnabled = false;
        }

        void IDeselectHandler.OnDeselect(BaseEventData eventData)
        {
            IsSelected = false;
            _onDeselect?.Invoke(this, eventData);
            // Navigation is turned back on after focus leaves, so the grid can again be reached
            // from neighbouring Selectables.
            _isSelectableNavigationEnabled = true;
        }

        void ISubmitHandler.OnSubmit(BaseEventData eventData)
        {
            _onSubmit?.Invoke(this, eventData);
        }

        private void HandleNavigation(AxisEventData eventData)
        {
            if (!IsSelected)
            {
                return;
            }

            (bool invalidIndex, int formattedIndex) = EvaluateIndexByMoveDirection(SelectedIndex, eventData.moveDir);
            // currentRow holds the position within the current line, i.e. SelectedIndex modulo
            // ColumnCount. Index 7 with 3 columns gives 1.
            int currentRow = SelectedIndex % ColumnCount;

            // Only a move that hits an edge may leave the grid. The direction uses the raw screen
            // direction, not the remapped one.
            if (IsNavigationEscapable && invalidIndex)
            {
                Vector3 direction = eventData.moveDir switch
                {
                    MoveDirection.Up => Vector3.up,
                    MoveDirection.Down => Vector3.down,
                    MoveDirection.Left => Vector3.left,
                    MoveDirection.Right => Vector3.right,
                    _ => Vector3.zero
                };

                if (eventData.moveDir != MoveDirection.None)
                {
                    // Navigation is switched on just for the lookup and off again, because the
                    // grid is still focused here.
                    _isSelectableNavigationEnabled = true;
                    Selectable nextSelectable = Selectable.FindSelectable(transform.rotation * direction);
                    _isSelectableNavigationEnabled = false;

                    if (nextSelectable)
                    {
                        // Setting selectedObject passes focus to the found Selectable. When
                        // nothing is found in that direction, the code falls through and stays
                        // inside the grid.
                        eventData.selectedObject = nextSelectable.gameObject;
                        IsSelected = false;
                        return;
                    }
                }
            }

            // Focus stays on the grid, even when an earlier handler tried to move it.
            IsSelected = true;
            eventData.selectedObject = gameObject;

            if (_disableIndexNavigation)
            {
                return;
            }

            MoveDirection moveDirection = eventData.moveDir;
            // Remapping makes the wrap rules below work in grid terms for horizontal layouts,
            // matching what EvaluateIndexByMoveDirection did internally.
            if (ScrollDirection == ScrollDirection.Horizontal)
            {
                EnsureDirectionIsAligned(ref moveDirection);
            }

            bool wrapped = false;
            // Wrapping applies only when the plain move left the range or the line. Otherwise
            // formattedIndex is already the neighbour.
            if (invalidIndex)
            {
                if (WrapRowSelection)
                {
                    if (moveDirection is MoveDirection.Down or MoveDirection.Up)
                    {
                        if (moveDirection == MoveDirection.Up)
                        {
                            // Wrapping up jumps to the same position in the last row of real data.
                            // With 3 columns and 7 items, index 1 gives 7, which is past the end,
                            // so it becomes 4. With 8 items it stays 7.
                            formattedIndex = ActualRowCount * ColumnCount + currentRow;

                            if (formattedIndex >= ActualDataCount)
                            {
                                formattedIndex -= ColumnCount;
                            }
                        }
                        else // Down
                        {
                            // Wrapping down returns to the same position in the first row.
                            formattedIndex = currentRow;
                        }

                        wrapped = true;
                    }
                }

                if (WrapColumnSelection)
                {
                    if (moveDirection is MoveDirection.Right or MoveDirection.Left)
                    {
                        if (moveDirection == MoveDirection.Right)
                        {
                            // Wrapping right goes to the start of the current line, e.g. 5 with 3
                            // columns gives 3.
                            formattedIndex = SelectedIndex / ColumnCount * ColumnCount;
                        }
                        else // Left
                        {
                            // Wrapping left goes to the line's end, e.g. 3 gives 5. The clamp
                            // below pulls it back on a short last line.
                            formattedIndex = SelectedIndex + ColumnCount - 1;
                        }
                    }
                }

                // Any remaining invalid target, including one with no wrapping enabled, is clamped
                // into range.
                formattedIndex = ClampIndex(formattedIndex);
            }

            if (formattedIndex != SelectedIndex)
            {
                SelectedIndex = formattedIndex;
                // A row wrap can cross the whole list, so it jumps without animation. Other moves
                // animate with parity-based alignment.
                if (WrapRowSelection && wrapped)
                {
                    JumpTo(SelectedIndex);
                }
                else if (MaxVisibleRow % 2 == 0)
                {
                    ScrollTo(SelectedIndex, ScrollAlignmentHalfOffset);
                }
                else
                {
                    ScrollTo(SelectedIndex, 0.5f);
                }

                // Raised only when the index actually changed.
                _onCursorMove?.Invoke(this, eventData);
            }
        }

        public void JumpTo(int index)
        {
            // A zero duration makes the move immediate, and Refresh then redraws the cells at
            // once.
            ScrollTo(index, 0, default);
            Refresh();
        }

        public virtual void ScrollTo(int targetIndex, float alignment = 0.5f)
        {
            // Targets outside WrappingItemCount are ignored and the selection is left unchanged.
            // Otherwise the view animates over 0.5 with the given alignment.
            if(IsIndexOutOfRange(targetIndex)) return;
            SelectedIndex = targetIndex;
            base.ScrollTo(targetIndex, 0.5f, alignment);
        }
        
        public virtual void ScrollTo(int targetIndex, float duration, Ease ease)
        {
            if(IsIndexOutOfRange(targetIndex)) return;
            // Odd row counts centre the target; even ones use the half offset.
            float alignment = 0.5f;
            if (MaxVisibleRow % 2 == 0)
            {
                alignment = ScrollAlignmentHalfOffset;
            }
            SelectedIndex = targetIndex;
            base.ScrollTo(targetIndex, duration, ease, alignment);
        }

        /// <summary>
        /// Returns the neighbouring index for a move, or the unchanged index with the invalid flag
        /// set when the move would leave the range or the current line. Other directions return the
        /// index unchanged and not invalid.
        /// </summary>
        private (bool, int) EvaluateIndexByMoveDirection(int currentIndex, MoveDirection direction)
        {
            int index = currentIndex;

            EnsureDirectionIsAligned(ref direction);

            bool hasInvalidIndex = false;
            switch (direction)
            {
                case MoveDirection.Left:
                    index -= 1;

                    // Landing at the last position of the previous line means the move crossed a
                    // line edge. For index 0, -1 modulo a positive count is -1 in C#, so the range
                    // check catches that case.
                    if (index % ColumnCount == ColumnCount - 1 || IsIndexOutOfRange(index))
                    {
                        hasInvalidIndex = true;
                        index = currentIndex;
                    }

                    break;
                case MoveDirection.Right:
                    index += 1;

                    // Landing at position 0 means the move crossed into the next line. A partial
                    // last line is caught by the range check.
                    if (index % ColumnCount == 0 || IsIndexOutOfRange(index))
                    {
                        hasInvalidIndex = true;
                        index = currentIndex;
                    }

                    break;
                case MoveDirection.Up:
                    // Up and down step by a whole line, so only the range decides validity.
                    index -= ColumnCount;

                    if (IsIndexOutOfRange(index))
                    {
                        hasInvalidIndex = true;
                        index = currentIndex;
                    }

                    break;
                case MoveDirection.Down:
                    index += ColumnCount;

                    if (IsIndexOutOfRange(index))
                    {
                        hasInvalidIndex = true;
                        index = currentIndex;
                    }

                    break;
            }

            return (hasInvalidIndex, index);
        }

        private void EnsureDirectionIsAligned(ref MoveDirection direction)
        {
            // Horizontal grids transpose the axes, so Up and Left swap, and Down and Right swap.
            if (ScrollDirection == ScrollDirection.Horizontal)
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
                }
            }
        }

        private class CellGroup : DefaultCellGroup
        {
        }

        public bool IsIndexOutOfRange(int index)
        {
            // Range follows WrappingItemCount; a negative count is treated as empty.
            return index < 0 || index >= Mathf.Max(0, WrappingItemCount);
        }

        public int ClampIndex(int index)
        {
            // An empty grid clamps everything to 0.
            return Mathf.Clamp(index, 0, Mathf.Max(0, WrappingItemCount - 1));
        }

        public int RepeatIndex(int index)
        {
            // Wraps around the item count, e.g. -1 with 7 items gives 6. An empty grid uses a
            // modulus of 1, so the result is 0.
            return (int)Mathf.Repeat(index, Mathf.Max(1, WrappingItemCount));
        }

        /// <summary>
        /// Each public event wraps a serialized UnityEvent. Listeners added here sit beside the
        /// ones assigned in the inspector.
        /// </summary>
        public event UnityAction<FancyGridUIView, AxisEventData> OnMove
        {
            add => _onMove.AddListener(value);
            remove => _onMove.RemoveListener(value);
        }

        public event UnityAction<FancyGridUIView, AxisEventData> OnCursorMove
        {
            add => _onCursorMove.AddListener(value);
            remove => _onCursorMove.RemoveListener(value);
        }

        public event UnityAction<FancyGridUIView, BaseEventData> OnSelect
        {
            add => _onSelect.AddListener(value);
            remove => _onSelect.RemoveListener(value);
        }

        public event UnityAction<FancyGridUIView, BaseEventData> OnDeselect
        {
            add => _onDeselect.AddListener(value);
            remove => _onDeselect.RemoveListener(value);
        }

        public event UnityAction<FancyGridUIView, BaseEventData> OnSubmit
        {
            add => _onSubmit.AddListener(value);
            remove => _onSubmit.RemoveListener(value);
        }

        public event UnityAction<FancyGridUIView, int> OnSelectionChanged
        {
            add => _onSelectionChanged.AddListener(value);
            remove => _onSelectionChanged.RemoveListener(value);
        }
    }

    public static class FancyGridUIViewBindExtension
    {
        /// <summary>
        /// Subscribes only the handlers that are not null, so callers can pass just the ones they
        /// need by name.
        /// </summary>
        public static void BindEvents(this FancyGridUIView context, Action<bool> onRequestRefresh = null,
            UnityAction<FancyGridUIView, AxisEventData> onMove = null,
            UnityAction<FancyGridUIView, AxisEventData> onCursorMove = null,
            UnityAction<FancyGridUIView, BaseEventData> onSelect = null,
            UnityAction<FancyGridUIView, BaseEventData> onDeselect = null,
            UnityAction<FancyGridUIView, int> onSelectionChanged = null,
            UnityAction<FancyGridUIView, BaseEventData> onSubmit = null)
        {
            // Unity's null check also rejects a destroyed view.
            if (!context)
            {
                Debug.LogError($"[FancyGridUIView] 이벤트를 바인딩 할 대상이 없습니다.");
                return;
            }

            if (onRequestRefresh != null)
            {
                context._onRequestRefresh += onRequestRefresh;
            }

            if (onMove != null)
            {
                context.OnMove += onMove;
            }

            if (onCursorMove != null)
            {
                context.OnCursorMove += onCursorMove;
            }

            if (onSelect != null)
            {
                context.OnSelect += onSelect;
            }

            if (onDeselect != null)
            {
                context.OnDeselect += onDeselect;
            }

            if (onSelectionChanged != null)
            {
                context.OnSelectionChanged += onSelectionChanged;
            }

            if (onSubmit != null)
            {
                context.OnSubmit += onSubmit;
            }
        }

        /// <summary>
        /// Removal works by delegate equality, so callers must pass the same delegates they bound.
        /// </summary>
        public static void UnbindEvents(this FancyGridUIView context, Action<bool> onRequestRefresh = null,
            UnityAction<FancyGridUIView, AxisEventData> onMove = null,
            UnityAction<FancyGridUIView, AxisEventData> onCursorMove = null,
            UnityAction<FancyGridUIView, BaseEventData> onSelect = null,
            UnityAction<FancyGridUIView, BaseEventData> onDeselect = null,
            UnityAction<FancyGridUIView, int> onSelectionChanged = null,
            UnityAction<FancyGridUIView, BaseEventData> onSubmit = null)
        {
            if (!context)
            {
                Debug.LogError($"[FancyGridUIView] 이벤트를 언바인딩 할 대상이 없습니다.");
                return;
            }

            if (onRequestRefresh != null)
            {
                context._onRequestRefresh -= onRequestRefresh;
            }

            if (onMove != null)
            {
                context.OnMove -= onMove;
            }

            if (onCursorMove != null)
            {
                context.OnCursorMove -= onCursorMove;
            }

            if (onSelect != null)
            {
                context.OnSelect -= onSelect;
            }

            if (onDeselect != null)
            {
                context.OnDeselect -= onDeselect;
            }

            if (onSelectionChanged != null)
            {
                context.OnSelectionChanged -= onSelectionChanged;
            }

            if (onSubmit != null)
            {
                context.OnSubmit -= onSubmit;
            }
        }
    }
}
