using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The small talk each villager offers today: one dialogue entry per actor, picked anew every day by the
    /// ChitChatSelector and saved (SelectedChitChatSaver). Conversations ask for it from Lua.
    /// </summary>
    public static class ChitChatSelectManager
    {
        [Serializable]
        public class SelectedDialogueEntryInfo
        {
            public string ConversationTitle;
            public int DialogueEntryID;

            public SelectedDialogueEntryInfo()
            {
            }

            public SelectedDialogueEntryInfo(string conversationTitle, int dialogueEntryID)
            {
                ConversationTitle = conversationTitle;
                DialogueEntryID = dialogueEntryID;
            }
        }

        /// <summary>
        /// Actor name to today's entry. Replaced as a whole by the saver on load.
        /// </summary>
        public static Dictionary<string, SelectedDialogueEntryInfo> _selectedDialogueEntryInfoDictionary =
            new Dictionary<string, SelectedDialogueEntryInfo>();

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _selectedDialogueEntryInfoDictionary = new Dictionary<string, SelectedDialogueEntryInfo>();
        }

        public static void SetSelected(string actorName, SelectedDialogueEntryInfo info)
        {
            if (string.IsNullOrEmpty(actorName))
                return;

            _selectedDialogueEntryInfoDictionary ??= new Dictionary<string, SelectedDialogueEntryInfo>();
            _selectedDialogueEntryInfoDictionary[actorName] = info;
        }

        public static bool TryGetSelected(string actorName, out SelectedDialogueEntryInfo info)
        {
            info = null;
            return actorName != null && _selectedDialogueEntryInfoDictionary != null
                && _selectedDialogueEntryInfoDictionary.TryGetValue(actorName, out info) && info != null;
        }

        /// <summary>
        /// Today's small-talk entry ID of the actor; -1 when none was picked.
        /// </summary>
        [LuaMethod("GetTodayChitChatEntryID", "오늘 선택된 잡담 대화 항목 ID를 반환합니다. (actorName)")]
        public static double GetTodayChitChatEntryID(string actorName)
        {
            return TryGetSelected(actorName, out var info) ? info.DialogueEntryID : -1;
        }
    }
}
