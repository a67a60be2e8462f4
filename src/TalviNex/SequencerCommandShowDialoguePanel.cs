/*
 * Turns the dialogue panel on through DialoguePanelController and ends the command in the same
 * call.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    // 대화창 on
    public class SequencerCommandShowDialoguePanel : SequencerCommand
    {
        void Awake()
        {
            DialoguePanelController.SetDialoguePanel(true);
            Stop();
        }
    }

}
