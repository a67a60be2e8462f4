/*
 * Marks an area where a grabbable object can be snapped into place, and answers whether a given
 * object may snap there. Callers ask IsSnappable, read SnapPosition for where to place the object,
 * and then call OnSnapPredicated or OnSnap. Each of those two first invokes its inspector
 * UnityEvent and then hands this snapper to the object's matching Forward method. The same
 * conditions array decides whether an object may snap.
 */
using NaughtyAttributes;
using TalviNex.Grabbing.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.Grabbing
{
    /// <summary>
    /// 특정 넓이의 트리거 안에 놓여졌을 경우, 놓이는 대상을 중앙으로 정렬 시킴(스냅).
    /// </summary>
    [RequireComponent(typeof(Collider2D))]
    public class GrabbableObjectSnapper : MonoBehaviour
    {
        private const string FOLDOUT_LABEL_EVENT = "이벤트";

        /// <summary>
        /// Every non-null entry must pass for a snap to be allowed.
        /// </summary>
        [field: SerializeField, Label("스냅 가능 조건"), Tooltip("조건이 없으면 어떤 물체든 고정합니다.")]
        public GrabbingObjectCondition[] ConditionPresets { get; protected set; }

        [Label("강제 모드"), Tooltip("내려놓지 못하는 상태에 관계 없이 무조건 배치가 가능해지도록 지정합니다.")]
        public bool ForceSnapMode;

        [field: SerializeField, Label("스냅 위치 트랜스폼"), Tooltip("내려놓을 위치를 강제하려는 위치를 나타내는 트랜스폼을 지정합니다.")]
        public Transform SnapPositionTarget { get; protected set; }
        
        /// <summary>
        /// Falls back to this object's own position when no target is set or the target has been
        /// destroyed at runtime.
        /// </summary>
        public virtual Vector3 SnapPosition
        {
            get
            {
                if (!SnapPositionTarget)
                {
                    return transform.position;
                }

                return SnapPositionTarget.position;
            }
        }
        
        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("물체가 내려져 스냅됨이 예상 될 때")]
        public UnityEvent<ObjectGrabber, GrabbableObject> Event_OnSnapPredicated { get; private set; }

        /// <summary>
        /// Keeps values saved under the earlier backing-field name, so existing scenes and prefabs
        /// keep their listeners.
        /// </summary>
        [field: FormerlySerializedAs("<UnityEvent_OnSnap>k__BackingField")]
        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("물체가 스냅 되었을 때")]
        public UnityEvent<ObjectGrabber, GrabbableObject> Event_OnSnap { get; private set; }
        
        /// <summary>
        /// Runs in the editor when the component is loaded or edited, and fills an empty target
        /// with this transform so a target is set by default.
        /// </summary>
        protected virtual void OnValidate()
        {
            if (!SnapPositionTarget)
            {
                SnapPositionTarget = transform;
            }
        }

        /// <summary>
        /// RemoveAllListeners clears only listeners added from code; persistent listeners set in
        /// the inspector are left in place.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Event_OnSnapPredicated?.RemoveAllListeners();
            
            Event_OnSnap?.RemoveAllListeners();
        }
        
        /// <summary>
        /// Works as an AND over the conditions, with null entries skipped. With [A, null, B], if A
        /// passes and B fails, the result is false. An array that holds only null entries returns
        /// true, the same as an empty one.
        /// </summary>
        public virtual bool IsSnappable(ObjectGrabber objectGrabber, GrabbableObject grabbableObject)
        {
            if (!grabbableObject)
            {
                return false;
            }

            if (ConditionPresets.Length == 0)
            {
                return true;
            }
            
            foreach (var condition in ConditionPresets)
            {
                if (!condition)
                {
                    continue;
                }

                if (!condition.IsSatisfied(objectGrabber, grabbableObject))
                {
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// The UnityEvent fires before the object is told, so inspector listeners run before the
        /// object's own handling.
        /// </summary>
        public virtual void OnSnapPredicated(ObjectGrabber objectGrabber, GrabbableObject grabbingObject)
        {
            Event_OnSnapPredicated?.Invoke(objectGrabber, grabbingObject);
            
            grabbingObject.Forward_OnSnapPredicated(this);
        }
        
        public virtual void OnSnap(ObjectGrabber objectGrabber, GrabbableObject grabbingObject)
        {
            // 에디터 이벤트 트리거
            Event_OnSnap?.Invoke(objectGrabber, grabbingObject);
            
            grabbingObject.Forward_OnSnap(this);
        }
    }
}
