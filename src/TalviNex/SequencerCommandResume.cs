/*
 * Resumes input, time or both, recording who asked. The requester is the last started conversation
 * and its current entry id, or "Timeline" when no conversation is active.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;


namespace TalviNex
{
    public class SequencerCommandResume : SequencerCommand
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
            // The resume uses the same requester scheme as the Pause command, so the two stay in
            // step.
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
            PauseController.Resume(pauseType, new PauseResumeExecuteInfo(executorID, executorName));

            Stop();
        }

    }

}
