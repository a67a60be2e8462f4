// Stand-in for FancyScrollView.FancyScrollRectCell (FancyScrollView): a cell placed along the scroll axis of a FancyScrollRect.
using UnityEngine;

namespace FancyScrollView
{
    public abstract class FancyScrollRectCell<TItemData, TContext> : FancyCell<TItemData, TContext> where TContext : class, IFancyScrollRectContext, new()
    {
        public override void UpdatePosition(float position)
        {
            var (scrollSize, reuseMargin) = Context.CalculateScrollSize();
            var normalizedPosition = (Mathf.Lerp(0f, scrollSize, position) - reuseMargin) / (scrollSize - reuseMargin * 2f);
            var start = 0.5f * scrollSize;
            UpdatePosition(normalizedPosition, Mathf.Lerp(start, -start, position));
        }

        protected virtual void UpdatePosition(float normalizedPosition, float localPosition)
        {
            transform.localPosition = Context.ScrollDirection == ScrollDirection.Horizontal
                ? new Vector3(-localPosition, 0, 0)
                : new Vector3(0, localPosition, 0);
        }
    }
}
