/*
 * Base presenter for a grid scroll view. It binds seven view events to virtual hooks, registers
 * itself as the view context's parent presenter, and feeds the view a DummyList whose counts come
 * from GetDisplayItemCount and GetDataCount. Subclasses supply ItemCount, OnCellUpdate and
 * OnSubmitItem, and may override the move, cursor and selection hooks. BindViews makes the first
 * RefreshViewData call, keeping the current index and jumping. UnbindViews and OnDestroy clear the
 * parent link again, and OnDestroy also disposes the list.
 */
using UnityEngine;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using FancyScrollView;
using NaughtyAttributes;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components.FancyScrollView
{
    public abstract class FancyGridUIViewModel<TCellPresenter> : UIViewModel<FancyGridUIView>, IFancyGridPresenter
        where TCellPresenter : IFancyItemPresenter
    {
        DummyList _dummyList;

        //
        // LOGICAL
        //
        public abstract int ItemCount { get; }
        public abstract void OnCellUpdate(TCellPresenter childPresenter);
        protected abstract void OnSubmitItem();

        //
        // IFancyScrollPresenter
        //

        public int ItemCountToDisplayItemCount(int itemCount)
        {
            // Rounds the data count up to whole rows, keeps at least MaxVisibleRow rows, and
            // multiplies back by ColumnCount. With 3 columns and 4 rows, 7 items give
            // max(ceil(7/3)=3, 4) * 3 = 12 slots, while 20 items give max(7, 4) * 3 = 21. Without
            // a view it returns the count unchanged.
            return _view ? Mathf.Max(Mathf.CeilToInt((float)itemCount / _view.ColumnCount), _view.MaxVisibleRow) * _view.ColumnCount : itemCount;
        }

        /// <summary>
        /// '비워져 있는 슬롯'까지 포함한 최대 칸 수
        /// 
        /// 무엇이든 보여줄 수 있는 슬롯의 수입니다.
        /// </summary>
        public virtual int GetDisplayItemCount()
        {
            return ItemCountToDisplayItemCount(ItemCount);
        }

        /// <summary>
        /// 전체 데이터의 수량
        /// 
        /// 무엇을 보여줄 수 있는지 여부와는 무관하게 모든 데이터의 수량을 나타냅니다.
        /// </summary>
        public int GetDataCount()
        {
            return ItemCount;
        }



        //
        // PROPS
        //
        public Scroller Scroller => _view ? _view.Scroller : null;
        public ScrollDirection ScrollDirection => _view ? _view.ScrollDirection : ScrollDirection.Vertical;

        public Vector2Int VisibleAreaSize
        {
            get
            {
                if (!_view)
                {
                    return Vector2Int.zero;
                }

                // Vertical grids report (columns, rows) and horizontal grids swap them, so
                // ColumnCount 2 and RowCount 5 become (5, 2).
                Vector2Int vector = new(_view.ColumnCount, _view.RowCount);
                if (ScrollDirection == ScrollDirection.Horizontal)
                {
                    (vector.y, vector.x) = (vector.x, vector.y);
                }

                return vector;
            }

            set
            {
                if (!_view)
                {
                    return;
                }

                // The same swap turns the incoming vector back into view terms before x goes to
                // ColumnCount and y to MaxVisibleRow. Without a view the value is dropped.
                if (ScrollDirection == ScrollDirection.Horizontal)
                {
                    (value.y, value.x) = (value.x, value.y);
                }

                _view.ColumnCount = value.x;
                _view.MaxVisibleRow = value.y;
            }
        }

        public float RowStartSpacing
        {
            get => _view ? _view.RowStartSpacing : 0f;
            set
            {
                if (!_view)
                {
                    return;
                }

                _view.RowStartSpacing = value;
            }
        }

        public float RowEndSpacing
        {
            get => _view ? _view.RowEndSpacing : 0f;
            set
            {
                _view.RowEndSpacing = value;
            }
        }

        public float RowSpacing
        {
            get => _view ? _view.RowSpacing : 0f;
            set => _view.RowSpacing = value;
        }

        public float ColumnSpacing
        {
            get => _view ? _view.ColumnSpacing : 0f;
            set => _view.ColumnSpacing = value;
        }

        /// <summary>
        /// 세로 방향일 때 RowSize <= X | ColumnSize <= Y
        /// </summary>
        public Vector2 CellSize
        {
            get => _view ? new(_view.RowSize, _view.ColumnSize) : Vector2.zero;
        }

        public float ScrollAlignmentHalfOffset => _view ? _view.ScrollAlignmentHalfOffset : 0.5f;

        /// <summary>
        /// 선택 인텍스
        /// </summary>
        /// <remarks>
        /// 호출 시 <see cref="EasingCore.Ease.OutQuad"/>을 사용하는 동작 이벤트가 수행됩니다.
        /// </remarks>
        public int SelectedIndex
        {
            get => _view.SelectedIndex;
            set
            {
                // Every set logs this warning and then asks the view to scroll to value over 0.12
                // with OutQuad easing, while the getter reads the view's index directly.
                Debug.LogWarning("[FancyGridUIViewModel] ScrollTo에 건네줄 값을 전역 설정으로 이전해야 합니다.");
                _view.ScrollTo(value, 0.12f, EasingCore.Ease.OutQuad);
            }
        }

        public bool DisableIndexNavigation
        {
            get => _view && _view.DisableIndexNavigation;
            set
            {
                if (_view)
                {
                    _view.DisableIndexNavigation = value;
                }
            }
        }

        public bool IsSelected => _view ? _view.IsSelected : false;
        public FancyGridUIViewModel()
        {
            // The counting methods are passed as delegates, not as values, so the list can ask for
            // the counts when it needs them, including any subclass override of
            // GetDisplayItemCount.
            _dummyList = new(GetDisplayItemCount, GetDataCount);
        }

        //
        // VIEW
        // 

        #region VIEW_LIFECYCLE_LINKAGE
        protected override void BindViews()
        {
            if (!_view)
            {
                Debug.LogError("[FancyGridUIViewModel] 뷰가 할당되지 않았습니다.");
                // With no view, the component disables itself and nothing is bound or refreshed.
                enabled = false;
                return;
            }

            // Registering this presenter on the grid context before the first refresh lets
            // TryGetParentPresenter return it during that refresh.
            _view.GetContext().AbstractedParentPresenter = this;

            // 바인딩
            _view.BindEvents(
                View_OnRequestRefresh,
                View_OnMove,
                View_OnCursorMove,
                View_OnSelect,
                View_OnDeselect,
                View_OnSelectionChanged,
                View_OnSubmit
            );

            // This call passes true for both keepCurrentIndex and jump. Refreshes requested by the
            // view also jump, but keep the index only when they ask to.
            RefreshViewData(true, true);
        }


        protected override void UnbindViews()
        {
            if (!_view)
            {
                return;
            }

            _view.GetContext().AbstractedParentPresenter = null;

            // Removal needs the same method groups used in BindViews. C# treats delegates built
            // from the same method on the same instance as equal, so each one is matched.
            _view.UnbindEvents(
                View_OnRequestRefresh,
                View_OnMove,
                View_OnCursorMove,
                View_OnSelect,
                View_OnDeselect,
                View_OnSelectionChanged,
                View_OnSubmit
            );
        }
        #endregion

        #region CALLBACK
        /// <summary>
        /// A refresh requested by the view resets the index unless it asks to keep it, and it
        /// always uses the default jump of true.
        /// </summary>
        private void View_OnRequestRefresh(bool keepCurrentIndex = false)
        {
            RefreshViewData(keepCurrentIndex);
        }

        private void View_OnMove(FancyGridUIView sender, AxisEventData eventData)
        {
            OnMove(eventData.moveDir);
        }

        private void View_OnCursorMove(FancyGridUIView sender, AxisEventData eventData)
        {
            OnCursorMove(eventData.moveDir);
        }

        private void View_OnSelect(FancyGridUIView sender, BaseEventData eventData)
        {

        }

        private void View_OnDeselect(FancyGridUIView sender, BaseEventData eventData)
        {
        }

        private void View_OnSelectionChanged(FancyGridUIView sender, int selectedIndex)
        {
            OnSelectionChanged(selectedIndex);
        }

        private void View_OnSubmit(FancyGridUIView sender, BaseEventData eventData)
        {
            OnSubmitItem();
        }
        #endregion

        #region PRESENTER_CALLBACK
        protected virtual void OnMove(MoveDirection moveDirection)
        {

        }

        protected virtual void OnCursorMove(MoveDirection moveDirection)
        {

        }

        protected virtual void OnSelectionChanged(int selectedIndex)
        {

        }

        protected virtual void OnDestroy()
        {
            if (_view)
            {
                _view.GetContext().AbstractedParentPresenter = null;
            }

            // The null-conditional call lets OnDestroy run after the list is already gone, and
            // clearing the field drops the reference to the disposed list.
            _dummyList?.Dispose();
            _dummyList = null;
        }
        #endregion

        //
        // LOGIC
        //
        protected virtual void RefreshViewData(bool keepCurrentIndex = false, bool jump = true)
        {
            // The view gets the same DummyList each time, and the list itself supplies the current
            // display and data counts.
            _view.RefreshData(_dummyList, keepCurrentIndex, jump);
        }

        //
        // VIEW CALLS
        //
        public void JumpTo(int index)
        {
            _view.JumpTo(index);
        }
    }
}
