/*
 * Passes the owning scroll view's selection, item count and focus state to item cells, and returns
 * fallback values until a view is bound. The view binds itself through Initialize after base
 * setup, and cells can also look up a typed parent presenter.
 */
using System;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using UnityEngine;
using FancyScrollView;

namespace TalviNex.UI.Core.UVMP.Components.FancyScrollView
{
    public class FancyScrollUIViewContext : IFancyScrollRectContext
    {
        public FancyScrollUIView ScrollView { get; private set; }
        /// <summary>
        /// -1 marks that no view is bound yet.
        /// </summary>
        public int SelectedIndex => (ScrollView) ? ScrollView.SelectedIndex : -1;
        public int ItemCount => (ScrollView) ? ScrollView.ItemCount : 0;
        public bool IsSelected => (ScrollView) ? ScrollView.IsSelected : false;
        public bool ShowEmptySlot => (ScrollView) ? ScrollView.ShowEmptySlot : true;
        public ScrollDirection ScrollDirection { get; set; }
        public Func<(float, float)> CalculateScrollSize { get; set; }

        public IFancyScrollPresenter AbstractedParentPresenter;

        public bool TryGetParentPresenter<TPresenter>(out TPresenter presenter)
            where TPresenter : IFancyScrollPresenter
        {
            presenter = default;

            if (AbstractedParentPresenter is TPresenter p)
            {
                presenter = p;
                return true;
            }

            return false;
        }

        public void Initialize(FancyScrollUIView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException();
            }

            this.ScrollView = view;
        }
    }
}
