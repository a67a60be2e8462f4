/*
 * Sets the time of day on the current date. The current hour or minute is kept where a parameter
 * is missing or negative, and the visuals are refreshed afterwards.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using TalviNex.Time;
using TalviNex.VisualControl;

namespace TalviNex
{
    // 시간 정보 변경
    public class SequencerCommandSetTime : SequencerCommand
    {
        void Awake()
        {
            int hour = GetParameterAsInt(0, -1);
            int minute = GetParameterAsInt(1, -1);
            if (hour < 0)
            {
                hour = TimeManager.CurrentTime.Hour;
            }
            if (minute < 0)
            {
                minute = TimeManager.CurrentTime.Minute;
            }
            // Adding the GameTime to the date rebuilds the timestamp. For example, SetTime(-1, 30)
            // keeps the current hour and sets the minute to 30.
            TimeManager.SetCurrentTime(TimeManager.CurrentTime.Date + new GameTime(hour, minute));
            RuntimeVisualPresetApplier.Instance.ChangeVisualImmediately();
            Stop();
        }
    }
}
