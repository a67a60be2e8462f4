// Stand-in for PixelCrushers.QuestMachine.QuestState (Quest Machine): the state of a quest.
namespace PixelCrushers.QuestMachine
{
    public enum QuestState { WaitingToStart, Active, Successful, Failed, Abandoned, Disabled }
}
