/*
 * Shifts game time by the hours and minutes in parameters 0 and 1, each defaulting to 0, then
 * redraws the visual preset immediately and stops.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using TalviNex.Time;
using TalviNex.VisualControl;

namespace TalviNex
{
    // 시간 증감
    public class SequencerCommandAddTime : SequencerCommand
    {
        void Awake()
        {
            int hour = GetParameterAsInt(0, 0);
            int minute = GetParameterAsInt(1, 0);
            TimeManager.SetCurrentTime(TimeManager.CurrentTime + new GameTime(hour, minute));
            RuntimeVisualPresetApplier.Instance.ChangeVisualImmediately();
            Stop();
        }
    }
}
