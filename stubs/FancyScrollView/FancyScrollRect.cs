// Stand-in for FancyScrollView.FancyScrollRect (FancyScrollView): a FancyScrollView driven by a Scroller, with cell size, spacing and padding.
using System;
using System.Collections.Generic;
using EasingCore;
using UnityEngine;

namespace FancyScrollView
{
    [RequireComponent(typeof(Scroller))]
    public abstract class FancyScrollRect<TItemData, TContext> : FancyScrollView<TItemData, TContext> where TContext : class, IFancyScrollRectContext, new()
    {
        [SerializeField] protected float reuseCellMarginCount = 0f;
        [SerializeField] protected float paddingHead = 0f;
        [SerializeField] protected float paddingTail = 0f;
        [SerializeField] protected float spacing = 0f;

        protected abstract float CellSize { get; }
        protected virtual bool Scrollable => MaxScrollPosition > 0f;

        Scroller cachedScroller;
        protected Scroller Scroller => cachedScroller != null ? cachedScroller : cachedScroller = GetComponent<Scroller>();

        float ScrollLength => 1f / Mathf.Max(cellInterval, 1e-2f) - 1f;
        float ViewportLength => ScrollLength - reuseCellMarginCount * 2f;
        float PaddingHeadLength => (paddingHead - spacing * 0.5f) / (CellSize + spacing);
        float MaxScrollPosition => ItemsSource.Count - ScrollLength + reuseCellMarginCount * 2f + (paddingHead + paddingTail - spacing) / (CellSize + spacing);

        protected override void Initialize()
        {
            base.Initialize();
            Context.ScrollDirection = Scroller.ScrollDirection;
            Context.CalculateScrollSize = () =>
            {
                var interval = CellSize + spacing;
                var reuseMargin = interval * reuseCellMarginCount;
                return (Scroller.ViewportSize + interval + reuseMargin * 2f, reuseMargin);
            };
            AdjustCellIntervalAndScrollOffset();
            Scroller.OnValueChanged(OnScrollerValueChanged);
        }

        /// <summary>
        /// Only positions the cells; FancyScrollView also shrinks its scrollbar handle while the
        /// position overshoots either end of the list.
        /// </summary>
        void OnScrollerValueChanged(float p) => base.UpdatePosition(ToFancyScrollViewPosition(Scrollable ? p : 0f));

        protected override void Refresh()
        {
            AdjustCellIntervalAndScrollOffset();
            RefreshScroller();
            base.Refresh();
        }

        protected override void Relayout()
        {
            AdjustCellIntervalAndScrollOffset();
            RefreshScroller();
            base.Relayout();
        }

        protected override void UpdateContents(IList<TItemData> items)
        {
            AdjustCellIntervalAndScrollOffset();
            base.UpdateContents(items);
            Scroller.SetTotalCount(items.Count);
            RefreshScroller();
        }

        protected new void UpdatePosition(float position) => Scroller.Position = ToScrollerPosition(position, 0.5f);

        protected virtual void JumpTo(int itemIndex, float alignment = 0.5f) => Scroller.Position = ToScrollerPosition(itemIndex, alignment);

        protected virtual void ScrollTo(int index, float duration, float alignment = 0.5f, Action onComplete = null) =>
            Scroller.ScrollTo(ToScrollerPosition(index, alignment), duration, onComplete);

        protected virtual void ScrollTo(int index, float duration, Ease easing, float alignment = 0.5f, Action onComplete = null) =>
            Scroller.ScrollTo(ToScrollerPosition(index, alignment), duration, easing, onComplete);

        protected float ToFancyScrollViewPosition(float position) => position / Mathf.Max(ItemsSource.Count - 1, 1) * MaxScrollPosition - PaddingHeadLength;

        protected float ToScrollerPosition(float position) => (position + PaddingHeadLength) / MaxScrollPosition * Mathf.Max(ItemsSource.Count - 1, 1);

        protected float ToScrollerPosition(float position, float alignment = 0.5f)
        {
            var offset = alignment * (ScrollLength - (1f + reuseCellMarginCount * 2f)) + (1f - alignment - 0.5f) * spacing / (CellSize + spacing);
            return ToScrollerPosition(Mathf.Clamp(position - offset, 0f, MaxScrollPosition));
        }

        void AdjustCellIntervalAndScrollOffset()
        {
            var totalSize = Scroller.ViewportSize + (CellSize + spacing) * (1f + reuseCellMarginCount * 2f);
            if (totalSize <= 0) return;
            cellInterval = (CellSize + spacing) / totalSize;
            scrollOffset = cellInterval * (1f + reuseCellMarginCount);
        }

        /// <summary>
        /// Sets drag, sensitivity and position only; FancyScrollView also shows the Scroller's
        /// scrollbar just when the list can scroll and sizes its handle to the viewport.
        /// </summary>
        void RefreshScroller()
        {
            Scroller.Draggable = Scrollable;
            Scroller.ScrollSensitivity = ToScrollerPosition(ViewportLength - PaddingHeadLength);
            Scroller.Position = ToScrollerPosition(currentPosition);
        }
    }
}
