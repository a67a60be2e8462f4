// Stand-in for PixelCrushers.QuestMachine.QuestNodeType (Quest Machine): what a quest node does when it becomes active.
namespace PixelCrushers.QuestMachine
{
    public enum QuestNodeType { Start, Success, Failure, Passthrough, Condition }
}
