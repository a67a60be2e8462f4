// Stand-in for PixelCrushers.QuestMachine.ConditionCountMode (Quest Machine): how many conditions of a set must be true.
namespace PixelCrushers.QuestMachine
{
    public enum ConditionCountMode { All, Any, AtLeast }
}
