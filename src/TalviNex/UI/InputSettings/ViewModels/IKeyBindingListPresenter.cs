/*
 * Contract for the key binding list presenter, which takes a cell-update call carrying one key
 * binding row presenter.
 */
namespace TalviNex.UI.InputSettings.ViewModels
{
    using Core.UVMP.Shared;
    using Core.UVMP.Shared.FancyScrollView;

    public interface IKeyBindingListPresenter : IFancyScrollPresenter, IFancyPresenter, IPresenter
    {
        void OnCellUpdate(IKeyBindingListItemPresenter childPresenter);
    }
}
