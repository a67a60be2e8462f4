/*
 * Sets the calendar date from the year, month and day parameters. Any part that is missing or
 * negative keeps its current value, and the visual preset is refreshed afterwards.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using TalviNex.Time;
using TalviNex.VisualControl;

namespace TalviNex
{
    // 날짜 정보 변경
    public class SequencerCommandSetDate : SequencerCommand
    {
        void Awake()
        {
            int year = GetParameterAsInt(0, -1);
            int month = GetParameterAsInt(1, -1);
            int day = GetParameterAsInt(2, -1);
            // An absent parameter reads as -1. For example, SetDate(-1, 3) keeps the current year
            // and day and sets the month to 3.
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
            TimeManager.SetCurrentTime(new GameDateTime(year, month, day));
            RuntimeVisualPresetApplier.Instance.ChangeVisualImmediately();
            Stop();
        }
    }
}
