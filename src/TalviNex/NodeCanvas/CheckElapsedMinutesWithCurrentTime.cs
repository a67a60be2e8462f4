/*
 * A NodeCanvas condition that measures the minutes between a blackboard game time and the current
 * game time, then compares that count with a minute threshold using the selected comparison.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using TalviNex.Time;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Time")]
    [Description("입력 받은 시간이 현재 시간과 얼마만큼의 차이가 나는지 계산 한 후, 비교 규칙에 따라 결과를 반환합니다.")]
    public class CheckElapsedMinutesWithCurrentTime : ConditionTask
    {
        /// <summary>
        /// Passed as the first argument to GetElapsedMinute, with the current time as the second.
        /// </summary>
        public BBParameter<GameDateTime> TimeToCompare;

        public BBParameter<int> ComparingMinute;
        /// <summary>
        /// With the default LessThan, the check passes while the elapsed minutes are below
        /// ComparingMinute.
        /// </summary>
        public CompareMethod CheckType = CompareMethod.LessThan;



        /// <summary>
        /// The editor label shows only the hours of both times, even though the check compares
        /// minutes.
        /// </summary>
        protected override string info => $"((현재:{TimeManager.CurrentTime.Hour}시) - (비교용:{this.TimeToCompare.value.Hour}시)) " + OperationTools.GetCompareString(this.CheckType) + $"  {ComparingMinute.ShowMostUsefulBBParameterInfo()}분";


        protected override bool OnCheck()
        {
            // The elapsed minutes are cast to int, which drops any fractional minute before the
            // comparison.
            return OperationTools.Compare((int)Time.Utility.GetElapsedMinute(this.TimeToCompare.value, TimeManager.CurrentTime), this.ComparingMinute.value, this.CheckType);
        }
    }
}
