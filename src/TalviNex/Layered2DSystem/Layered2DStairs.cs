/*
 * Sets a Layered2DObject's z as it passes through a box trigger on the stairs. Enter stores the
 * sender's position, and Exit reads it, so Exit must follow Enter. Exit draws a path from entry to
 * exit, stretched half a unit past each end. It tests that path against the box's bottom edge when
 * the sender is at the high z, and against the top edge otherwise. On a crossing, the sender gets
 * the high z if it moved along the stairs' up direction and the low z if not.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Layered2DSystem
{
    public class Layered2DStairs : MonoBehaviour, IL2DTriggerEventHandler
    {
        /// <summary>
        /// Follows the object's rotation, so rotating the stairs changes which way counts as
        /// upstairs.
        /// </summary>
        public Vector2 UpstairsDirectionVector => transform.up.normalized;

        void IL2DTriggerEventHandler.Enter(Layered2DObject sender, Collider2D col)
        {
            _enterPoint = sender.transform.position;
        }

        void IL2DTriggerEventHandler.Exit(Layered2DObject sender, Collider2D col)
        {
            // Only box colliders are handled; any other trigger shape leaves the z unchanged.
            var collider = col as BoxCollider2D;
            if (collider == null)
            {
                return;
            }

            Vector2 stairsP1 = _enterPoint;
            Vector2 stairsP2 = sender.transform.position;
            // Extending both ends by 0.5 lets a path that stops just short of an edge still cross
            // it. For example, entry (0,0) and exit (0,2) give a path from (0,-0.5) to (0,2.5). If
            // entry equals exit, the direction is zero and the path shrinks to a point.
            Vector2 normalizedLine = (stairsP2 - stairsP1).normalized;
            Vector2 p1 = stairsP1 - normalizedLine * 0.5f;
            Vector2 p2 = stairsP2 + normalizedLine * 0.5f;

            Vector2 offset = collider.offset;
            // Half the size gives the half extents. TransformPoint then applies the collider's
            // position, rotation and scale, so the corners fit a rotated or scaled box; their z is
            // dropped when they are passed as Vector2.
            Vector2 size = collider.size * 0.5f;
            Transform colTransform = collider.transform;
            Vector3 topLeft = colTransform.TransformPoint(
                                offset + (Vector2.up + Vector2.left) * size
                            );
            Vector3 topRight = colTransform.TransformPoint(
                                offset + (Vector2.up + Vector2.right) * size
                            );
            Vector3 bottomLeft = colTransform.TransformPoint(
                                offset + (Vector2.down + Vector2.left) * size
                            );
            Vector3 bottomRight = colTransform.TransformPoint(
                                offset + (Vector2.down + Vector2.right) * size
                            );

            bool isOverlap = sender.transform.position.z == _high ? GeometryUtility.DoSegmentsIntersect(p1, p2, bottomLeft, bottomRight)
                                                               : GeometryUtility.DoSegmentsIntersect(p1, p2, topLeft, topRight);
            if (isOverlap)
            {
                Vector2 direction = (stairsP2 - stairsP1).normalized;
                Vector2 upstairsDirectionVector = UpstairsDirectionVector;
                var value = Vector2.Dot(direction, upstairsDirectionVector);
                // A dot product of zero or more counts as upward, so sideways motion resolves to
                // _high. With up (0,1), movement (1,0) gives 0 and selects _high, while (0,-1)
                // gives -1 and selects _low.
                sender.ZPosition = value >= 0 ? _high : _low;
            }
        }

        #region Unity Messages
        [Label("아래쪽 영역 z 값")]
        [FormerlySerializedAs("<Low>k__BackingField")]
        [SerializeField]
        private int _low;
        /// <summary>
        /// Compared exactly against the sender's float z to choose which box edge is tested.
        /// </summary>
        [Label("위쪽 영역 z 값")]
        [FormerlySerializedAs("<High>k__BackingField")]
        [SerializeField]
        private int _high;
        [Label("충돌체 사이즈")]
        [Min(0)]
        [SerializeField]
        private Vector2 _colliderSize = Vector2.one;
        [HideInInspector]
        [SerializeField]
        private List<BoxCollider2D> _stairsColliders = new List<BoxCollider2D>();
        #endregion Unity Messages

        #region Helpers
        /// <summary>
        /// One stored point shared by every sender; a second Enter before an Exit replaces it.
        /// </summary>
        private Vector2 _enterPoint;
        #endregion Helpers
    }

    internal static class GeometryUtility
    {
        // 두 선분이 교차하는지 여부를 판단
        public static bool DoSegmentsIntersect(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
        {
            // p3p4 선분을 기준으로 p1와 p2의 방향을 계산
            float d1 = Direction(p3, p4, p1);
            float d2 = Direction(p3, p4, p2);
            // p1p2 선분을 기준으로 p3와 p4의 방향을 계산
            float d3 = Direction(p1, p2, p3);
            float d4 = Direction(p1, p2, p4);

            // 일반적인 교차 조건: d1과 d2의 부호가 다르고 d3과 d4의 부호가 다르면 교차
            if (d1 * d2 < 0 && d3 * d4 < 0)
            {
                return true;
            }
            // 특별한 경우 중 하나라도 해당하면 교차
            if (d1 == 0 && IsOnSegment(p3, p4, p1))
            {
                return true;
            }
            if (d2 == 0 && IsOnSegment(p3, p4, p2))
            {
                return true;
            }
            if (d3 == 0 && IsOnSegment(p1, p2, p3))
            {
                return true;
            }
            if (d4 == 0 && IsOnSegment(p1, p2, p4))
            {
                return true;
            }

            return false;
        }

        // 벡터의 외적을 이용하여 방향 계산
        private static float Direction(Vector2 a, Vector2 b, Vector2 c)
        {
            // Z component of the cross product (b-a)×(c-a): positive when c lies left of a→b,
            // negative when right, and zero when collinear. For example, a (0,0), b (1,0), c (0,1)
            // gives 1.
            return (b - a).x * (c - a).y - (b - a).y * (c - a).x;
        }

        // 점 c가 선분 ab 위에 있는지 확인
        private static bool IsOnSegment(Vector2 a, Vector2 b, Vector2 c)
        {
            // Checks only the bounding box of a and b. That matches being on the segment because
            // callers run it only when the direction value is zero, meaning c is collinear; for
            // example, a (0,0), b (2,2), c (1,1) passes.
            float maxX = Mathf.Max(a.x, b.x);
            float minX = Mathf.Min(a.x, b.x);
            float maxY = Mathf.Max(a.y, b.y);
            float minY = Mathf.Min(a.y, b.y);

            // c가 선분의 범위 내에 있는지 확인
            if (c.x >= minX && c.x <= maxX && c.y >= minY && c.y <= maxY)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a rectangle around segment ab that is width wide and reaches width/2 past each
        /// end. For example, a (0,0), b (2,0) and width 2 give topLeft (-1,1), topRight (3,1),
        /// bottomRight (3,-1) and bottomLeft (-1,-1).
        /// </summary>
        public static void MakeRectangleFromLine(Vector2 a, Vector2 b, float width,
                                                 out Vector2 topLeft, out Vector2 topRight,
                                                 out Vector2 bottomLeft, out Vector2 bottomRight
                                                )
        {
            // 선분의 방향 벡터 계산
            Vector2 directionNormalized = (b - a).normalized;

            // 방향 벡터에 수직인 벡터 계산
            Vector2 perpendicularDir = Vector2.Perpendicular(directionNormalized);

            // 선분을 중심으로 폭의 절반만큼 떨어진 벡터들 계산
            Vector2 offset = (width / 2) * perpendicularDir;

            Vector2 forwardOffset = (width / 2) * directionNormalized;

            // 사각형의 꼭지점 계산
            topLeft = a + offset - forwardOffset;
            topRight = b + offset + forwardOffset;
            bottomRight = b - offset + forwardOffset;
            bottomLeft = a - offset - forwardOffset;
        }
    }
}
