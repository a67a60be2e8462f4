using System;
using System.Collections.Generic;

namespace TalviNex
{
    /// <summary>
    /// Today's chit-chat of each actor: the dialogue entry picked for it, by actor ID (saved by SelectedChitChatSaver).
    /// </summary>
    public static class ChitChatSelectManager
    {
        internal static Dictionary<string, SelectedDialogueEntryInfo> _selectedDialogueEntryInfoDictionary = new Dictionary<string, SelectedDialogueEntryInfo>();

        [Serializable]
        public class SelectedDialogueEntryInfo
        {
            public string ConversationTitle;
            public int DialogueEntryID;
        }
    }
}
