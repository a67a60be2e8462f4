/*
 * Relays the events of the GrabbableObjectTrigger on the same GameObject to UnityEvents that
 * NodeCanvas conditions can watch. The enter and exit events pass the object straight through. The
 * land and rise events each carry a grabber and an object and are split into a "By" event with the
 * grabber and a plain event with the object. Listeners are added in OnEnable and removed in
 * OnDisable, so nothing is relayed while this component is disabled.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Grabbing.NodeCanvas
{
    /// <summary>
    /// <see cref="GrabbableObjectTrigger"/>의 이벤트를 전달하는 임시 클래스
    /// </summary>
    [RequireComponent(typeof(GrabbableObjectTrigger))]
    public class GrabbableObjectTriggerFowarder : MonoBehaviour
    {
        #region AboutField
        /// <summary>
        /// Groups the six forwarded events under one inspector foldout.
        /// </summary>
        private const string FOLDOUT_LABEL_EVENT = "포워드 이벤트";

        /// <summary>
        /// When left empty, it is filled from the same GameObject by OnValidate or OnEnable.
        /// </summary>
        [SerializeField, InfoBox("NodeCanvas에서 상태 전환 조건으로 Check Unity Event(전달 받으려는 유형 이름)를 사용할 수 있습니다.\n" +
        "전달 받으려는 이름은 아래의 이벤트를 참고해주세요."), Label("이벤트를 전달 받을 트리거 컴포넌트")]
        private GrabbableObjectTrigger _trigger;

        /// <summary>
        /// Receives the object that entered, unchanged.
        /// </summary>
        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT)]
        [Label("물체가 들어왔을 때")]
        public UnityEvent<GrabbableObject> Event_OnObjectEnter { get; private set; }

        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT)]
        [Label("물체가 나갔을 때")]
        public UnityEvent<GrabbableObject> Event_OnObjectExit { get; private set; }

        
        /// <summary>
        /// Receives only the object half of a landing; the grabber half goes to
        /// Event_OnObjectLandBy.
        /// </summary>
        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT)]
        [Label("물체가 내려졌을 때 [물체]")]
        public UnityEvent<GrabbableObject> Event_OnObjectLand { get; private set; }
        
        /// <summary>
        /// Receives only the grabber that put the object down.
        /// </summary>
        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT)]
        [Label("물체가 내려졌을 때 [잡기자]")]
        public UnityEvent<ObjectGrabber> Event_OnObjectLandBy { get; private set; }
        

        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT)]
        [Label("물체가 들려질 때 [물체]")]
        public UnityEvent<GrabbableObject> Event_OnObjectRise { get; private set; }
        
        /// <summary>
        /// Receives only the grabber that lifted the object; the object half goes to
        /// Event_OnObjectRise.
        /// </summary>
        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT)]
        [Label("물체가 들려질 때 [잡기자]")]
        public UnityEvent<ObjectGrabber> Event_OnObjectRiseBy { get; private set; }
        #endregion

        /// <summary>
        /// Editor-only lookup that runs only when the field is empty, logging when the GameObject
        /// has no trigger.
        /// </summary>
        private void OnValidate()
        {
            if (!_trigger)
            {
                if (!TryGetComponent<GrabbableObjectTrigger>(out _trigger))
                {
                    Debug.LogError($"[{nameof(GrabbableObjectTriggerFowarder)}] 사용 가능한 {nameof(GrabbableObjectTrigger)} 컴포넌트를 찾을 수 없습니다.");
                }
            }
        }

        #region MONO
        /// <summary>
        /// No listener is removed first here, because OnDisable already removes all four each time,
        /// so enable and disable cycles never register one twice.
        /// </summary>
        public void OnEnable()
        {
            if (!_trigger)
            {
                // Runtime fallback for a reference that was never set in the editor.
                _trigger = GetComponent<GrabbableObjectTrigger>();
            }

            if (_trigger)
            {
                _trigger.Event_OnObjectEnter.AddListener(Forward_OnObjectEnter);
                _trigger.Event_OnObjectExit.AddListener(Forward_OnObjectExit);

                _trigger.Event_OnObjectLand.AddListener(Forward_OnObjectLand);
                _trigger.Event_OnObjectRise.AddListener(Forward_OnObjectRise);
            }
        }

        /// <summary>
        /// Mirrors OnEnable exactly; adding a subscription there needs a matching removal here.
        /// </summary>
        private void OnDisable()
        {
            if (_trigger)
            {
                _trigger.Event_OnObjectEnter.RemoveListener(Forward_OnObjectEnter);
                _trigger.Event_OnObjectExit.RemoveListener(Forward_OnObjectExit);

                _trigger.Event_OnObjectLand.RemoveListener(Forward_OnObjectLand);
                _trigger.Event_OnObjectRise.RemoveListener(Forward_OnObjectRise);
            }
        }

        public void OnDestroy()
        {
            // OnDisable, which runs before OnDestroy, has already unsubscribed from the trigger; the
            // trigger may outlive this forwarder.
            Event_OnObjectEnter?.RemoveAllListeners();
            Event_OnObjectExit?.RemoveAllListeners();
            Event_OnObjectLandBy?.RemoveAllListeners();
            Event_OnObjectLand?.RemoveAllListeners();
            Event_OnObjectRiseBy?.RemoveAllListeners();
            Event_OnObjectRise?.RemoveAllListeners();
        }
        #endregion

        #region ForwardingMethods
        /// <summary>
        /// Enter and exit carry only the object, so they are passed through one-to-one.
        /// </summary>
        private void Forward_OnObjectEnter(GrabbableObject sender)
        {
            Event_OnObjectEnter?.Invoke(sender);
        }

        private void Forward_OnObjectExit(GrabbableObject sender)
        {
            Event_OnObjectExit?.Invoke(sender);
        }

        /// <summary>
        /// The grabber is invoked before the object, for example the LandBy listeners run before
        /// the Land listeners on one drop.
        /// </summary>
        private void Forward_OnObjectLand(ObjectGrabber sender, GrabbableObject grabbableObject)
        {
            Event_OnObjectLandBy?.Invoke(sender);
            Event_OnObjectLand?.Invoke(grabbableObject);
        }

        /// <summary>
        /// Same order for lifting: first the grabber, then the object.
        /// </summary>
        private void Forward_OnObjectRise(ObjectGrabber sender, GrabbableObject grabbableObject)
        {
            Event_OnObjectRiseBy?.Invoke(sender);
            Event_OnObjectRise?.Invoke(grabbableObject);
        }
        #endregion
    }
}
