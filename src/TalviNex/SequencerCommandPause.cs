/*
 * Pauses input, time or both, recording who asked. The requester is the last started conversation
 * and its current entry id, or "Timeline" when no conversation is active.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;


namespace TalviNex
{
    public class SequencerCommandPause : SequencerCommand
    {
        void Awake()
        {
            var parameters = GetParameters();
            PauseType pauseType = PauseType.None;

            // Flags are chosen by substring match. An empty parameter string sets both flags, and
            // "input,time" also sets both.
            if (string.IsNullOrEmpty(parameters) || parameters.Contains("input"))
            {
                pauseType |= PauseType.InputPause;
            }

            if (string.IsNullOrEmpty(parameters) || parameters.Contains("time"))
            {
                pauseType |= PauseType.TimePause;
            }

            string executorID;
            string executorName;
            // The entry id identifies the requester while a conversation runs. Without a
            // conversation, the name stays empty.
            if (DialogueManager.isConversationActive)
            {
                executorName = DialogueManager.lastConversationStarted;
                executorID = DialogueManager.CurrentConversationState.subtitle.dialogueEntry.id.ToString();
            }
            else
            {
                executorID = "Timeline";
                executorName = string.Empty;
            }
            PauseController.Pause(pauseType, new PauseResumeExecuteInfo(executorID, executorName));

            Stop();
        }

    }

}
