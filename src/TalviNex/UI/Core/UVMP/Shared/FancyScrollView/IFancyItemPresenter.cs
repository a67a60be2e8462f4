/*
 * Extends IPresenter for one item, adding a read-only Index and a ClearContent method.
 */
namespace TalviNex.UI.Core.UVMP.Shared.FancyScrollView
{
    public interface IFancyItemPresenter : IPresenter
    {
        int Index { get; }

        void ClearContent();
    }
}
