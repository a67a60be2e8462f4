namespace TalviNex.UI.Quest.ViewModels
{
    /// <summary>
    /// What the quest detail page opens on: the quest, by ID.
    /// </summary>
    public class QuestDetailPageItemModel
    {
        public string QuestId;
    }
}
