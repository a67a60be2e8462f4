/*
 * Contract for the group list presenter: it takes a cell-update call carrying a group item
 * presenter, and updates setters by index.
 */
namespace TalviNex.UI.InputSettings.ViewModels
{
    using Core.UVMP.Shared;
    using Core.UVMP.Shared.FancyScrollView;

    public interface IKeyBindingGroupListPresenter : IFancyScrollPresenter, IFancyPresenter, IPresenter
    {
        void OnCellUpdate(IKeyBindingGroupListItemPresenter childPresenter);
        void UpdateSetters(int index);
    }
}
