// Stand-in for PixelCrushers.DialogueSystem.DialogueDatabase (Dialogue System): actors, variables, keywords and conversations.
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class DialogueDatabase : ScriptableObject
    {
        public List<Actor> actors = new List<Actor>();
        public List<Variable> variables = new List<Variable>();
        public List<Keyword> keywords = new List<Keyword>();
        public List<Conversation> conversations = new List<Conversation>();

        public Actor GetActor(int id) => actors.Find(x => x.id == id);
        public Actor GetActor(string actorName) => actors.Find(x => x.Name == actorName);
        public Keyword GetKeyword(int id) => keywords.Find(x => x.id == id);
        public Keyword GetKeyword(string keywordName) => keywords.Find(x => x.Name == keywordName);
        public Conversation GetConversation(int id) => conversations.Find(x => x.id == id);
        public Conversation GetConversation(string conversationTitle) => conversations.Find(x => x.Title == conversationTitle);
        public DialogueEntry GetDialogueEntry(int conversationID, int dialogueEntryID) => GetConversation(conversationID)?.GetDialogueEntry(dialogueEntryID);
        public DialogueEntry GetDialogueEntry(Link link) => link == null ? null : GetDialogueEntry(link.destinationConversationID, link.destinationDialogueID);

        public void Add(DialogueDatabase other)
        {
            if (other == null || other == this) return;
            foreach (var a in other.actors) if (GetActor(a.id) == null) actors.Add(a);
            foreach (var v in other.variables) if (!variables.Exists(x => x.id == v.id)) variables.Add(v);
            foreach (var k in other.keywords) if (GetKeyword(k.id) == null) keywords.Add(k);
            foreach (var c in other.conversations) if (GetConversation(c.id) == null) conversations.Add(c);
        }
    }
}
