// Stand-in for FancyScrollView.FancyGridView (FancyScrollView): a FancyScrollRect whose rows are groups of cells built from a cell template.
using System;
using System.Collections.Generic;
using System.Linq;
using EasingCore;
using UnityEngine;

namespace FancyScrollView
{
    public abstract class FancyGridView<TItemData, TContext> : FancyScrollRect<TItemData[], TContext> where TContext : class, IFancyGridViewContext, new()
    {
        protected abstract class DefaultCellGroup : FancyCellGroup<TItemData, TContext> { }

        [SerializeField] protected float startAxisSpacing = 0f;
        [SerializeField] protected int startAxisCellCount = 4;
        [SerializeField] protected Vector2 cellSize = new Vector2(100f, 100f);

        GameObject cellGroupTemplate;

        protected sealed override GameObject CellPrefab => cellGroupTemplate;
        protected override float CellSize => Scroller.ScrollDirection == ScrollDirection.Horizontal ? cellSize.x : cellSize.y;
        public int DataCount { get; private set; }

        protected override void Initialize()
        {
            base.Initialize();
            Context.ScrollDirection = Scroller.ScrollDirection;
            Context.GetGroupCount = () => startAxisCellCount;
            Context.GetStartAxisSpacing = () => startAxisSpacing;
            Context.GetCellSize = () => Scroller.ScrollDirection == ScrollDirection.Horizontal ? cellSize.y : cellSize.x;
            SetupCellTemplate();
        }

        protected abstract void SetupCellTemplate();

        protected virtual void Setup<TGroup>(FancyCell<TItemData, TContext> cellTemplate) where TGroup : FancyCell<TItemData[], TContext>
        {
            Context.CellTemplate = cellTemplate.gameObject;
            cellGroupTemplate = new GameObject("Group").AddComponent<TGroup>().gameObject;
            cellGroupTemplate.transform.SetParent(cellContainer, false);
            cellGroupTemplate.SetActive(false);
        }

        public virtual void UpdateContents(IList<TItemData> items)
        {
            DataCount = items.Count;
            var groups = items.Select((item, index) => (item, index))
                .GroupBy(x => x.index / startAxisCellCount, x => x.item)
                .Select(g => g.ToArray())
                .ToArray();
            UpdateContents(groups);
        }

        protected override void JumpTo(int itemIndex, float alignment = 0.5f) => base.JumpTo(itemIndex / startAxisCellCount, alignment);

        protected override void ScrollTo(int itemIndex, float duration, float alignment = 0.5f, Action onComplete = null) =>
            base.ScrollTo(itemIndex / startAxisCellCount, duration, alignment, onComplete);

        protected override void ScrollTo(int itemIndex, float duration, Ease easing, float alignment = 0.5f, Action onComplete = null) =>
            base.ScrollTo(itemIndex / startAxisCellCount, duration, easing, alignment, onComplete);
    }
}
