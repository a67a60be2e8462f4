/*
 * Relays the two-argument (grabber, object) events of the GrabbableObjectSnapper on the same
 * GameObject as pairs of single-argument UnityEvents, one carrying the grabber and one the object,
 * so NodeCanvas conditions can listen to each. The snapper reference is filled in the editor by
 * OnValidate or at runtime by OnEnable. Subscription happens on enable and is undone only on
 * destroy, so events keep relaying while this component is disabled.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Grabbing.NodeCanvas
{
    /// <summary>
    /// <see cref="GrabbableObjectSnapper"/>의 이벤트를 전달하는 임시 클래스
    /// </summary>
    [RequireComponent(typeof(GrabbableObjectSnapper))]
    public class GrabbableObjectSnapperForwarder : MonoBehaviour
    {
        #region AboutField
        /// <summary>
        /// Shared by the four event properties so the inspector groups them under one foldout.
        /// </summary>
        private const string FOLDOUT_LABEL_EVENT = "포워드 이벤트";

        /// <summary>
        /// Left empty, it is filled from the same GameObject, which RequireComponent guarantees has
        /// a snapper.
        /// </summary>
        [SerializeField, InfoBox("NodeCanvas에서 상태 전환 조건으로 Check Unity Event(전달 받으려는 유형 이름)를 사용할 수 있습니다.\n" +
        "전달 받으려는 이름은 아래의 이벤트를 참고해주세요."), Label("이벤트를 전달 받을 트리거 컴포넌트")]
        private GrabbableObjectSnapper _snapper;

        /// <summary>
        /// field: targets the auto-property's backing field so Unity serializes it, while private
        /// set keeps the instance under inspector control.
        /// </summary>
        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT)]
        [Label("물체가 내려져 스냅됨이 예상 될 때 [물체]")]
        public UnityEvent<GrabbableObject> Event_OnSnapPredicated { get; private set; }

        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT)]
        [Label("물체가 스냅 되었을 때 [물체]")]
        public UnityEvent<GrabbableObject> Event_OnSnap { get; private set; }

        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT)]
        [Label("물체가 내려져 스냅됨이 예상 될 때 [잡기자]")]
        public UnityEvent<ObjectGrabber> Event_OnSnapPredicatedBy { get; private set; }

        [field: SerializeField, Foldout(FOLDOUT_LABEL_EVENT)]
        [Label("물체가 스냅 되었을 때 [잡기자]")]
        public UnityEvent<ObjectGrabber> Event_OnSnapBy { get; private set; }
        #endregion

        /// <summary>
        /// Runs in the editor and only looks for a snapper when the reference is empty, so a
        /// hand-assigned one is kept.
        /// </summary>
        private void OnValidate()
        {
            if (!_snapper)
            {
                if (!TryGetComponent<GrabbableObjectSnapper>(out _snapper))
                {
                    Debug.LogError($"[{nameof(GrabbableObjectSnapperForwarder)}] 사용 가능한 {nameof(GrabbableObjectSnapper)} 컴포넌트를 찾을 수 없습니다.");
                }
            }
        }

        #region MONO
        public void OnEnable()
        {
            if (!_snapper)
            {
                _snapper = GetComponent<GrabbableObjectSnapper>();
            }

            if (_snapper)
            {
                // Listeners are removed before being added on every enable, so re-enabling does not
                // register them twice; they are removed for good on destroy.
                _snapper.Event_OnSnapPredicated.RemoveListener(Forward_OnSnapPredicated);
                _snapper.Event_OnSnap.RemoveListener(Forward_OnSnap);
                _snapper.Event_OnSnapPredicated.AddListener(Forward_OnSnapPredicated);
                _snapper.Event_OnSnap.AddListener(Forward_OnSnap);
            }
        }

        /// <summary>
        /// RemoveAllListeners clears only listeners added in code; listeners wired in the inspector
        /// are persistent and stay.
        /// </summary>
        public void OnDestroy()
        {
            if (_snapper)
            {
                _snapper.Event_OnSnapPredicated.RemoveListener(Forward_OnSnapPredicated);
                _snapper.Event_OnSnap.RemoveListener(Forward_OnSnap);
            }

            Event_OnSnapPredicated?.RemoveAllListeners();
            Event_OnSnap?.RemoveAllListeners();
            Event_OnSnapPredicatedBy?.RemoveAllListeners();
            Event_OnSnapBy?.RemoveAllListeners();
        }
        #endregion

        #region ForwardingMethods
        /// <summary>
        /// The grabber event fires before the object event, so a graph reacting to both sees the
        /// grabber first.
        /// </summary>
        private void Forward_OnSnapPredicated(ObjectGrabber sender, GrabbableObject grabbableObject)
        {
            Event_OnSnapPredicatedBy?.Invoke(sender);
            Event_OnSnapPredicated?.Invoke(grabbableObject);
        }

        /// <summary>
        /// Same order as above: first Event_OnSnapBy with the grabber, then Event_OnSnap with the
        /// object.
        /// </summary>
        private void Forward_OnSnap(ObjectGrabber sender, GrabbableObject grabbableObject)
        {
            Event_OnSnapBy?.Invoke(sender);
            Event_OnSnap?.Invoke(grabbableObject);
        }
        #endregion
    }
}
