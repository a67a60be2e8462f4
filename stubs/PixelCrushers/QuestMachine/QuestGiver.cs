// Stand-in for PixelCrushers.QuestMachine.QuestGiver (Quest Machine): a character's list of quests to offer.
namespace PixelCrushers.QuestMachine
{
    public class QuestGiver : IdentifiableQuestListContainer
    {
    }
}
