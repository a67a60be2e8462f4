/*
 * Pairs unlock-condition item models with their row view models through the generic list
 * container. Its data-update, item-added and item-removed hooks are empty, so rows get no wiring
 * or cleanup beyond the base container's.
 */
using TalviNex.UI.Core.UVMP.Components;

namespace TalviNex.UI.Quest.ViewModels
{
    /// <summary>
    /// List container for the unlock conditions of a locked quest.
    /// </summary>
    public class QuestUnlockConditionListContainerUIViewModel : ListContainerUIViewModel<
        QuestUnlockConditionListContainerItemModel,
        QuestUnlockConditionListContainerItemUIViewModel>
    {
        protected override void OnUpdateData()
        {
        }

        protected override void OnItemAdded(QuestUnlockConditionListContainerItemUIViewModel itemViewModel)
        {
        }

        protected override void OnItemRemoved(QuestUnlockConditionListContainerItemUIViewModel itemViewModel)
        {
        }
    }
}
