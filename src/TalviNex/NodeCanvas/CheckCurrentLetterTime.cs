/*
 * Condition task comparing the Id of the time manager's current letter time against a blackboard
 * string.
 */
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Design;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Time")]
    [Description("현재 글자 시간이 입력 받은 글자 시간과 같은지 비교합니다.")]
    public class CheckCurrentLetterTime : ConditionTask
    {
        public BBParameter<string> CompareLetterTimeID;  
        
        protected override string info => $"CurrentLetterTime is " + CompareLetterTimeID.value;
        
        protected override bool OnCheck()
        {
            // String == is ordinal and case-sensitive. A null CompareLetterTimeID matches only a
            // null Id.
            return TimeManager.CurrentLetterTime.Id == CompareLetterTimeID.value;
        }
    }
}
