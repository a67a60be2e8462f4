/*
 * Watches 2D trigger contacts and reports when a collider carrying a GrabbableObject enters or
 * leaves. Reports are filtered by optional conditions and an ignore-trigger flag. Land and rise
 * reports are not driven by physics here; they are public methods for other code to call. Every
 * report logs a line, invokes its UnityEvent, and then passes this trigger to the object's
 * matching Forward method.
 */
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;
using TalviNex.Grabbing.Data;
using UnityEngine.Serialization;

namespace TalviNex.Grabbing
{
    /// <summary>
    /// 어떤 물체가 들어왔을 때 특정 이벤트를 발생시키도록 구성된 트리거.<br/>
    /// GrabbableObject의 트리거 전달에 의존.
    /// </summary>
    public class GrabbableObjectTrigger : MonoBehaviour
    {
        /// <summary>
        /// Shared label that groups the four event fields under one foldout in the inspector.
        /// </summary>
        private const string FOLDOUT_LABEL_EVENT = "이벤트";

        [field: SerializeField, Label("이벤트 발생 조건"), Tooltip("조건이 없으면 어떤 물체든 이벤트를 발생 합니다.")]
        public GrabbingObjectCondition[] ConditionPresets { get; protected set; }
        
        /// <summary>
        /// Keeps event wiring that was saved under the earlier backing-field name; the same holds
        /// for the exit, land and rise fields below.
        /// </summary>
        [field: FormerlySerializedAs("<UnityEvent_OnObjectEnter>k__BackingField")]
        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("물체가 들어왔을 때")]
        public UnityEvent<GrabbableObject> Event_OnObjectEnter { get; private set; }
        
        [field: FormerlySerializedAs("<UnityEvent_OnObjectExit>k__BackingField")]
        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("물체가 나갔을 때")]
        public UnityEvent<GrabbableObject> Event_OnObjectExit { get; private set; }
        
        [field: FormerlySerializedAs("<UnityEvent_OnObjectLand>k__BackingField")]
        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("물체가 떨어졌을 때")]
        public UnityEvent<ObjectGrabber, GrabbableObject> Event_OnObjectLand { get; private set; }
        
        [field: FormerlySerializedAs("<UnityEvent_OnObjectRise>k__BackingField")]
        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT), Label("물체가 들렸을 때")]
        public UnityEvent<ObjectGrabber, GrabbableObject> Event_OnObjectRise { get; private set; }

        /// <summary>
        /// When set, contacts from colliders marked as triggers are dropped before any other check.
        /// </summary>
        [SerializeField, Label("들어온 오브젝트가 트리거일 경우 무시")]
        private bool _ignoreTrigger;
        
        /// <summary>
        /// Clears only listeners added from code; listeners set in the inspector stay.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Event_OnObjectEnter?.RemoveAllListeners();
            
            Event_OnObjectExit?.RemoveAllListeners();
            
            Event_OnObjectLand?.RemoveAllListeners();
            
            Event_OnObjectRise?.RemoveAllListeners();
        }
        
        /// <summary>
        /// Same rule as the snapper's check. The object must exist, an empty list allows any
        /// object, null entries are skipped, and one failing condition rejects the object. With [A,
        /// B], if A passes and B fails, the result is false.
        /// </summary>
        public virtual bool IsTriggerable(ObjectGrabber objectGrabber, GrabbableObject grabbableObject)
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
        /// Called from OnTriggerEnter2D once the filters pass, and also open to other callers. The
        /// grabbable object must be non-null, because its name is read for the log.
        /// </summary>
        public virtual void OnObjectEnter(GrabbableObject grabbableObject)
        {
            UnityEngine.Debug.Log($"[GrabbableObjectTrigger] OnObjectEnter : {grabbableObject.name}");
            
            Event_OnObjectEnter?.Invoke(grabbableObject);
            
            grabbableObject.Forward_OnTriggerEnter(this);
        }

        public virtual void OnObjectExit(GrabbableObject grabbableObject)
        {
            UnityEngine.Debug.Log($"[GrabbableObjectTrigger] OnObjectExit : {grabbableObject.name}");
            
            Event_OnObjectExit?.Invoke(grabbableObject);
            
            grabbableObject.Forward_OnTriggerExit(this);
        }

        /// <summary>
        /// Takes the sender explicitly, because the caller supplies which grabber caused the
        /// landing. Both arguments must be non-null, because both names are logged.
        /// </summary>
        public virtual void OnObjectLand(ObjectGrabber sender, GrabbableObject grabbableObject)
        {
            UnityEngine.Debug.Log($"[GrabbableObjectTrigger] OnObjectLand : {sender.name} -> {grabbableObject.name}");
            
            Event_OnObjectLand?.Invoke(sender, grabbableObject);
            
            grabbableObject.Forward_OnTriggerLand(this);
        }
        
        public virtual void OnObjectRise(ObjectGrabber sender, GrabbableObject grabbableObject)
        {
            UnityEngine.Debug.Log($"[GrabbableObjectTrigger] OnObjectRise : {sender.name} -> {grabbableObject.name}");
            
            Event_OnObjectRise?.Invoke(sender, grabbableObject);
            
            grabbableObject.Forward_OnTriggerRise(this);
        }
        
        /// <summary>
        /// Order of checks: the trigger-collider filter, then the component lookup, then the
        /// conditions. TryGetComponent looks only on the collider's own game object, so a
        /// GrabbableObject on a parent is not found.
        /// </summary>
        protected virtual void OnTriggerEnter2D(Collider2D collider)
        {
            if (_ignoreTrigger && collider.isTrigger)
            {
                return;
            }
            
            if (!collider.TryGetComponent(out GrabbableObject grabbableObject))
            {
                return;
            }

            // Conditions are judged against the grabber holding the object at the moment of
            // contact.
            if (!IsTriggerable(grabbableObject.Grabber, grabbableObject))
            {
                return;
            }
            
            OnObjectEnter(grabbableObject);
        }

        /// <summary>
        /// Conditions are checked again at exit. If an object passed on entry but fails now, for
        /// example because its grabber changed, no exit is reported for it.
        /// </summary>
        protected virtual void OnTriggerExit2D(Collider2D collider)
        {
            if (_ignoreTrigger && collider.isTrigger)
            {
                return;
            }
            
            if (!collider.TryGetComponent(out GrabbableObject grabbableObject))
            {
                return;
            }
            
            if (!IsTriggerable(grabbableObject.Grabber, grabbableObject))
            {
                return;
            }
            
            OnObjectExit(grabbableObject);
        }
    }
}
