/*
 * Opens the management UI for the vehicle on the player character's VehicleController. The game is
 * frozen with a Freeze pause and the dialogue panel is hidden while the UI is open. Without a
 * controller or a vehicle, the command stops at once, before pausing. The close callback ignores
 * its result, stops the command, continues the conversation, shows the panel and releases the
 * Freeze pause.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    public class SequencerCommandOpenManagementUI : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            var vehicleController = PlayerCharacterFinder.GetComponentOfPC<VehicleController>();
            if(!vehicleController || vehicleController.Vehicle == null)
            {
                Stop();
                return;
            }

            DialoguePanelController.SetDialoguePanel(false);

            PauseController.Pause(PauseType.Freeze, new PauseResumeExecuteInfo(this));

            ManagementManager.OpenManagementUI(vehicleController.Vehicle.Key, vehicleController.Vehicle, (result) => 
            {
                Stop();

                DialogueManager.Instance.standardDialogueUI.OnContinue();
                DialoguePanelController.SetDialoguePanel(true);

                PauseController.Resume(PauseType.Freeze, new PauseResumeExecuteInfo(this));
            });
        }
    }
}
