/*
 * Sets the year, month, day, hour and minute from five parameters. Any value that is missing or
 * negative keeps the current one, and the new time is applied with an immediate visual refresh.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using TalviNex.Time;
using TalviNex.VisualControl;

namespace TalviNex
{
    // 시간 정보 변경
    public class SequencerCommandSetDateTime : SequencerCommand
    {
        void Awake()
        {
            int year = GetParameterAsInt(0, -1);
            int month = GetParameterAsInt(1, -1);
            int day = GetParameterAsInt(2, -1);
            int hour = GetParameterAsInt(3, -1);
            int minute = GetParameterAsInt(4, -1);
            // Each check falls back independently. For example, SetDateTime(2, -1, -1, 18) keeps
            // the current month, day and minute and sets year 2 and hour 18.
            if (year < 0)
            {
                year = TimeManager.CurrentTime.Year;
            }
            if (month < 0)
            {
                month = TimeManager.CurrentTime.Month;
            }
            if (day < 0)
            {
                day = TimeManager.CurrentTime.Day;
            }
            if (hour < 0)
            {
                hour = TimeManager.CurrentTime.Hour;
            }
            if (minute < 0)
            {
                minute = TimeManager.CurrentTime.Minute;
            }
            TimeManager.SetCurrentTime(new GameDateTime(year, month, day, hour, minute));
            RuntimeVisualPresetApplier.Instance.ChangeVisualImmediately();
            Stop();
        }
    }
}
