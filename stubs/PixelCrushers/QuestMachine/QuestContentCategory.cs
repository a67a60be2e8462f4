// Stand-in for PixelCrushers.QuestMachine.QuestContentCategory (Quest Machine): where a piece of quest content is shown.
namespace PixelCrushers.QuestMachine
{
    public enum QuestContentCategory { Dialogue, Journal, HUD, Alert, Message }
}
