  /*
   * Connects a FancyScrollUIView to data that subclasses supply through ItemCount and
   * OnCellUpdate. BindViews registers the view as this presenter's context parent, subscribes the
   * private View_ handlers and then triggers a first refresh; UnbindViews and OnDestroy undo the
   * parent link. Each view event is forwarded to a virtual hook that does nothing unless
   * overridden. Refreshes hand the view a DummyList whose sizes come from GetDisplayItemCount and
   * GetDataCount, and most properties forward to the view or fall back to defaults when it is
   * absent.
   */
  using FancyScrollView;
  using NaughtyAttributes;
  using UnityEngine;
  using UnityEngine.EventSystems;
  using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;

  namespace TalviNex.UI.Core.UVMP.Components.FancyScrollView
  {
      /// <summary>
      /// FancyScrollView 기반 뷰모델 클래스
      /// </summary>
      public abstract class FancyScrollUIViewModel<TCellPresenter>
          : UIViewModel<FancyScrollUIView>,
              IFancyScrollPresenter
          where TCellPresenter : IFancyItemPresenter
      {
          /// <summary>
          /// Created once in the constructor and disposed in OnDestroy; it is the list object
          /// passed to every RefreshData call.
          /// </summary>
          private DummyList _dummyList;

          public abstract int ItemCount { get; }

          public abstract void OnCellUpdate(TCellPresenter childPresenter);

          /// <summary>
          /// Pads the displayed count up to the view's visible capacity, so 3 items with 8 visible
          /// slots gives 8, while 20 items gives 20; without a view it is just ItemCount.
          /// </summary>
          public virtual int GetDisplayItemCount()
          {
              return Mathf.Max(_view ? _view.MaxVisibleItemCount : 0, ItemCount);
          }

          public int GetDataCount() => ItemCount;

          public ScrollDirection ScrollDirection
              => _view ? _view.ScrollDirection : ScrollDirection.Vertical;

          public Scroller Scroller => _view ? _view.Scroller : null;

          public int SelectedIndex
          {
              get => _view.SelectedIndex;
              set
              {
                  Debug.LogWarning("[FancyScrollUIViewModel] ScrollTo에 건네줄 값을 전역 설정으로 이전해야 합니다.");
                  // Each assignment also logs the warning above, then animates to the index over
                  // 0.12 with OutQuad easing rather than jumping.
                  _view.ScrollTo(value, 0.12f, EasingCore.Ease.OutQuad);
              }
          }

          public bool DisableIndexNavigation
          {
              get => _view && _view.DisableIndexNavigation;
              set
              {
                  if (!_view) return;
                  _view.DisableIndexNavigation = value;
              }
          }

          public bool IsSelected => _view && _view.IsSelected;

          public float ItemStartSpacing
          {
              get => _view ? _view.ItemStartSpacing : 0;
              set
              {
                  if (!_view) return;
                  _view.ItemStartSpacing = value;
              }
          }

          public float ItemEndSpacing
          {
              get => _view ? _view.ItemEndSpacing : 0;
              set
              {
                  if (!_view) return;
                  _view.ItemEndSpacing = value;
              }
          }

          public float ItemSpacing
          {
              get => _view ? _view.ItemSpacing : 0;
              set
              {
                  if (!_view) return;
                  _view.ItemSpacing = value;
              }
          }

          /// <summary>
          /// Falls back to 0.5 when no view is attached.
          /// </summary>
          public float ScrollAlignmentHalfOffset
              => _view ? _view.ScrollAlignmentHalfOffset : 0.5f;

          public FancyScrollUIViewModel()
          {
              // Method groups are passed instead of values, so the list reads the current counts
              // each time it asks rather than those at construction.
              _dummyList = new DummyList(GetDisplayItemCount, GetDataCount);
          }

          protected override void BindViews()
          {
              if (!_view)
              {
                  Debug.LogError("[FancyScrollUIViewModel] 뷰가 할당되지 않았습니다.");
                  enabled = false;
                  return;
              }

              // The context link is set before events are bound and the first refresh runs, so
              // cells built during that refresh can reach this presenter.
              _view.GetContext().AbstractedParentPresenter = this;

              _view.BindEvents(
                  View_OnRequestRefresh,
                  View_OnMove,
                  View_OnCursorMove,
                  View_OnSelect,
                  View_OnDeselect,
                  View_OnSelectionChanged,
                  View_OnSubmit);

              // The initial refresh keeps the current index and jumps without animation.
              RefreshViewData(true, true);
          }

          protected override void UnbindViews()
          {
              if (!_view) return;

              // Clears the context link so cells no longer reach this presenter after unbinding.
              _view.GetContext().AbstractedParentPresenter = null;

              _view.UnbindEvents(
                  View_OnRequestRefresh,
                  View_OnMove,
                  View_OnCursorMove,
                  View_OnSelect,
                  View_OnDeselect,
                  View_OnSelectionChanged,
                  View_OnSubmit);
          }


          /// <summary>
          /// Requests from the view rebuild without keeping the index unless asked, and always
          /// jump.
          /// </summary>
          void View_OnRequestRefresh(bool keepCurrentIndex = false)
              => RefreshViewData(keepCurrentIndex);


          void View_OnMove(FancyScrollUIView sender, AxisEventData eventData)
              => OnMove(eventData.moveDir);

          void View_OnCursorMove(FancyScrollUIView sender, AxisEventData eventData)
              => OnCursorMove(eventData.moveDir);

          void View_OnSelect(FancyScrollUIView sender, BaseEventData eventData)
              => OnSelect();

          void View_OnDeselect(FancyScrollUIView sender, BaseEventData eventData)
              => OnDeselect();

          void View_OnSelectionChanged(FancyScrollUIView sender, int selectedIndex)
              => OnSelectionChanged(selectedIndex);

          void View_OnSubmit(FancyScrollUIView sender, BaseEventData eventData)
              => OnSubmitItem();

          /// <summary>
          /// Default hooks are empty; subclasses override only the events they handle.
          /// </summary>
          protected virtual void OnSubmitItem() { }

          protected virtual void OnMove(MoveDirection moveDirection) { }

          protected virtual void OnCursorMove(MoveDirection moveDirection) { }

          protected virtual void OnSelect() { }

          protected virtual void OnDeselect() { }

          protected virtual void OnSelectionChanged(int selectedIndex) { }

          protected virtual void OnDestroy()
          {
              if (_view) _view.GetContext().AbstractedParentPresenter = null;
              // The null-conditional plus the following null assignment mean a later call skips
              // disposal.
              _dummyList?.Dispose();
              _dummyList = null;
          }

          /// <summary>
          /// The Button attribute exposes this refresh in the inspector with its default arguments.
          /// </summary>
          [Button("스크롤 뷰 갱신 (Refresh Scroll View)")]
          protected virtual void RefreshViewData(bool keepCurrentIndex = false, bool jump = true)
              => _view.RefreshData(_dummyList, keepCurrentIndex, jump);

          /// <summary>
          /// Moves straight to the index through the view, with no animation.
          /// </summary>
          public void JumpTo(int index) => _view.JumpTo(index);
      }
  }
