/*
 * Hides the dialogue panel and opens the save file load UI. The command stays active while the UI
 * is open. On the UI's callback it stops, continues the conversation and shows the panel again.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    public class SequencerCommandOpenLoadUI : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            DialoguePanelController.SetDialoguePanel(false);

            SaveFileLoadUIManager.OpenSaveFileLoadUI(() =>
            {
                Stop();

                DialogueManager.Instance.standardDialogueUI.OnContinue();
                DialoguePanelController.SetDialoguePanel(true);
            });
        }
    }
}
