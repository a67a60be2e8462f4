// Stand-in for PixelCrushers.QuestMachine.QuestGiver (Quest Machine): a character's list of quests to offer, and giving them to a quester.
namespace PixelCrushers.QuestMachine
{
    public class QuestGiver : IdentifiableQuestListContainer
    {
        public void GiveQuestToQuester(Quest quest, string questerID = null)
        {
            if (quest == null) return;
            var journal = QuestMachine.GetQuestJournal(questerID);
            if (journal == null) return;
            if (questList.Contains(quest)) questList.Remove(quest);
            var instance = journal.AddQuest(quest);
            instance.SetState(QuestState.Active);
        }
    }
}
