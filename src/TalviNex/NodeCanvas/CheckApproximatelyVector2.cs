/*
 * Condition task that succeeds when two blackboard Vector2 values match within the tolerance of
 * the Approximately extension, rather than requiring exact float equality.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.Splines.ExtrusionShapes;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex")]
    [Description("두 Vector2 변수가 같은지 비교하여 결과를 반환합니다.")]
    public class CheckApproximatelyVector2 : ConditionTask
    {
        public BBParameter<Vector2> ValueA; 
        public BBParameter<Vector2> ValueB; 

        protected override bool OnCheck()
        {
            return ValueA.value.Approximately(ValueB.value);
        }
    }
}
