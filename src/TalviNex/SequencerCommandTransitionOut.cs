/*
 * Plays a screen transition out from the asset path in the first parameter. A second parameter of
 * zero or more sets the duration, while a missing or negative one uses the overload without a
 * duration. The command stops without waiting for the transition.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;

namespace TalviNex
{
    public class SequencerCommandTransitionOut : SequencerCommand
    {
        //---------------------------------------------------------------------------------------
        //
        //---------------------------------------------------------------------------------------
        private void Awake()
        {
            string assetPath = GetParameter(0);
            var duration = GetParameterAsFloat(1, -1f);
            if (duration < 0f)
            {
                ScreenTransition.Out(assetPath);
            }
            else
            {
                ScreenTransition.Out(assetPath, duration);
            }

            Stop();
        }
    }
}
