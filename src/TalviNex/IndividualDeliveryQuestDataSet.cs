using System;

namespace TalviNex
{
    /// <summary>
    /// Per-character record of the potion delivery requests the character has given, which of them were read,
    /// and whether the character's requests have been set up by its conversation.
    /// </summary>
    [Serializable]
    public class IndividualDeliveryQuestDataSet : QuestDataSet
    {
        public bool IsInitialized;

        public IndividualDeliveryQuestDataSet(string npcName)
        {
            NPCName = npcName;
        }
    }
}
