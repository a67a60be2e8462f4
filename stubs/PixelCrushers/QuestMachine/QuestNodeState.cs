// Stand-in for PixelCrushers.QuestMachine.QuestNodeState (Quest Machine): the state of a quest node.
namespace PixelCrushers.QuestMachine
{
    public enum QuestNodeState { Inactive, Active, True }
}
