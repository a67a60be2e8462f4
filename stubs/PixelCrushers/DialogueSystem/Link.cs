// Stand-in for PixelCrushers.DialogueSystem.Link (Dialogue System): a link from one dialogue entry to another.
using System;

namespace PixelCrushers.DialogueSystem
{
    public enum ConditionPriority { Low, BelowNormal, Normal, AboveNormal, High }

    [Serializable]
    public class Link
    {
        public int originConversationID;
        public int originDialogueID;
        public int destinationConversationID;
        public int destinationDialogueID;
        public bool isConnector;
        public ConditionPriority priority = ConditionPriority.Normal;

        public Link() { }
        public Link(int originConversationID, int originDialogueID, int destinationConversationID, int destinationDialogueID)
        {
            this.originConversationID = originConversationID;
            this.originDialogueID = originDialogueID;
            this.destinationConversationID = destinationConversationID;
            this.destinationDialogueID = destinationDialogueID;
        }
    }
}
