/*
 * A point that a hangable can hang from, exposing the parent Transform, the 2D hanging and landing
 * positions and a snap position, all read from assigned Transforms. OnHang and OnReleased switch
 * IsHanging through StartHanging and FinishHanging and raise the matching inspector events.
 * Hangables check IsHanging to refuse an anchor already in use. Subclasses can override the three
 * callbacks; OnHanged does nothing here.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Hangable
{
    public class HangableAnchor : MonoBehaviour, IAnchor
    {
        [field: SerializeField, NaughtyAttributes.Label("물체가 매달릴 Transform")]
        public Transform AnchorTransform { get; private set; }
        [SerializeField, NaughtyAttributes.Label("매달릴 위치 Transform")]
        private Transform _hangingPointTransform;
        [SerializeField, NaughtyAttributes.Label("착지 위치 Transform")]
        private Transform _landingPointTransform;
        [SerializeField, NaughtyAttributes.Label("매달린 오브젝트 Snap 위치")]
        private Transform _objectSnapPoint;
        [SerializeField, NaughtyAttributes.Foldout("이벤트"), NaughtyAttributes.Label("매달리기 시작 할 때")]
        private UnityEvent _onStartHanging = new UnityEvent();
        [SerializeField, NaughtyAttributes.Foldout("이벤트"), NaughtyAttributes.Label("매달리기 끝난 뒤 원래 위치로 돌아올 때")]
        private UnityEvent _onFinishHanging = new UnityEvent();

        /// <summary>
        /// Only X and Y are kept, because Z is dropped by the Vector3-to-Vector2 conversion.
        /// </summary>
        public Vector2 HangingPoint => _hangingPointTransform.position;
        public Vector2 LandingPoint => _landingPointTransform.position;
        public Vector3 ObjectSnapPosition => _objectSnapPoint.position;
        public bool IsHanging { get; private set; }

        public virtual void OnHang(IHangable target)
        {
            StartHanging();
        }
        public virtual void OnHanged(IHangable target, bool initialAnchor)
        {

        }
        public virtual void OnReleased(IHangable target)
        {
            FinishHanging();
        }

        /// <summary>
        /// The flag is set before the event is invoked, so listeners already see IsHanging as true.
        /// </summary>
        protected void StartHanging()
        {
            IsHanging = true;
            _onStartHanging.Invoke();
        }
        protected void FinishHanging()
        {
            IsHanging = false;
            _onFinishHanging.Invoke();
        }
    }
}
