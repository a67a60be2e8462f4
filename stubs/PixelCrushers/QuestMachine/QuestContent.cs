// Stand-in for PixelCrushers.QuestMachine.QuestContent (Quest Machine): a piece of text or media a quest shows.
namespace PixelCrushers.QuestMachine
{
    public abstract class QuestContent : QuestSubasset
    {
        public virtual string originalText => string.Empty;
        public virtual string runtimeText => originalText;
    }
}
