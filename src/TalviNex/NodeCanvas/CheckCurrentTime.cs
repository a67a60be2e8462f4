/*
 * Two NodeCanvas conditions gate graph branches on in-game time: one hands the current letter
 * time's id and two blackboard ids to the time utility, the other hands the current time and two
 * hour/minute bounds to it. Both read their blackboard values anew on each check.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Time")]
    [Description("현재 글자 시간이 입력 받은 두 글자 시간들의 사이인지 비교합니다.")]
    public class CheckCurrentLetterTimeBetween : ConditionTask
    {
        public BBParameter<string> StartLetterTimeId;
        public BBParameter<string> EndLetterTimeId;

        protected override string info =>
            $"CurrentLetterTime is between from <color=green><b>{StartLetterTimeId.ShowMostUsefulBBParameterInfo()}</b></color> to <color=green><b>{EndLetterTimeId.ShowMostUsefulBBParameterInfo()}</b></color>";

        /// <summary>
        /// The current letter time is read from TimeManager at check time, so the result follows
        /// the clock as it moves; the between rule itself is in the utility.
        /// </summary>
        protected override bool OnCheck()
        {
            return TalviNex.Time.Utility.IsBetweenLetterTime(TimeManager.CurrentLetterTime.Id,
                StartLetterTimeId.value, EndLetterTimeId.value);
        }
    }

    [Category("✫ TalviNex/Time")]
    [Description("현재 시간이 입력 받은 두 시간들의 사이인지 비교합니다.")]
    public class CheckCurrentTimeBetween : ConditionTask
    {
        public BBParameter<double> StartHour;
        public BBParameter<double> StartMinute;
        public BBParameter<double> EndHour;
        public BBParameter<double> EndMinute;

        /// <summary>
        /// The values are printed as is, so a start of 9 hours and 5 minutes shows as 9:5.
        /// </summary>
        protected override string info =>
            string.Format("Current Time is between from <color=green><b>{0}:{1}</b></color> to <color=green><b>{2}:{3}</b></color>", StartHour.value, StartMinute.value, EndHour.value, EndMinute.value);

        protected override bool OnCheck()
        {
            return TalviNex.Time.Utility.IsBetweenTime(TimeManager.CurrentTime, StartHour.value, StartMinute.value,
                EndHour.value, EndMinute.value);
        }
    }
}
