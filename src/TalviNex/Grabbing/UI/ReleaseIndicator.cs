/*
 * Shows a release indicator while the assigned ObjectGrabber holds something. Its grab and release
 * events create or tear down an instance of IndicatorViewPrefab, and Update then repositions that
 * instance each frame from the grabber's release prediction. Show/Hide and
 * CanRelease/CannotRelease changes are detected by comparing against cached last states. Each
 * change goes out first through the UnityEvents and then to the view itself. Teardown is delayed
 * by 0.05 seconds of real time and clears the cached states, so the next update announces every
 * state again.
 */
using System.Collections;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.Grabbing.UI
{
    public class ReleaseIndicator : MonoBehaviour
    {
        /// <summary>
        /// The live view instance. It is null while nothing is held or once teardown has begun, and
        /// a null value makes UpdateIndicator return early.
        /// </summary>
        private ReleaseIndicatorView _indicatorView;

        /// <summary>
        /// Last broadcast release and visibility states. Null means nothing has been announced yet,
        /// so the next UpdateIndicator broadcasts the current state without comparing.
        /// </summary>
        private bool? _wasCanDrop;
        private bool? _wasVisible;

        [field: SerializeField]
        [field: Label("표시할 대상")]
        [field: Tooltip("인디케이터를 띄울 ObjectGrabber 대상입니다.")]
        public ObjectGrabber Controller { get; private set; }

        [field: SerializeField]
        [field: Label("표시자 프리펩")]
        [field: Tooltip("인디케이터를 표시하는 데 사용할 프리펩입니다. (ReleaseIndicatorView컴포넌트를 가진 프리펩 한정)")]
        public ReleaseIndicatorView IndicatorViewPrefab { get; private set; }

        /// <summary>
        /// Polled every frame. Flipping it toggles the view's GameObject and fires Show or Hide on
        /// the next update, and while it is false the position, trajectory and release state are
        /// not refreshed.
        /// </summary>
        [Label("표시 상태")]
        [Tooltip("인디케이터의 표시 상태를 나타냅니다.")]
        public bool IsVisible;

        private const string FOLDOUT_LABEL_UNITY_EVENT = "유니티 이벤트";

        public const string LABEL_ON_DISPLAY_STATE_CHANGED = "[고급 기능] 표시 상태가 전환 되었을 때";
        public const string LABEL_ON_SHOW = "인디케이터가 표시될 때";
        public const string LABEL_ON_HIDE = "인디케이터가 숨겨질 때";
        public const string LABEL_ON_CAN_RELEASE = "내려놓을 수 있어 질 때";
        public const string LABEL_ON_CANNOT_RELEASE = "내려놓을 수 없게 될 때";

        /// <summary>
        /// FormerlySerializedAs keeps listeners that were saved under the previous field names
        /// wired when the data is loaded.
        /// </summary>
        [field: FormerlySerializedAs("UnityEvent_OnShow")]
        [field: Foldout(FOLDOUT_LABEL_UNITY_EVENT)]
        [field: Label(LABEL_ON_SHOW)]
        [field: SerializeField]
        public UnityEvent Event_OnShow { get; private set; }

        [field: FormerlySerializedAs("UnityEvent_OnHide")]
        [field: Foldout(FOLDOUT_LABEL_UNITY_EVENT)]
        [field: Label(LABEL_ON_HIDE)]
        [field: SerializeField]
        public UnityEvent Event_OnHide { get; private set; }

        [field: FormerlySerializedAs("UnityEvent_OnCanRelease")]
        [field: Foldout(FOLDOUT_LABEL_UNITY_EVENT)]
        [field: Label(LABEL_ON_CAN_RELEASE)]
        [field: SerializeField]
        public UnityEvent Event_OnCanRelease { get; private set; }

        [field: FormerlySerializedAs("UnityEvent_OnCannotRelease")]
        [field: Foldout(FOLDOUT_LABEL_UNITY_EVENT)]
        [field: Label(LABEL_ON_CANNOT_RELEASE)]
        [field: SerializeField]
        public UnityEvent Event_OnCannotRelease { get; private set; }

        /// <summary>
        /// Fired before the matching specific event on every state change, carrying which of the
        /// four changes happened.
        /// </summary>
        [field: FormerlySerializedAs("UnityEvent_OnDisplayStateChanged")]
        [field: Foldout(FOLDOUT_LABEL_UNITY_EVENT)]
        [field: Label(LABEL_ON_DISPLAY_STATE_CHANGED)]
        [field: SerializeField]
        public UnityEvent<DisplayEventType> Event_OnDisplayStateChanged { get; private set; }

        public enum DisplayEventType
        {
            Show,
            Hide,
            CanRelease,
            CannotRelease
        }

        protected void OnValidate()
        {
        }

        /// <summary>
        /// Without a Controller nothing is subscribed and the indicator never appears. When enabled
        /// mid-grab, the grab handler is called directly because the grab event has already fired.
        /// </summary>
        private void OnEnable()
        {
            // 잡기자가 없습니다.
            if (!Controller)
            {
                Debug.LogError($"[{nameof(ReleaseIndicator)}] 내려놓기를 시각화 할 {nameof(ObjectGrabber)}가 없습니다.");
                return;
            }

            RegisterEventsToController();

            // 현재 잡고 있는 경우 강제로 인디케이터 호출
            if (Controller.IsGrabbing)
            {
                Controller_OnGrab(Controller.GrabbingObject);
            }
        }

        /// <summary>
        /// Unsubscribes first so no grab event can recreate the view during teardown.
        /// </summary>
        private void OnDisable()
        {
            if (Controller)
            {
                UnregisterEventsToController();

                if (Controller.IsGrabbing)
                {
                    Controller_OnRelease(Controller.GrabbingObject);
                }
            }

            // The teardown goes to GlobalCoroutineRunner rather than this component's
            // StartCoroutine, which Unity refuses on an inactive GameObject, so it is still
            // started when OnDisable comes from deactivation.
            GlobalCoroutineRunner.StartCoroutine(DestroyIndicator());
        }

        protected void OnDestroy()
        {
            // RemoveAllListeners drops only listeners added from code; listeners assigned in the
            // inspector stay serialized.
            Event_OnShow?.RemoveAllListeners();
            Event_OnHide?.RemoveAllListeners();
            Event_OnCanRelease?.RemoveAllListeners();
            Event_OnCannotRelease?.RemoveAllListeners();
            Event_OnDisplayStateChanged?.RemoveAllListeners();
        }

        private void Update()
        {
            UpdateIndicator();
        }

        /// <summary>
        ///   인디게이터 인스턴스를 생성합니다.
        /// </summary>
        private void CreateIndicator()
        {
            // The coroutine runs synchronously up to its first yield, so the current view is
            // detached from _indicatorView before the new instance is assigned. The old view is
            // destroyed 0.05 seconds later.
            StartCoroutine(DestroyIndicator());

            _indicatorView = Instantiate(IndicatorViewPrefab);

            // Positions the new view immediately instead of waiting for the next Update.
            UpdateIndicator();
        }

        /// <summary>
        ///   인디게이터 인스턴스를 제거합니다.
        /// </summary>
        private IEnumerator DestroyIndicator()
        {
            // Capturing the reference and clearing the field at once lets a new view be assigned
            // while this one waits to be destroyed.
            var targetIndicator = _indicatorView;
            _indicatorView = null;

            // Realtime wait, so the delay holds even when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(0.05f);

            // Clearing the caches after the delay forces the next UpdateIndicator to re-announce
            // visibility and release state, even for a view created during the wait.
            _wasCanDrop = null;
            _wasVisible = null;

            BroadcastDisplayStateChanged(DisplayEventType.Hide);

            // Covers teardown when no view was alive, for example a release with no view; Hide has
            // still been broadcast.
            if (!targetIndicator)
            {
                yield break;
            }

            Destroy(targetIndicator.gameObject);
        }

        /// <summary>
        ///   인디케이터를 갱신합니다.
        /// </summary>
        private void UpdateIndicator()
        {
            // Runs every frame but only does work while the controller holds something and a view
            // exists.
            if (!Controller || !Controller.IsGrabbing || !_indicatorView)
            {
                return;
            }

            // 인디케이터 표시 상태 전환
            if (!_wasVisible.HasValue || _wasVisible.Value != IsVisible)
            {
                _indicatorView.gameObject.SetActive(IsVisible);
                _wasVisible = IsVisible;
                BroadcastDisplayStateChanged(IsVisible ? DisplayEventType.Show : DisplayEventType.Hide);
            }

            // 숨겨져 있는 인디케이터는 갱신하지 않습니다.
            if (!IsVisible)
            {
                return;
            }

            // expectedPosition is the position PredicateCanRelease reports for the current
            // LookingDirection. It is the base that the offsets below are added to.
            var isCanDrop = Controller.PredicateCanRelease(
                Controller.LookingDirection, 
                out var expectedPosition,
                out _,
                false,
                Controller.PreventThrow);

            // 내려놓기 가능 상태 전환
            if (!_wasCanDrop.HasValue || _wasCanDrop.Value != isCanDrop)
            {
                _wasCanDrop = isCanDrop;

                BroadcastDisplayStateChanged(isCanDrop ? DisplayEventType.CanRelease : DisplayEventType.CannotRelease);
            }

            // 인디케이터의 위치 갱신.
            var grabbingObject = Controller.GrabbingObject;
            var sizeCollider = Controller.transform.localScale;
            var sizeGrabbing = grabbingObject.transform.localScale;

            // Example: CenterOffset (0, 1), controller SafeAreaCenter (0, 0.5) and localScale (2,
            // 2) add (0, 1), and a grabbed SafeAreaCenter of (0, 0.25) at scale (1, 1) adds (0,
            // 0.25). Vector2 products are per component, and the z of expectedPosition is left
            // unchanged.
            expectedPosition += (Vector3)((Controller.CenterOffset - Controller.SafeAreaCenter) * (Vector2)sizeCollider);
            expectedPosition += (Vector3)((grabbingObject.SafeAreaCenter) * (Vector2)sizeGrabbing);
            _indicatorView.transform.position = expectedPosition;

            // 인디케이터 궤적 표시
            var canThrow = !Controller.PreventThrow && Controller.GrabbingObject.IsThrowable;
            // UpdateTrajectory gets the throw flag plus the controller's world position and the
            // final indicator position computed above.
            var position = Controller.transform.position;

            _indicatorView.UpdateTrajectory(canThrow, position, expectedPosition);
        }

        /// <summary>
        /// Each change is sent in order: the generic event with its type, then the specific
        /// UnityEvent, then the view's handlers.
        /// </summary>
        private void BroadcastDisplayStateChanged(DisplayEventType type)
        {
            Event_OnDisplayStateChanged?.Invoke(type);

            switch (type)
            {
                case DisplayEventType.Show:
                    Event_OnShow?.Invoke();
                    break;
                case DisplayEventType.Hide:
                    Event_OnHide?.Invoke();
                    break;
                case DisplayEventType.CanRelease:
                    Event_OnCanRelease?.Invoke();
                    break;
                case DisplayEventType.CannotRelease:
                    Event_OnCannotRelease?.Invoke();
                    break;
            }

            BroadcastDisplayStateChangedToIndicator(type);
        }

        private void BroadcastDisplayStateChangedToIndicator(DisplayEventType type)
        {
            // The view being destroyed is already detached from _indicatorView, so the delayed
            // Hide never reaches it.
            if (!_indicatorView)
            {
                return;
            }

            _indicatorView.OnDisplayStateChanged(type);

            switch (type)
            {
                case DisplayEventType.Show:
                    _indicatorView.OnShow();
                    break;
                case DisplayEventType.Hide:
                    _indicatorView.OnHide();
                    break;
                case DisplayEventType.CanRelease:
                    _indicatorView.OnCanRelease();
                    break;
                case DisplayEventType.CannotRelease:
                    _indicatorView.OnCannotRelease();
                    break;
            }
        }

        #region Event Handler

        /// <summary>
        ///   인디케이터가 반응해야하는 이벤트를 Bind
        /// </summary>
        private void RegisterEventsToController()
        {
            // Paired with UnregisterEventsToController in OnDisable; both run only when Controller
            // is set.
            Controller.Event_OnGrab.AddListener(Controller_OnGrab);
            Controller.Event_OnRelease.AddListener(Controller_OnRelease);
        }

        /// <summary>
        ///   인디케이터가 반응해야하는 이벤트를 Unbind
        /// </summary>
        private void UnregisterEventsToController()
        {
            Controller.Event_OnGrab.RemoveListener(Controller_OnGrab);
            Controller.Event_OnRelease.RemoveListener(Controller_OnRelease);
        }

        /// <summary>
        ///   잡기 이벤트를 받는 이벤트.
        ///   인디게이터 생성 시 사용됩니다.
        /// </summary>
        private void Controller_OnGrab(GrabbableObject grabbingTarget)
        {
            // Events are ignored while this component is disabled.
            if (!enabled)
            {
                return;
            }

            CreateIndicator();
        }

        /// <summary>
        ///   놓기 이벤트를 받는 이벤트.
        ///   인디게이터 삭제시 사용됩니다.
        /// </summary>
        private void Controller_OnRelease(GrabbableObject obj)
        {
            if (!enabled)
            {
                return;
            }

            // Teardown is delayed; see DestroyIndicator.
            StartCoroutine(DestroyIndicator());
        }

        #endregion Event Handler
    }
}
