/*
 * Shows the HUD by passing HUDType.All. It takes no parameters and stops immediately.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    // 전체 HUD 보이기
    public class SequencerCommandShowHUDAll : SequencerCommand
    {
        void Awake()
        {
            HUDVisibilityController.Show(HUDType.All);
            Stop();
        }
    }
}
