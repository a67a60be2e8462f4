/*
 * Hides the HUD by passing HUDType.All. It takes no parameters and stops immediately.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    // 전체 HUD 숨기기
    public class SequencerCommandHideHUDAll : SequencerCommand
    {
        void Awake()
        {
            HUDVisibilityController.Hide(HUDType.All);
            Stop();
        }
    }
}
