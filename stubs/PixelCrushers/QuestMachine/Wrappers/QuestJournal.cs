// Stand-in for PixelCrushers.QuestMachine.Wrappers.QuestJournal (Quest Machine): the quest journal component as placed in scenes.
namespace PixelCrushers.QuestMachine.Wrappers
{
    public class QuestJournal : PixelCrushers.QuestMachine.QuestJournal
    {
    }
}
