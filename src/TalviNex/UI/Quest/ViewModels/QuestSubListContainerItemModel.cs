namespace TalviNex.UI.Quest.ViewModels
{
    /// <summary>
    /// One quest under a chapter of the main quest list: the numbering shown before its title, the quest,
    /// and what selecting it selects.
    /// </summary>
    public class QuestSubListContainerItemModel
    {
        public string Prefix;
        public PixelCrushers.QuestMachine.Quest Quest;
        public ItemSelectedArgs ItemSelectedArgs;
    }
}
