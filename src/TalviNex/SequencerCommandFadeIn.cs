/*
 * Fades the screen in through ScreenTransition. A missing or negative first parameter falls back
 * to the -1 default and uses the overload without a duration, while zero or more is passed on as
 * the duration. The command ends without waiting for the fade.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    public class SequencerCommandFadeIn : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            var duration = GetParameterAsFloat(0, -1f);
            if(duration < 0f)
            {
                ScreenTransition.FadeIn();
            }
            else
            {
                ScreenTransition.FadeIn(duration);
            }

            Stop();
        }
    }
}
