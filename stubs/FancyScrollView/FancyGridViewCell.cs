// Stand-in for FancyScrollView.FancyGridViewCell (FancyScrollView): a cell placed in its row or column of a FancyGridView.
using UnityEngine;

namespace FancyScrollView
{
    public abstract class FancyGridViewCell<TItemData, TContext> : FancyScrollRectCell<TItemData, TContext> where TContext : class, IFancyGridViewContext, new()
    {
        protected override void UpdatePosition(float normalizedPosition, float localPosition)
        {
            var cellSize = Context.GetCellSize();
            var spacing = Context.GetStartAxisSpacing();
            var groupCount = Context.GetGroupCount();
            var indexInGroup = Index % groupCount;
            var positionInGroup = (cellSize + spacing) * (indexInGroup - (groupCount - 1) * 0.5f);
            transform.localPosition = Context.ScrollDirection == ScrollDirection.Horizontal
                ? new Vector3(-localPosition, -positionInGroup, 0)
                : new Vector3(positionInGroup, localPosition, 0);
        }
    }
}
