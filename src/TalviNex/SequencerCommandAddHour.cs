/*
 * Advances game time by the whole hours in parameter 0, which defaults to 0, then refreshes the
 * visual preset at once and ends the command.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using TalviNex.Time;
using TalviNex.VisualControl;

namespace TalviNex
{
    // 시간 증가
    public class SequencerCommandAddHour : SequencerCommand
    {
        void Awake()
        {
            int hour = GetParameterAsInt(0, 0);
            TimeManager.SetCurrentTime(TimeManager.CurrentTime + GameTime.FromHours(hour));
            RuntimeVisualPresetApplier.Instance.ChangeVisualImmediately();
            Stop();
        }
    }
}
