/*
 * Combines one component of a Vector2 into a float blackboard variable using an OperationTools
 * operation, then ends with success.
 */
using JetBrains.Annotations;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    /// <summary>
    /// Vector2값의 X, Y값을 각각 float 블랙보드에 설정합니다.
    /// </summary>
    [UsedImplicitly, Category("✫ TalviNex/Setter")]
    [Description("Vector2를 쪼개어서 float에 담습니다.")]
    public class SetFloatByVector2 : ActionTask
    {
        [BlackboardOnly] public BBParameter<float> valueA;
        public OperationMethod Operation;
        public BBParameter<Vector2> valueB;
        public bool useXValue;
        public bool perSecond;
        protected override string info => $"{valueA} {OperationTools.GetOperationString(Operation)} {valueB} {(useXValue ? "X" : "Y")} {(perSecond ? " Per Second" : "")}";

        protected override void OnExecute()
        {
            // useXValue picks x, otherwise y is used, so valueB (3, 5) with useXValue false feeds
            // 5. perSecond passes Time.deltaTime as the operation's delta instead of 1.
            valueA.value = OperationTools.Operate(valueA.value, useXValue ? valueB.value.x : valueB.value.y, Operation, perSecond ? UnityEngine.Time.deltaTime : 1f);
            EndAction(true);
        }
    }
}
