using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;

namespace TalviNex.UI.Quest.ViewModels
{
    /// <summary>
    /// One row of the keyword list, filled from a keyword; selecting it shows the keyword in the information view.
    /// </summary>
    public interface IKeywordListItemPresenter : IFancyItemPresenter
    {
        void UpdateFromModel(KeywordData data, KeywordInformationView informationView, QuestPageUIViewModel questPageViewModel);
    }
}
