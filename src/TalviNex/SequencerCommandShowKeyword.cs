/*
 * Shows a keyword through DialogueController for the key in the first parameter. When the key is
 * empty, it falls back to the name of the actor speaking the current dialogue entry, looked up in
 * the master database. The command stops immediately.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    public class SequencerCommandShowKeyword : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        public void Awake()
        {
            string key = GetParameter(0);
            if (string.IsNullOrEmpty(key))
            {
                var actorID = DialogueManager.currentConversationState.subtitle.dialogueEntry.ActorID;
                var actor = DialogueManager.masterDatabase.GetActor(actorID);
                key = actor.Name;
            }

            DialogueController.Instance.Show(key);
            Stop();
        }
    }
}
