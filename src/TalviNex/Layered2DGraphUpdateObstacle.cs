/*
 * Marks the pathfinding nodes under this object's 2D collider as unwalkable in the active A*
 * graphs. Apply runs from Start in play mode and after each graph scan, as the two flags allow. It
 * uses the paths of a polygon or composite collider as the shape, with one graph update per path.
 * Without either collider, it uses the plain collider bounds with no shape. Each update's bounds
 * are the collider bounds stretched along z by _boundHeight.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Assertions;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace TalviNex
{
    public class Layered2DGraphUpdateObstacle : GraphModifier
    {
        /// <summary>
        /// Half of _boundHeight, recomputed at the start of each Apply and read by GetBounds.
        /// </summary>
        private float _halfHeight;

        /// <summary>
        /// Passed as the convex flag to every GraphUpdateShape built from a collider path.
        /// </summary>
        [SerializeField, InfoBox("해당 옵션을 체크할 시 그래프의 업데이트 속도에 도움을 줍니다. 하지만 볼록한 모양으로 스캔 되기에 비교적 정확하지는 않습니다.")]
        private bool _convex;

        [SerializeField, InfoBox("현재 높이에 추가됩니다. \nex.) 현재 높이가 0, Bound Height가 5일 시 0~5 범위의 그래프 업데이트")]
        private float _boundHeight = 5;

        [SerializeField]
        private bool _applyOnStart = true;
        
        [SerializeField]
        private bool _applyOnScan = true;

        private bool _firstApplied;
        
        private void Start()
        {
            if(Application.isPlaying == false)
                return;
            
            // If OnPostScan has already applied the obstacle, Start skips it, so the same update
            // is not sent twice.
            if (_firstApplied == false && _applyOnStart)
                Apply();
        }

        public override void OnPostScan()
        {
            if(_applyOnScan)
                Apply();
        }

        private void Apply()
        {
            // Must be set before any GetBounds call below, or the bounds would use a stale or zero
            // height.
            _halfHeight = _boundHeight * 0.5f;
            
            // A polygon collider wins: an object with both a polygon and a composite collider is
            // shaped by the polygon's paths.
            if(TryGetComponent(out PolygonCollider2D polygon))
                ApplyColliderWithPath(polygon); //polygon collider
            else if(TryGetComponent(out CompositeCollider2D collider))
                ApplyColliderWithPath(collider); //composite collider
            else
                ApplyDefaultCollider(); //default collider bounds

            _firstApplied = true;
        }
        
        private void ApplyColliderWithPath(Collider2D collider2d)
        {
            // The two arms cover exactly the collider types Apply passes in.
            int GetPathCount() => collider2d switch
            {
                PolygonCollider2D polygon2D => polygon2D.pathCount,
                CompositeCollider2D composite2D => composite2D.pathCount,
            };

            // If a composite collider exists, its bounds are used even when the paths come from
            // the polygon collider.
            Bounds TryGetCompositeColliderBounds()
            {
                if(TryGetComponent(out CompositeCollider2D collider) == false)
                    return GetBounds(collider2d);
                
                return GetBounds(collider);
            }
            
            int pathCount = GetPathCount();
            // With zero paths, the loop below never runs, so no graph update is sent at all.
            if(pathCount == 0)
                Debug.LogWarning($"[{nameof(Layered2DGraphUpdateObstacle)}] {collider2d.GetType()}의 경로가 존재하지 않습니다.", this);

            var bounds = TryGetCompositeColliderBounds();
            for (int i = 0; i < pathCount; i++)
            {
                // Each path gets its own update object and UpdateGraphs call, and all of them
                // share the same bounds.
                GraphUpdateObject obstacle = MakeObstacleGraphUpdateObject(bounds);
                
                var points2D = new List<Vector2>();
                switch (collider2d)
                {
                    case PolygonCollider2D polygon2D:
                        polygon2D.GetPath(i, points2D);
                        break;
                    case CompositeCollider2D composite2D:
                        composite2D.GetPath(i, points2D);
                        break;
                }
                
                Matrix4x4 matrix = GetMatrix(points2D, out Vector3[] points, collider2d.offset);
                obstacle.shape = new GraphUpdateShape(points, _convex, matrix, 1);
                
                AstarPath.active.UpdateGraphs(obstacle);
            }
        }

        private void ApplyDefaultCollider()
        {
            if(TryGetComponent(out Collider2D collider) == false)
            {
                Debug.LogWarning($"[{nameof(Layered2DGraphUpdateObstacle)}] {nameof(Collider2D)}가 존재하지 않습니다.", this);
                return;
            }

            // Only the axis-aligned bounds box is used here, so every node inside it is blocked.
            Bounds bounds = GetBounds(collider);
            GraphUpdateObject obstacle = MakeObstacleGraphUpdateObject(bounds);
            AstarPath.active.UpdateGraphs(obstacle);
        }

        private GraphUpdateObject MakeObstacleGraphUpdateObject(Bounds bounds) => new()
        {
            modifyWalkability = true,
            setWalkability = false,
            bounds = bounds
        };
        
        private Bounds GetBounds(Collider2D collider2d)
        {
            Bounds bounds = collider2d.bounds;
            
            // Moves the centre up by half the height and grows the z extent by the same amount.
            // For example, with _boundHeight 5 and a flat collider at z 0, the centre z becomes
            // 2.5 and the extent becomes 2.5, which covers z 0 to 5.
            bounds.center = new Vector3(bounds.center.x, bounds.center.y, bounds.center.z + _halfHeight);
            bounds.extents = new Vector3(bounds.extents.x, bounds.extents.y,  bounds.extents.z + _halfHeight);

            return bounds;
        }
        
        /// <summary>
        /// 3d 에서 2d 로 변환하는 컨버팅 매트릭스를 반환하는 함수<br/>
        /// ※ 단 1도 건들지 마시오 ※
        /// </summary>
        /// <param name="points2d">3d 기반, 2d 로 컨버팅할 좌표들</param>
        /// <param name="points">2d 기준, 변환된 좌표들</param>
        /// <param name="colliderOffset">Collider Offset 값</param>
        private Matrix4x4 GetMatrix(IReadOnlyList<Vector2> points2d, out Vector3[] points, Vector2 colliderOffset)
        {
            points = new Vector3[points2d.Count];

            for (int i = 0; i < points.Length; i++)
            {
                Vector2 p = points2d[i] + colliderOffset;
                // The collider offset is added first. A path point (1, 2) with offset (0.5, 0)
                // becomes (1.5, 0, 2).
                points[i] = new Vector3(p.x, 0, p.y);
            }
     
            // Euler(-90, 0, 0) turns (x, 0, y) back into (x, y, 0). The object's local-to-world
            // matrix then places the shape where the collider lies in the scene.
            return transform.localToWorldMatrix * Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(-90,0,0), Vector3.one);
        }
    }
}
