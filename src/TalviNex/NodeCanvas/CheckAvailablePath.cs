/*
 * Judges whether a computed path is short enough relative to the straight-line distance to its
 * target. The allowed ratio shrinks linearly as the target gets farther away.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using Pathfinding;
using TalviNex;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Pathfinding")]
    [Description("해당 경로가 고양이 장난감에서 사용 가능한 경로인지 판단합니다.")]
    public class CheckAvailablePath : ConditionTask
    {
        public BBParameter<Path>    MovePath;
        public BBParameter<Vector3> TargetPosition;
        public BBParameter<float>   MinDistanceToTarget = 3.0f;
        public BBParameter<float>   MaxDistanceToTarget = 10.0f;
        public BBParameter<float>   MinErrorValue = 1.25f;
        public BBParameter<float>   MaxErrorValue = 3.0f;

        protected override bool OnCheck()
        {
            var pathDistance = Vector3.Distance(agent.transform.position, TargetPosition.value);

            // Passes when path length < straight distance × factor. For example, at distance 6.5
            // the factor is 2.125, so the path must be shorter than 13.8125.
            return MovePath.value.GetTotalLength() < pathDistance * GetErrorValue(pathDistance);
        }


        /// <summary>
        /// The factor falls linearly from MaxErrorValue at MinDistanceToTarget to MinErrorValue at
        /// MaxDistanceToTarget. It is not clamped, so at distance 14 it is 0.25 and at distance 1
        /// it is 3.5.
        /// </summary>
        private float GetErrorValue(float distanceToTarget)
        {
            return MaxErrorValue.value - ((distanceToTarget - MinDistanceToTarget.value) / (MaxDistanceToTarget.value - MinDistanceToTarget.value) * (MaxErrorValue.value - MinErrorValue.value));
        }
        
    }
}
