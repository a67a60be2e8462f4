// Stand-in for PixelCrushers.QuestMachine.QuestMachineMessages (Quest Machine): the messages quests send through MessageSystem.
namespace PixelCrushers.QuestMachine
{
    public static class QuestMachineMessages
    {
        public const string QuestStateChangedMessage = "Quest State Changed";
        public const string QuestTrackToggleChangedMessage = "Quest Track Toggle Changed";
        public const string RefreshUIsMessage = "Refresh UIs";

        // Values: the node id (null for the quest itself) and the new state.
        public static void QuestStateChanged(object sender, StringField questID, QuestState state) =>
            MessageSystem.SendMessage(sender, QuestStateChangedMessage, StringField.GetStringValue(questID), null, state);

        public static void QuestNodeStateChanged(object sender, StringField questID, StringField questNodeID, QuestNodeState state) =>
            MessageSystem.SendMessage(sender, QuestStateChangedMessage, StringField.GetStringValue(questID), questNodeID, state);
    }
}
