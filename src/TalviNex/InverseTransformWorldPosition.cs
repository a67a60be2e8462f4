/*
 * Action that expresses TargetTransform's position in OriginTransform's local space, negates it,
 * and maps that offset back to world space from the agent's transform into Output.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex
{
    public class InverseTransformWorldPosition : ActionTask
    {
        public BBParameter<UnityEngine.Transform> TargetTransform;
        public BBParameter<UnityEngine.Transform> OriginTransform;

        public BBParameter<UnityEngine.Vector3> Output;

        protected override string info =>
            $"{TargetTransform} 위치를 {OriginTransform}기준에서 {agentInfo} 기준으로 변환 후 {Output}에 저장";
        protected override void OnExecute()
        {
            UnityEngine.Vector3 position = TargetTransform.value.position;
            // Negation mirrors the local offset: a target at local (1,0,0) from the origin ends up
            // at (-1,0,0) in the agent's local space.
            position = -OriginTransform.value.InverseTransformPoint(position);
            Output.value = agent.transform.TransformPoint(position);
            EndAction();
        }
    }
}
