/*
 * Passes an hour and minute, each defaulting to 0, to TimeManager.SetTargetTime and ends. It does
 * not refresh visuals.
 */
using PixelCrushers.DialogueSystem.SequencerCommands;
using TalviNex.Time;
using TalviNex.VisualControl;

namespace TalviNex
{
    // 목표 시간 설정
    public class SequencerCommandSetTargetTime : SequencerCommand
    {
        void Awake()
        {
            int hour = GetParameterAsInt(0, 0);
            int minute = GetParameterAsInt(1, 0);

            TimeManager.SetTargetTime(hour, minute);
            Stop();
        }
    }
}
