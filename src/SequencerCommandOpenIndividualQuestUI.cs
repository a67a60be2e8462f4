/*
 * A Dialogue System sequencer command that opens the individual NPC quest page on the DefaultUI
 * root for the NPC named in its first parameter. It ends in Awake, so it does not run across
 * frames.
 */
using UnityEngine;

using PixelCrushers.DialogueSystem.SequencerCommands;
using PixelCrushers.DialogueSystem;

using TalviNex;
using TalviNex.UI.IndividualNPCQuest.Views;

public class SequencerCommandOpenIndividualQuestUI : SequencerCommand
{
    private void Awake()
    {
        var npcName = this.GetParameter(0);

        if (string.IsNullOrEmpty(npcName))
        {
            // With no name given, it reads the Target field of the current conversation as an
            // actor ID and uses that actor's Name.
            var currentConversationID = DialogueManager.CurrentConversationState.subtitle.dialogueEntry.conversationID;
            var targetID = Field.LookupInt(DialogueManager.masterDatabase.GetConversation(currentConversationID).fields, "Target");
            npcName = DialogueManager.masterDatabase.GetActor(targetID).Name;
        }

        var viewData = new IndividualNPCQuestPageUIData(npcName);
        UIManager.GetRootUI("DefaultUI").Open<IndividualNPCQuestPageUIView>(viewData);

        Stop();
    }
}
