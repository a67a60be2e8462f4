/*
 * Decides whether a Dialogue System conversation has a startable branch. It collects the entries
 * linked from entries titled In and drops those titled Check_Quest_Complete. It returns true as
 * soon as one of them has a Lua condition string that evaluates true. Entry lists are built once
 * per title and cached in a static dictionary. That dictionary is emptied at subsystem
 * registration, so a new run starts with an empty cache.
 */
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex.Utility
{
    public static class ConversationConditionChecker
    {
        // key: conversation.Title
        // value: entry List of Entry Title="In"
        private static readonly Dictionary<string, IReadOnlyList<DialogueEntry>> _dialogueEntryDictionary = new();

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        static void Initialize() // 1. Called in Runtime or Editor
        {
            _dialogueEntryDictionary.Clear();
        }

        /// <summary>
        /// A null or empty condition counts as false, so an entry without conditions never makes a
        /// conversation startable.
        /// </summary>
        private static bool LuaConditionsAreTrue(string luaCondition)
        {
            return !string.IsNullOrEmpty(luaCondition) &&
                   Lua.IsTrue(luaCondition, DialogueDebug.logInfo);
        }

        public static bool CheckAnySuccessQuestConversationCondition(string conversationTitle)
        {
            // A failed lookup stores null under the title as well, so TryGetValue succeeds next
            // time and the error is logged only once per title until the cache is cleared.
            if (!_dialogueEntryDictionary.TryGetValue(conversationTitle, out var dialogueEntries))
            {
                dialogueEntries = GetQuestEntries(conversationTitle);
                _dialogueEntryDictionary.TryAdd(conversationTitle, dialogueEntries);
            }

            // Null means the lookup failed, and the method falls through to the not-startable
            // result.
            if (dialogueEntries != null)
            {
                foreach (var dialogueEntry in dialogueEntries)
                {
                    if (LuaConditionsAreTrue(dialogueEntry.conditionsString))
                    {
                        Debug.Log($"[ConversationConditionChecker] {conversationTitle} 의 시작 가능 대화 : {dialogueEntry.Title}");
                        return true;
                    }
                }
            }

            Debug.Log($"[ConversationConditionChecker] {conversationTitle} 은 시작 가능한 대화가 없습니다.");
            return false;
        }

        private static IReadOnlyList<DialogueEntry> GetQuestEntries(string conversationTitle)
        {
            Conversation conversation = DialogueManager.DatabaseManager.MasterDatabase.GetConversation(conversationTitle);
            if (conversation == null)
            {
                Debug.LogError($"[ConversationConditionChecker] {conversationTitle} 를 Title로 가진 대화가 존재하지 않습니다.");
                return null;
            }

            // Several In entries are allowed; outgoing links are gathered from all of them.
            var inEntries = conversation.dialogueEntries.Where(e => e.Title == "In");
            if (!inEntries.Any())
            {
                Debug.LogError($"[ConversationConditionChecker] {conversationTitle} 내부에 In 을 Title로 가진 Entry가 존재하지 않습니다.");
                return null;
            }

            var links = inEntries.SelectMany(entry => entry.outgoingLinks);
            if (!links.Any())
            {
                Debug.LogError($"[ConversationConditionChecker] {conversationTitle} 내부의 In Entry와 연결된 대화가 존재하지 않습니다.");
                return null;
            }

            // Links into another conversation are left out: their IDs would be looked up in this one.
            var entries = links.Where(link => link.destinationConversationID == conversation.id)
                .Select(link => conversation.GetDialogueEntry(link.destinationDialogueID)).Where(entry => entry != null);
            // An error here means no link target was found in this conversation.
            if (!entries.Any())
            {
                Debug.LogError($"[ConversationConditionChecker] {conversationTitle} 내부의 In Entry와 연결된 ID 목록과 실제 연결된 퀘스트가 같은 대화 안에 존재하지 않습니다.");
                return null;
            }

            // The Check_Quest_Complete filter runs after the emptiness check. If it removes every
            // entry, the result is an empty list rather than null, and the check then returns
            // false without logging an error.
            return entries.Where(entry => entry.Title != "Check_Quest_Complete").ToList();
        }
    }
}
