// Stand-in for PixelCrushers.DialogueSystem.Conversation (Dialogue System): a titled graph of dialogue entries.
using System;
using System.Collections.Generic;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public class Conversation : Asset
    {
        public List<DialogueEntry> dialogueEntries = new List<DialogueEntry>();

        public Conversation() { }
        public Conversation(int id, string title, int actorID = 0, int conversantID = 0)
        {
            this.id = id;
            Title = title;
            ActorID = actorID;
            ConversantID = conversantID;
        }

        public string Title { get => LookupValue("Title"); set => Field.SetValue(fields, "Title", value); }
        public int ActorID { get => LookupInt("Actor"); set => Field.SetValue(fields, "Actor", value.ToString(), FieldType.Actor); }
        public int ConversantID { get => LookupInt("Conversant"); set => Field.SetValue(fields, "Conversant", value.ToString(), FieldType.Actor); }

        public DialogueEntry GetDialogueEntry(int dialogueEntryID) => dialogueEntries.Find(e => e.id == dialogueEntryID);
        public DialogueEntry GetDialogueEntry(string title) => dialogueEntries.Find(e => e.Title == title);
        public DialogueEntry GetFirstDialogueEntry() => dialogueEntries.Find(e => e.isRoot) ?? (dialogueEntries.Count > 0 ? dialogueEntries[0] : null);
    }
}
