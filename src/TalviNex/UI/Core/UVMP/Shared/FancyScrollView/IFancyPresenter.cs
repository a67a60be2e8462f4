/*
 * Extends IPresenter with a settable SelectedIndex and a read-only IsSelected flag.
 */
namespace TalviNex.UI.Core.UVMP.Shared.FancyScrollView
{
    public interface IFancyPresenter : IPresenter
    {
        bool IsSelected { get; }

        int SelectedIndex { get; set; }
    }
}
