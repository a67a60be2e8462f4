/*
 * Takes no parameters: closes the root UI registered as "DefaultUI" and ends the command at once.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    public class SequencerCommandCloseDeliveryViewer : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            UIManager.GetRootUI("DefaultUI").Close();
            Stop();
        }
    }
}
