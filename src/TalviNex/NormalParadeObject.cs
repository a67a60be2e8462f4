using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    /// <summary> 퍼레이드에서 사용되는 일반 오브젝트 클래스 </summary>
    public class NormalParadeObject : ParadeNode
    {
        //================================================================================
        // 변수
        //================================================================================

        [SerializeField]
        [Label("이동 속도")]
        private float _moveSpeed = 5f;

        /// <summary>
        /// Half-width and half-height of the stop ellipse around the front node; the check below
        /// doubles it to get the full size.
        /// </summary>
        [SerializeField]
        [Label("최소 유지 거리")]
        private Vector2 _minMaintainingDistance;

        //================================================================================
        // MonoBehaviour API
        //================================================================================
        #region MonoBehaviour API

        private void Update()
        {
            if (!HasFront)
            {
                return;
            }

            FollowFront();
        }

        #endregion

        //================================================================================
        // 기능
        //================================================================================
        #region 기능

        /// <summary> 앞의 노드를 따라감 </summary>
        private void FollowFront()
        {
            // 일정 거리 유지 (기획팀 요청)
            if (IsPointInEllipse(Front.transform.position, transform.position, _minMaintainingDistance * 2))
            {
                // Inside the ellipse the follower stands still, so it never closes in past this
                // gap.
                return;
            }

            var deltaPos = (Vector2)Front.transform.position - (Vector2)transform.position;
            // The step grows with the gap: at speed 5, 60 fps and a 3-unit gap it is about 0.083 +
            // 0.03 units, so a far follower catches up faster.
            transform.Translate((deltaPos.normalized * (_moveSpeed * UnityEngine.Time.deltaTime + deltaPos.magnitude * 0.01f)));
        }

        /// <summary> 어떤 점이 타원 안에 있는지 확인함 </summary>
        /// <param name="point"> 확인 점 </param>
        /// <param name="center"> 타원 중심 </param>
        /// <param name="size"> 타원 크기 </param>
        private bool IsPointInEllipse(Vector2 point, Vector2 center, Vector2 size)
        {
            var dx = point.x - center.x;
            var dy = point.y - center.y;

            var halfWidth = size.x / 2;
            var halfHeight = size.y / 2;

            // A zero component in the size divides by zero; with zero width and height the check
            // only passes when the points coincide exactly.
            return ((dx * dx) / (halfWidth * halfWidth)) + ((dy * dy) / (halfHeight * halfHeight)) <= 1;
        }

        #endregion
    }
}
