/*
 * Opens the reform UI from a dialogue with the dialogue panel hidden. When the UI calls back,
 * player input is blocked and DelayedExit waits a frame. It then stops the command, continues the
 * conversation, shows the panel and re-enables input.
 */
using System.Collections;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using TalviNex.Core.Reform;

namespace TalviNex
{
    public class SequencerCommandOpenReformUI : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            DialoguePanelController.SetDialoguePanel(false);
            ReformSystem.OpenReformUI(() => 
            {
                GameInputManager.DeactivatePlayerInput(); // 키 이벤트 마무리를 위해 플레이어 입력 막음
                StartCoroutine(DelayedExit());
            });
        }

        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private IEnumerator DelayedExit()
        {
            yield return null; // UI가 사라질 수 있도록 딜레이

            // As in the other UI commands here, the command is stopped before the conversation is
            // advanced.
            Stop();

            DialogueManager.Instance.standardDialogueUI.OnContinue();
            DialoguePanelController.SetDialoguePanel(true);

            GameInputManager.ActivatePlayerInput(); // 입력 허용
        }
    }
}
