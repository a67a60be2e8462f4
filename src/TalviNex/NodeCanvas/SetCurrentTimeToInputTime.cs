/*
 * Sets the game clock's hour and minute through TimeManager from blackboard values, logging a
 * warning first when the new time is earlier than the current one. OnInit rounds the minute down
 * to a multiple of ten once, at initialization.
 */
using ParadoxNotion.Design;
using TalviNex.Time;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Time")]
    [Description("현재 시와 분을 입력 받은 시와 분으로 설정한다.")]
    public class SetCurrentTimeToInputTime : global::NodeCanvas.Framework.ActionTask
    {
        [SliderField(0,23)]
        public global::NodeCanvas.Framework.BBParameter<int> HourToChange;
        /// <summary>
        /// The slider stops at 50, the largest multiple of ten below 60.
        /// </summary>
        [SliderField(0,50)]
        public global::NodeCanvas.Framework.BBParameter<int> MinuteToChange;
        
        protected override string OnInit()
        {
            // Integer division truncates, e.g. 37 becomes 30; values changed after init are not
            // rounded again.
            MinuteToChange.value = (MinuteToChange.value / 10) * 10;
            return null;
        }

        protected override string info => $"Set time to {HourToChange}:{MinuteToChange}";

        protected override void OnExecute()
        {
            if (CheckTimeIsPast())
            {
                UnityEngine.Debug.LogWarning("[시간] 현재 시간보다 과거로 시간이 변경됩니다.");
            }
            // The warning does not block the change, so moving to an earlier time still happens.
            TimeManager.SetCurrentHourAndMinute(HourToChange.value, MinuteToChange.value);
            EndAction(true);
        }

        bool CheckTimeIsPast()
        {
            int currentHour = TimeManager.CurrentTime.Hour;
            int currentMinute = TimeManager.CurrentTime.Minute;
            // Hours are compared first and minutes only on equal hours, so 9:50 to 10:00 counts as
            // forward and 10:30 to 10:20 as past; seconds are ignored.
            if (this.HourToChange.value < currentHour)
                return true;
            if (this.HourToChange.value == currentHour)
            {
                if (this.MinuteToChange.value < currentMinute)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
