/*
 * Connects a FancyGridUIView to the grid scroll logic. Initialize stores the view, copies its
 * scroller's direction, and points the group count, start-axis spacing and cell size callbacks at
 * the view's column settings. The read-only properties pass through to the stored view.
 * AbstractedParentPresenter holds a presenter assigned by a caller, and TryGetParentPresenter
 * hands it back under a requested type.
 */
using FancyScrollView;
using System;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using UnityEngine;

namespace TalviNex.UI.Core.UVMP.Components.FancyScrollView
{
    public class FancyGridUIViewContext : IFancyGridViewContext
    {
        //
        // VIEW CALLBACK PROPS
        //
        public ScrollDirection ScrollDirection { get; set; }
        public Func<(float top, float bottom)> CalculateScrollSize { get; set; }
        public GameObject CellTemplate { get; set; }
        public Func<int> GetGroupCount { get; set; }
        public Func<float> GetStartAxisSpacing { get; set; }
        public Func<float> GetCellSize { get; set; }

        public IFancyGridPresenter AbstractedParentPresenter;

        public FancyGridUIView GridView { get; private set; }

        //
        // VIEW RELATED PROPS
        //
        public int SelectedIndex => GridView ? GridView.SelectedIndex : -1;
        /// <summary>
        /// When GridView is unset or destroyed, these report no items, not selected and empty slots
        /// shown.
        /// </summary>
        public int ItemCount => GridView ? GridView.ItemCount : 0;
        public bool IsSelected => GridView ? GridView.IsSelected : false;
        public bool ShowEmptySlot => GridView ? GridView.ShowEmptySlot : true;

        public bool TryGetParentPresenter<TPresenter>(out TPresenter presenter) where TPresenter : IFancyGridPresenter
        {
            presenter = default;

            // The type test also fails when no presenter is assigned, which leaves presenter at
            // its default and returns false.
            if (AbstractedParentPresenter is TPresenter casted)
            {
                presenter = casted;
                return true;
            }

            return false;
        }

        public void Initialize(FancyGridUIView view)
        {
            if (!view)
            {
                throw new ArgumentNullException();
            }

            GridView = view;
            // The callbacks below read GridView each time they run instead of capturing current
            // values, so later column changes on the view are picked up.
            ScrollDirection = GridView.Scroller.ScrollDirection;

            // GetGroupCount
            GetGroupCount = () => 
            {
                return GridView ? GridView.ColumnCount : 0;
            };

            GetStartAxisSpacing = () =>
            {
                return GridView ? GridView.ColumnSpacing : 0;
            };

            GetCellSize = () =>
            {
                return GridView ? GridView.ColumnSize : 0;
            };
        }
    }
}
