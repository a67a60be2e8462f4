using PixelCrushers.QuestMachine;

namespace TalviNex
{
    /// <summary>
    /// A body paragraph of quest text that is built when shown (e.g. from the quest's delivery data) rather than
    /// written in the quest.
    /// </summary>
    public abstract class BaseBodyTextQuestContent : QuestContent
    {
        public abstract string Text { get; }

        public override string originalText => Text;
    }
}
