// Stand-in for FancyScrollView.FancyCellGroup (FancyScrollView): one row (or column) of a grid, holding a cell per item of its group.
using System.Linq;
using UnityEngine;

namespace FancyScrollView
{
    public abstract class FancyCellGroup<TItemData, TContext> : FancyCell<TItemData[], TContext> where TContext : class, IFancyCellGroupContext, new()
    {
        protected virtual FancyCell<TItemData, TContext>[] Cells { get; private set; }

        protected virtual FancyCell<TItemData, TContext>[] InstantiateCells() =>
            Enumerable.Range(0, Context.GetGroupCount())
                .Select(_ => Instantiate(Context.CellTemplate, transform))
                .Select(x => x.GetComponent<FancyCell<TItemData, TContext>>())
                .ToArray();

        public override void Initialize()
        {
            Cells = InstantiateCells();
            foreach (var cell in Cells)
            {
                cell.SetContext(Context);
                cell.Initialize();
            }
        }

        public override void UpdateContent(TItemData[] contents)
        {
            var firstCellIndex = Index * Context.GetGroupCount();
            for (var i = 0; i < Cells.Length; i++)
            {
                Cells[i].Index = i + firstCellIndex;
                Cells[i].SetVisible(i < contents.Length);
                if (Cells[i].IsVisible) Cells[i].UpdateContent(contents[i]);
            }
        }

        public override void UpdatePosition(float position)
        {
            foreach (var cell in Cells) cell.UpdatePosition(position);
        }
    }
}
