/*
 * Runs a star sea cave cube slot through opening, accepting a cube and activating. Opening plays
 * an animation and only enables the slot's snapper once the animation finishes. A snap from that
 * snapper is accepted only for a StarSeaCaveCube, which is then told it was snapped while the
 * snapper is turned off. Each stage fires its own UnityEvent, with the open and activate events
 * waiting for their animations to complete.
 */
using System.Collections;
using NaughtyAttributes;
using TalviNex.Core.Animation;
using TalviNex.Grabbing;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class StarSeaCaveCubeSlot : MonoBehaviour
    {
        private static readonly int ACTIVATE_TRIGGER = Animator.StringToHash("ActivateTrigger");
        private static readonly int OPEN_TRIGGER = Animator.StringToHash("OpenTrigger");

        [SerializeField] private Animator _animator;
        [SerializeField] private GrabbableObjectSnapper _grabbableObjectSnapper;

        [field: SerializeField]
        [field: Label("완전히 열렸을 때")]
        public UnityEvent OnOpenCompleted { get; private set; }

        [field: SerializeField]
        [field: Label("완전히 활성화됐을 때")]
        public UnityEvent OnActivateCompleted { get; private set; }

        [field: SerializeField]
        [field: Label("물체가 스냅 되었을 때")]
        public UnityEvent OnSnap { get; private set; }

        /// <summary>
        /// Open() works only while this is true and clears it once the open animation has finished.
        /// </summary>
        [SerializeField]
        [Label("닫힘 여부")]
        private bool _isClosed;

        /// <summary>
        /// The setter changes only the flag, with no animation or snapper change.
        /// </summary>
        public bool IsClosed
        {
            get => _isClosed;
            set => _isClosed = value;
        }

        /// <summary>
        /// The snap listener is attached only while this component is enabled.
        /// </summary>
        private void OnEnable()
        {
            _grabbableObjectSnapper.Event_OnSnap.AddListener(GrabbableObject_OnSnap);
        }

        private void OnDisable()
        {
            _grabbableObjectSnapper.Event_OnSnap.RemoveListener(GrabbableObject_OnSnap);
        }

        [Button("열기")]
        public void Open()
        {
            // Repeated calls after the slot is open only log a warning.
            if (!_isClosed)
            {
                Debug.LogWarning($"[{nameof(StarSeaCaveCubeSlot)}] 이미 큐브 슬롯이 열려있습니다.", this);
                return;
            }

            _animator.SetTrigger(OPEN_TRIGGER);
            StartCoroutine(Coroutine());

            IEnumerator Coroutine()
            {
                // The slot counts as open only when the "Open" animation completes, so snapping is
                // impossible until then.
                yield return _animator.WaitForCompletion("Open");

                _isClosed = false;
                _grabbableObjectSnapper.gameObject.SetActive(true);

                OnOpenCompleted?.Invoke();
            }
        }

        private void GrabbableObject_OnSnap(ObjectGrabber objectGrabber, GrabbableObject grabbableObject)
        {
            // Grabbables without a StarSeaCaveCube component are ignored and the slot stays ready.
            if (grabbableObject.TryGetComponent<StarSeaCaveCube>(out var starSeaCaveCube))
            {
                _animator.SetTrigger(ACTIVATE_TRIGGER);
                starSeaCaveCube.StarSeaCaveCubeSlot_OnSnap();
                // Turning off the snapper stops a second cube from snapping into the same slot.
                _grabbableObjectSnapper.gameObject.SetActive(false);

                OnSnap?.Invoke();

                StartCoroutine(Coroutine());
            }

            IEnumerator Coroutine()
            {
                yield return _animator.WaitForCompletion("Activate");

                OnActivateCompleted?.Invoke();
            }
        }
    }
}
