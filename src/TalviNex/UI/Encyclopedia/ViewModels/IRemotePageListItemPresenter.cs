using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;

namespace TalviNex.UI.Encyclopedia.ViewModels
{
    /// <summary>
    /// One row of a remote encyclopedia page's list, filled from an encyclopedia entry.
    /// </summary>
    public interface IRemotePageListItemPresenter : IFancyItemPresenter
    {
        string ID { get; }
        int DataIndex { get; set; }
        bool IsUnlocked { get; }
        bool IsNotified { get; }

        void UpdateFromModel(IEncyclopediaContentModelSchema model);
    }
}
