using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;

namespace TalviNex.UI.Encyclopedia.ViewModels
{
    /// <summary>
    /// The list of a remote encyclopedia page; a row asks it to fill itself when its index changes.
    /// </summary>
    public interface IRemotePageListPresenter : IFancyScrollPresenter
    {
        void OnCellUpdate(IRemotePageListItemPresenter childPresenter);
    }
}
