/*
 * Keeps a set of child GameObjects, each holding one 2D collider at its own whole-number Z, so one
 * shape covers a range of Z levels. SetUpChildrenColliders fits the child count to the range
 * between _lowZ and _highZ, or to just its two ends. It then places and names each child at its Z
 * and gives every child a collider of the type in _colliderType, with child 0's settings.
 * CopyCollider2D is the shared copier, used there and by Editor_SyncColliders.
 */
using NaughtyAttributes;
using System;
using System.Linq;
using UnityEngine;

namespace TalviNex.Layered2DSystem
{
    public class Layered2DCollider : MonoBehaviour
    {
        /// <summary>
        /// Selects the Collider2D subclass the children receive; ColliderComponentType turns it
        /// into the component type.
        /// </summary>
        private enum ColliderType
        {
            Box,
            Circle,
            Capsule,
            Edge,
            Polygon
        }

        [SerializeField, Label("충돌체 타입")] private ColliderType _colliderType;
        /// <summary>
        /// Ends of the Z range; they may be entered in either order because SetUpChildrenColliders
        /// uses their min and max.
        /// </summary>
        [SerializeField] internal int _lowZ;
        [SerializeField] internal int _highZ;

        [SerializeField, Label("경량 Gizmos 그리기"), Tooltip("하위에 여러 충돌체가 있더라도 하나의 Gizmos만 그립니다."),
        InfoBox("EdgeCollider2D는 Gizmos를 지원하지 않습니다.", EInfoBoxType.Normal)]
        private bool _lightWeightGizmos = true;
        
        /// <summary>
        /// When set, every whole Z between the two ends gets a child; otherwise only the two ends
        /// do.
        /// </summary>
        [SerializeField, Tooltip("두 지점 사이 빈 공간도 콜라이더로 채웁니다.")] private bool _continuousColliders;

        // 충돌체 종류에 따라 Collider2D 컴포넌트 리턴 타입을 반환해주는 프로퍼티
        public Type ColliderComponentType
        {
            get
            {
                switch (_colliderType)
                {
                    case ColliderType.Box:
                        return typeof(BoxCollider2D);
                    case ColliderType.Capsule:
                        return typeof(CapsuleCollider2D);
                    case ColliderType.Circle:
                        return typeof(CircleCollider2D);
                    case ColliderType.Edge:
                        return typeof(EdgeCollider2D);
                    case ColliderType.Polygon:
                        return typeof(PolygonCollider2D);
                    default:
                        return null;
                }
            }
        }

        // EditorOnly
        public void Editor_SyncColliders()
        {
            // 첫번째 충돌체를 제외한 모든 충돌체를 첫번째 충돌체와 동일하게 설정합니다. (Shallow copy)
            var colliders = transform.Cast<Transform>().Select(tr => tr.GetComponent<Collider2D>()).ToArray();
            // Enumerating a Transform yields its direct children in order, so index 0 is the first
            // child and each entry is that child's first Collider2D.
            for (var i = 1; i < colliders.Length; i++)
            {
                CopyCollider2D(colliders[0], colliders[i]);
            }
        }

        /// <summary>
        /// Runs in three passes: add or remove children until the count fits, set each child's Z
        /// and name from highest to lowest, then give each child a collider of the chosen type.
        /// </summary>
        private void SetUpChildrenColliders()
        {
            // 액션 메서드
            void CreateGameObject()
            {
                // The child takes this object's layer, and with worldPositionStays false it keeps
                // a zero local offset.
                var go = new GameObject();
                go.transform.SetParent(transform, false);
                go.layer = gameObject.layer;
            }

            void SetGameObjectZPosition(GameObject go, float z)
            {
                go.name = $"{_colliderType.ToString()}Collider2D : {z}";
                var position = go.transform.position;
                position.z = z;
                go.transform.position = position;
            }

            // Unity's == treats a destroyed component as null, so a destroyed instance returns
            // here before using its transform.
            if (this == null)
            {
                return;
            }

            // Example: _lowZ 3 and _highZ 0 give lowestZ 0 and highestZ 3, so four children with
            // continuous colliders or two without.
            var lowestZ = Mathf.Min(_lowZ, _highZ);
            var highestZ = Mathf.Max(_lowZ, _highZ);

            // 하위 오브젝트 개수 = 가장 높은 Z - 가장 낮은 Z + 1
            var childObjectCount = highestZ - lowestZ + 1;

            // 양 끝만 설정할 경우 2개
            if (!_continuousColliders)
            {
                childObjectCount = Mathf.Min(childObjectCount, 2);
            }

            var childCount = transform.childCount;

            // 생성하거나 파괴할 오브젝트 개수 = 설정할 개수 - 현재 개수
            var diff = childObjectCount - childCount;

            // DestroyImmediate removes at once, so childCount drops each pass; with 5 children and
            // a target of 2, diff is -3 and the last three go.
            for (var i = 0; i < Mathf.Abs(diff); i++)
            {
                if (diff > 0)
                {
                    // 루프당 1개의 오브젝트를 생성
                    CreateGameObject();
                }
                else
                {
                    // 루프당 1개의 오브젝트를 파괴하여 목표 개수 만들기
                    DestroyImmediate(transform.GetChild(transform.childCount - 1).gameObject);
                }
            }

            // Z 설정 체크
            var index = 0;
            // Counting Z down means child 0 always gets highestZ; in the 0 to 3 example child 0
            // gets 3 and child 1 gets 0, or children 0 to 3 get 3, 2, 1, 0 when continuous.
            for (var i = highestZ; i >= lowestZ; i--)
            {
                if (_continuousColliders || i == highestZ || i == lowestZ) // _continuousColliders가 활성화되있지 않으면 High Z와 Low Z만 설정합니다.
                {
                    SetGameObjectZPosition(transform.GetChild(index++).gameObject, i);
                }
            }

            // 흔적 청소
            foreach (Transform tr in transform)
            {
                // Children are visited in order, so child 0 is converted first and later children
                // copy from its new collider.
                if (tr.TryGetComponent(out Collider2D collider))
                {
                    // Collider Component가 다를 경우 Collider 교체
                    if (collider.GetType() != ColliderComponentType)
                    {
                        // The new collider is added before the old one is destroyed so its values
                        // can still be read; across types only isTrigger and offset carry over.
                        var newCollider = (Collider2D)tr.gameObject.AddComponent(ColliderComponentType);
                        CopyCollider2D(collider, newCollider);
                        DestroyImmediate(collider);
                    }
                    else // 수정된 충돌체 같은 타입인 경우 설정 복사
                    {
                        CopyCollider2D(transform.GetChild(0).GetComponent<Collider2D>(), collider);
                    }
                }
                else // 충돌체가 없으면 추가
                {
                    var newCollider = (Collider2D)tr.gameObject.AddComponent(ColliderComponentType);
                    CopyCollider2D(transform.GetChild(0).GetComponent<Collider2D>(), newCollider);
                }
            }
        }

        // 콜라이더 복사
        private void CopyCollider2D(Collider2D source, Collider2D destination)
        {
            // 액션 메서드
            void CopyBoxCollider2D(BoxCollider2D from, BoxCollider2D to)
            {
                to.size = from.size;
                to.edgeRadius = from.edgeRadius;
                to.autoTiling = from.autoTiling;
            }

            void CopyCircleCollider2D(CircleCollider2D from, CircleCollider2D to)
            {
                to.radius = from.radius;
            }

            void CopyPolygonCollider2D(PolygonCollider2D from, PolygonCollider2D to)
            {
                to.autoTiling = from.autoTiling;
                to.points = from.points;
                to.pathCount = from.pathCount;

                // pathCount is set beforehand so each index given to SetPath exists on the
                // destination.
                for (int i = 0; i < from.pathCount; ++i)
                {
                    to.SetPath(i, from.GetPath(i));
                }
            }

            void CopyCapsuleCollider2D(CapsuleCollider2D from, CapsuleCollider2D to)
            {
                to.size = from.size;
                to.direction = from.direction;
            }

            void CopyEdgeCollider2D(EdgeCollider2D from, EdgeCollider2D to)
            {
                to.points = from.points;
                to.edgeRadius = from.edgeRadius;
            }

            // Every Collider2D has these two, so they copy even across types; the branches below
            // copy shape fields only when both sides are the same subclass.
            destination.isTrigger = source.isTrigger;
            destination.offset = source.offset;

            if (source is BoxCollider2D && destination is BoxCollider2D)
            {
                CopyBoxCollider2D((BoxCollider2D)source, (BoxCollider2D)destination);
                return;
            }
            if (source is CircleCollider2D && destination is CircleCollider2D)
            {
                CopyCircleCollider2D((CircleCollider2D)source, (CircleCollider2D)destination);
                return;
            }
            if (source is PolygonCollider2D && destination is PolygonCollider2D)
            {
                CopyPolygonCollider2D((PolygonCollider2D)source, (PolygonCollider2D)destination);
                return;
            }
            if (source is CapsuleCollider2D && destination is CapsuleCollider2D)
            {
                CopyCapsuleCollider2D((CapsuleCollider2D)source, (CapsuleCollider2D)destination);
                return;
            }
            if (source is EdgeCollider2D && destination is EdgeCollider2D)
            {
                CopyEdgeCollider2D((EdgeCollider2D)source, (EdgeCollider2D)destination);
            }
        }
    }
}
