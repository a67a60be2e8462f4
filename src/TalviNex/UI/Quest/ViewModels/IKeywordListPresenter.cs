using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;

namespace TalviNex.UI.Quest.ViewModels
{
    /// <summary>
    /// The keyword list; a row asks it to fill itself when its index changes.
    /// </summary>
    public interface IKeywordListPresenter : IFancyScrollPresenter
    {
        void OnCellUpdate(IKeywordListItemPresenter childPresenter);
    }
}
