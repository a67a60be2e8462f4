// Stand-in for PixelCrushers.QuestMachine.QuestAction (Quest Machine): an action run when a quest or node enters a state.
namespace PixelCrushers.QuestMachine
{
    public abstract class QuestAction : QuestSubasset
    {
        public virtual void Execute() { }
    }
}
