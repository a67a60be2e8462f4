/*
 * A grabbable object that hangs from an anchor by becoming a child of the anchor's Transform. Hang
 * refuses an anchor that is already marked as hanging; otherwise it calls the anchor's OnHang,
 * reparents, raises its own hanged event, calls the anchor's OnHanged and records the anchor.
 * Release mirrors these steps, but only while the anchor is hanging. Initialize can hang the
 * object when the game starts, from the first IAnchor under a configured GameObject, after moving
 * it to a configured position.
 */
using TalviNex.Grabbing;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Hangable
{
    [RequireComponent(typeof(GrabbableObject))]
    public class HangableGrabbableObject : MonoBehaviour, IWeightObject, IHangable
    {
        [field: SerializeField] public Weight Weight { get; set; } = Weight.Light;
        public bool IsHanged { get; private set; }
        public IAnchor HangedAnchor => _hangedAnchor;
        public UnityEvent OnHanged => _onHanged;
        public UnityEvent OnReleased => _onReleased;
        public bool UseInitHanging { get => _useInitHanging; set => _useInitHanging = value; }

        private IAnchor _hangedAnchor;

        [SerializeField] private UnityEvent _onHanged;
        [SerializeField] private UnityEvent _onReleased;
        [SerializeField, NaughtyAttributes.Label("게임 시작 시 매달려있기"), UnityEngine.Serialization.FormerlySerializedAs("_initHanging")] private bool _useInitHanging = false;
        [SerializeField, NaughtyAttributes.Label("게임 시작 시 매달릴 오브젝트"), NaughtyAttributes.ShowIf(nameof(_useInitHanging))] private GameObject _initAnchor = null;
        [SerializeField, NaughtyAttributes.Label("게임 시작 시 스냅될 위치"), NaughtyAttributes.ShowIf(nameof(_useInitHanging))] private Transform _initPosition = null;

        public void Initialize()
        {
            if (!_useInitHanging)
            {
                return;
            }

            // Skipped once the object is already hanging, so repeated calls don't hang it again.
            if (_initAnchor && !IsHanged)
            {
                IAnchor anchor = _initAnchor.GetComponentInChildren<IAnchor>();
                if (anchor != null)
                {
                    // _initPosition is read without a null check, so it must be assigned whenever
                    // the initial anchor has an IAnchor.
                    transform.position = _initPosition.position;
                    Hang(anchor, true);
                }
            }
        }

        public void Hang(IAnchor anchor)
        {
            Hang(anchor, false);
        }
        /// <summary>
        /// initialAnchor is only passed on to the anchor's OnHanged, so the anchor can tell a
        /// start-of-game hang from a normal one.
        /// </summary>
        public void Hang(IAnchor anchor, bool initialAnchor)
        {
            if (anchor.IsHanging)
            {
                return;
            }

            // OnHang runs first, so for a HangableAnchor IsHanging is already true before any
            // listener reacts.
            anchor.OnHang(this);

            transform.SetParent(anchor.AnchorTransform);

            _onHanged?.Invoke();
            anchor.OnHanged(this, initialAnchor);

            // The state is recorded after both callbacks, so listeners called during Hang still
            // see IsHanged as false and HangedAnchor as the previous value.
            IsHanged = true;
            _hangedAnchor = anchor;
        }
        public void Release(IAnchor anchor)
        {
            if (!anchor.IsHanging)
            {
                return;
            }

            transform.parent.SetParent(null);

            _onReleased?.Invoke();
            anchor.OnReleased(this);

            IsHanged = false;
            _hangedAnchor = null;
        }
    }
}
