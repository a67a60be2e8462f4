/*
 * Condition task that succeeds when two blackboard Vector3 values are approximately equal, using
 * the Approximately extension instead of exact component comparison.
 */
using System.ComponentModel;
using NodeCanvas.Framework;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex")]
    [Description("두 Vector3 변수가 같은지 비교하여 결과를 반환합니다.")]
    public class CheckApproximatelyVector3 : ConditionTask
    {
        public BBParameter<Vector3> ValueA;
        public BBParameter<Vector3> ValueB;

        protected override bool OnCheck()
        {
            return ValueA.value.Approximately(ValueB.value);
        }
    }
}
