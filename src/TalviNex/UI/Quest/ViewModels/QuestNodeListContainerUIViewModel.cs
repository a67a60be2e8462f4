/*
 * Binds QuestNodeListContainerItemModel data to QuestNodeListContainerItemUIViewModel rows and
 * adds nothing on data updates or when items are added or removed.
 */
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.Quest.ViewModels
{
    public class
        QuestNodeListContainerUIViewModel : ListContainerUIViewModel<
            QuestNodeListContainerItemModel,
            QuestNodeListContainerItemUIViewModel>
    {
        protected override void OnUpdateData()
        {
        }

        protected override void OnItemAdded(QuestNodeListContainerItemUIViewModel itemViewModel)
        {
        }

        protected override void OnItemRemoved(QuestNodeListContainerItemUIViewModel itemViewModel)
        {
        }
    }
}
