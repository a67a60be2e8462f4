/*
 * Opens the management UI for the context held in ManageableBBVariablesContext.Context. The
 * dialogue panel is hidden while the UI is open, and the conversation continues when it closes. If
 * no context is set, the command stops at once. If the context key is null, empty or whitespace,
 * it logs an error and stops.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    public class SequencerCommandManagementWithBBVariables : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            var context = ManageableBBVariablesContext.Context;
            if(context == null)
            {
                Stop();
                return;
            }

            if (string.IsNullOrWhiteSpace(context.Key))
            {
                Debug.LogError($"[대화][UI] {context.Key}가 비어있습니다.");
                Stop();
                return;
            }

            Debug.Log($"[대화][UI] {context.Key} 수리 화면이 대화를 통해 열렸습니다.");

            DialoguePanelController.SetDialoguePanel(false);

            ManagementManager.OpenManagementUI(context.Key, context, (_) => 
            {
                // The close result passed to this callback is ignored.
                Stop();

                DialogueManager.Instance.standardDialogueUI.OnContinue();
                DialoguePanelController.SetDialoguePanel(true);

                Debug.Log($"[대화][UI] 대화를 통해 열렸던 {context.Key} 수리 화면을 닫았습니다.");
            });
        }
    }
}
