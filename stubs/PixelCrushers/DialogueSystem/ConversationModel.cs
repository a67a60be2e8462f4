// Stand-in for PixelCrushers.DialogueSystem.ConversationModel (Dialogue System): walks a conversation's entries, running their Lua scripts and checking link conditions.
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class ConversationModel
    {
        readonly DialogueDatabase m_database;
        readonly Transform m_actor;
        readonly Transform m_conversant;

        public ConversationState firstState { get; private set; }
        public CharacterInfo actorInfo { get; private set; }
        public CharacterInfo conversantInfo { get; private set; }
        public bool hasValidEntry => firstState != null;
        public int conversationID { get; private set; } = -1;

        /// <summary>
        /// This stub ignores allowLuaExceptions and isDialogueEntryValid. In the Dialogue System,
        /// the first lets Lua errors throw and the second is a delegate that can reject entries.
        /// </summary>
        public ConversationModel(DialogueDatabase database, string title, Transform actor, Transform conversant, bool allowLuaExceptions = false, object isDialogueEntryValid = null, int initialDialogueEntryID = -1)
        {
            m_database = database;
            var conversation = database?.GetConversation(title);
            if (conversation == null) return;
            conversationID = conversation.id;
            m_actor = actor;
            m_conversant = conversant;
            actorInfo = GetCharacterInfo(conversation.ActorID, actor);
            conversantInfo = GetCharacterInfo(conversation.ConversantID, conversant);
            DialogueLua.SetVariable("Actor", actorInfo.Name);
            DialogueLua.SetVariable("Conversant", conversantInfo.Name);
            DialogueLua.SetCurrentConversation(conversationID);
            var start = initialDialogueEntryID >= 0 ? conversation.GetDialogueEntry(initialDialogueEntryID) : conversation.GetFirstDialogueEntry();
            if (start != null) firstState = GetState(start);
        }

        public CharacterInfo GetCharacterInfo(int actorID, Transform t = null)
        {
            var actor = m_database?.GetActor(actorID);
            var name = actor?.Name ?? (t != null ? t.name : string.Empty);
            if (t == null && actor != null) t = CharacterInfo.GetRegisteredActorTransform(name);
            var info = new CharacterInfo(actorID, name, t, actor != null && actor.IsPlayer ? CharacterType.PC : CharacterType.NPC);
            if (actor != null) info.Name = actor.localizedName;
            return info;
        }

        public ConversationState GetState(DialogueEntry entry, bool includeLinks = true)
        {
            if (entry == null) return null;
            Lua.Run(entry.userScript, DialogueDebug.logInfo);
            DialogueLua.SetSimStatus(entry, DialogueLua.WasDisplayed);
            var speaker = GetCharacterInfo(entry.ActorID);
            var listener = GetCharacterInfo(entry.ConversantID);
            if (speaker.transform == null && speaker.id == actorInfo?.id) speaker.transform = m_actor;
            if (speaker.transform == null && speaker.id == conversantInfo?.id) speaker.transform = m_conversant;
            if (listener.transform == null && listener.id == conversantInfo?.id) listener.transform = m_conversant;
            if (listener.transform == null && listener.id == actorInfo?.id) listener.transform = m_actor;
            var subtitle = new Subtitle(speaker, listener, new FormattedText(entry.subtitleText), entry.Sequence, entry);
            var npc = new List<Response>();
            var pc = new List<Response>();
            if (includeLinks) EvaluateLinks(entry, npc, pc, new HashSet<DialogueEntry>());
            return new ConversationState(subtitle, npc.ToArray(), pc.ToArray(), entry.isGroup);
        }

        // Links of the highest priority that has any valid destination win, as in the Dialogue System.
        void EvaluateLinks(DialogueEntry entry, List<Response> npc, List<Response> pc, HashSet<DialogueEntry> visited)
        {
            if (!visited.Add(entry)) return;
            for (var priority = ConditionPriority.High; priority >= ConditionPriority.Low; priority--)
            {
                foreach (var link in entry.outgoingLinks)
                {
                    if (link.priority != priority) continue;
                    var destination = m_database.GetDialogueEntry(link);
                    // This stub always skips a destination whose conditions are false, even when
                    // its falseConditionAction is Passthrough. In the Dialogue System, Passthrough
                    // goes on to evaluate that entry's own links.
                    if (destination == null || !Lua.IsTrue(destination.conditionsString, DialogueDebug.logInfo)) continue;
                    if (destination.isGroup)
                    {
                        EvaluateLinks(destination, npc, pc, visited);
                        continue;
                    }
                    var isPC = m_database.GetActor(destination.ActorID)?.IsPlayer ?? false;
                    if (isPC)
                    {
                        DialogueLua.SetSimStatus(destination, DialogueLua.WasOffered);
                        pc.Add(new Response(new FormattedText(destination.responseButtonText), destination));
                    }
                    else npc.Add(new Response(new FormattedText(destination.subtitleText), destination));
                }
                if (npc.Count > 0 || pc.Count > 0) return;
            }
        }

        public int GetConversationID(ConversationState state) =>
            state?.subtitle?.dialogueEntry != null ? state.subtitle.dialogueEntry.conversationID : conversationID;
    }
}
