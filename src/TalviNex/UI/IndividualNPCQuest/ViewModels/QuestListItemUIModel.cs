/*
 * Plain data for one quest row, filled by the caller and read by the row, list and preview view
 * models.
 */
namespace TalviNex.UI.IndividualNPCQuest.ViewModels
{
    public class QuestListItemUIModel
    {

        public string ID;
        public string Name;
        public string Summary;
        public QuestDataState QuestDataState;
        public QuestType Type;
        public string Conversation;
        public int ConversationEntryID;
        public bool IsNewQuest;

    }
}
