using UnityEngine.Localization;

namespace TalviNex.UI.Quest.ViewModels
{
    /// <summary>
    /// One condition of a locked quest and whether it is met.
    /// </summary>
    public class QuestUnlockConditionListContainerItemModel
    {
        public LocalizedString ConditionText;
        public bool IsUnlock;
    }
}
