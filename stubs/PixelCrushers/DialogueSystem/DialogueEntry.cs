// Stand-in for PixelCrushers.DialogueSystem.DialogueEntry (Dialogue System): one node of a conversation.
using System;
using System.Collections.Generic;

namespace PixelCrushers.DialogueSystem
{
    [Serializable]
    public class DialogueEntry
    {
        public int id;
        public List<Field> fields = new List<Field>();
        public int conversationID;
        public bool isRoot;
        public bool isGroup;
        public List<Link> outgoingLinks = new List<Link>();
        public ConditionPriority conditionPriority = ConditionPriority.Normal;
        public string conditionsString = string.Empty;
        public string userScript = string.Empty;
        public string falseConditionAction = "Block";

        public DialogueEntry() { }
        public DialogueEntry(int conversationID, int id, int actorID, int conversantID, string dialogueText, string sequence = "")
        {
            this.conversationID = conversationID;
            this.id = id;
            ActorID = actorID;
            ConversantID = conversantID;
            DialogueText = dialogueText;
            Sequence = sequence;
        }

        string Get(string title) => Field.LookupValue(fields, title) ?? string.Empty;
        void Set(string title, string value, FieldType type = FieldType.Text) => Field.SetValue(fields, title, value, type);

        public string Title { get => Get("Title"); set => Set("Title", value); }
        public int ActorID { get => Field.LookupInt(fields, "Actor"); set => Set("Actor", value.ToString(), FieldType.Actor); }
        public int ConversantID { get => Field.LookupInt(fields, "Conversant"); set => Set("Conversant", value.ToString(), FieldType.Actor); }
        public string DialogueText { get => Get("Dialogue Text"); set => Set("Dialogue Text", value); }
        public string MenuText { get => Get("Menu Text"); set => Set("Menu Text", value); }
        public string Sequence { get => Get("Sequence"); set => Set("Sequence", value); }
        public string currentDialogueText => Field.LookupLocalizedValue(fields, "Dialogue Text") ?? string.Empty;
        public string currentMenuText => Field.LookupLocalizedValue(fields, "Menu Text") ?? string.Empty;
        public string subtitleText => currentDialogueText;
        public string responseButtonText => string.IsNullOrEmpty(currentMenuText) ? currentDialogueText : currentMenuText;
    }
}
