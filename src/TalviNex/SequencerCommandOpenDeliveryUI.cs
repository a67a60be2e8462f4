/*
 * Opens the delivery UI by delivery data ID, with a previous-success text and an initial display
 * flag. All three may be $-prefixed Lua expressions, and the flag defaults to false.
 * PreviousDeliveryResult is reset to false before opening and set to the reported result on close.
 * The command then stops, the conversation continues and the dialogue panel reappears.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    public class SequencerCommandOpenDeliveryUI : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            // 파라미터 정규화
            string deliveryDataID = SequencerUtility.ParseParameterForLuaCode(GetParameter(0), "");
            string prevSuccessText = SequencerUtility.ParseParameterForLuaCode(GetParameter(1), "");
            bool initiallyDisplay = SequencerUtility.ParseParameterForLuaCode(GetParameter(2), false);
            
            DialoguePanelController.SetDialoguePanel(false);

            DeliveryManager.PreviousDeliveryResult = false;
            DeliveryManager.OpenDeliveryUI(deliveryDataID, prevSuccessText, initiallyDisplay, (result) =>
            {
                DeliveryManager.PreviousDeliveryResult = result;

                Stop();

                DialogueManager.Instance.standardDialogueUI.OnContinue();
                DialoguePanelController.SetDialoguePanel(true);
            });
        }
    }
}
