/*
 * Computes a movement goal from a base position. The direction comes either from Direction or from
 * the vector toward Point, and the goal is the base plus that unit direction times Distance. A
 * layered 2D raycast along the same path records whether something would be hit and where. The
 * goal is written whether or not a hit occurs.
 */
using DG.Tweening;

using NodeCanvas.Framework;

using ParadoxNotion.Design;

using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{

    [Category("✫ TalviNex/Movement")]

    [Description("Direction을 입력할 경우, 지정한 방향으로 이동할 위치 또는 이동 시 충돌 위치를 반환합니다. Point를 입력할 경우, Point로 의 방향을 찾아 거리만큼 이동할 위치 또는 이동 시 충돌 위치를 반환합니다.")]
    public class FindPointToMove : ActionTask
    {

        public BBParameter<bool> UseCustomPosition;

        [ShowIf(nameof(_useCustomPosition), 1)]
        public BBParameter<Vector3> Position;

        public BBParameter<float> Distance;

        public BBParameter<string> LayerTag;

        public BBParameter<bool> UsePoint;

        [ShowIf(nameof(_usePoint), 0)]
        public BBParameter<Vector3> Direction;

        [ShowIf(nameof(_usePoint), 1)]
        public BBParameter<Vector3> Point;

        public BBParameter<Vector3> GoalPoint;
        public BBParameter<bool> HasHitPoint;
        public BBParameter<Vector3> HitPoint;

        /// <summary>
        /// A missing parameter counts as false, so the agent's position becomes the base.
        /// </summary>
        private bool _useCustomPosition => UseCustomPosition != null && UseCustomPosition.value == true;
        private bool _usePoint => UsePoint != null && UsePoint.value == true;

        protected override string OnInit()
        {
            GoalPoint.SetValue(Vector3.zero);
            HasHitPoint.SetValue(false);
            HitPoint.SetValue(Vector3.zero);
            return null;
        }

        protected override void OnExecute()
        {
            //  커스텀 설정을 하지 않으면 기준점이 Position으로 자동 설정
            if (!_useCustomPosition)
            {
                // Writes the agent's position back into Position because the direction, the
                // raycast and the goal all read the base from there.
                Position.SetValue(agent.transform.position);
            }

            Vector3 direction = GetDirection();

            var hit = DrawRaycastHit(direction);

            if (hit)
            {
                HasHitPoint.SetValue(true);
                HitPoint.SetValue(hit.point);
            }
            else
            {
                HasHitPoint.SetValue(false);
                HitPoint.SetValue(Vector3.zero);
            }

            // Example: base (1,0,0), direction (0,1,0) and Distance 2 give GoalPoint (1,2,0); a
            // hit does not shorten it.
            GoalPoint.SetValue(Position.value + direction * Distance.value);

            EndAction(true);
        }

        private Vector3 GetDirection()
        {
            if (!_usePoint)
            {
                return Direction.value.normalized;
            }
            // If Point equals the base, normalizing yields the zero vector, so the goal stays at
            // the base.
            return (Point.value - Position.value).normalized;
        }

        private RaycastHit2D DrawRaycastHit(Vector3 direction)
        {
            Vector3 position = Position.value;
            //  디버깅용 레이캐스트 그리기
            Debug.DrawRay(position, Distance.value * direction, new Color(0, 1, 0));

            // Trigger colliders count as hits, and only the layers named by LayerTag are tested.
            ContactFilter2D filter2D = new()
            {
                useTriggers = true,
                useLayerMask = true,
                layerMask = LayerMask.GetMask(LayerTag.value)
            };

            var hit = TalviNex.Layered2DSystem.Layered2DPhysics.Raycast(
                position.z,
                position,
                Distance.value * direction,
                filter2D,
                Distance.value);

            return hit;
        }
    }
}
