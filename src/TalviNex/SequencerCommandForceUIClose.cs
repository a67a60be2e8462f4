/*
 * Tears down UI state from a dialogue in one frame. It raises the HoldCancel and QuestHUDClose
 * events through the Opsive event handler, closes the DefaultUI root, runs the Lua function
 * BroomstickRideEnd, and then stops.
 */
using Opsive.Shared.Events;
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    public class SequencerCommandForceUIClose : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            EventHandler.ExecuteEvent("HoldCancel");
            EventHandler.ExecuteEvent("QuestHUDClose");

            UIManager.GetRootUI("DefaultUI").Close();
            Lua.Run("BroomstickRideEnd()");
            Stop();
        }
    }
}
