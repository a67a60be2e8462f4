/*
 * Turns the dialogue panel off through DialoguePanelController and ends the command in the same
 * call.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    // 대화창 off
    public class SequencerCommandHideDialoguePanel : SequencerCommand
    {
        void Awake()
        {
            DialoguePanelController.SetDialoguePanel(false);
            Stop();
        }
    }

}
