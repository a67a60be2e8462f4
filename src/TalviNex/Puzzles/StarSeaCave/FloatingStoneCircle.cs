/*
 * Runs the switch circle on a floating stone. A player body entering the trigger marks the circle
 * as pressed and, unless manual activation is set, starts activation. Leaving the trigger clears
 * the press and deactivates the circle unless that is blocked. Lighting by mana flame plays the
 * TurnOn animation, then fires its event and activates the circle if the player is still standing
 * on it. Activation is a single coroutine kept in `_activateCoroutine`: each start stops the
 * previous run, and deactivation stops and clears it. The Immediately methods jump straight to
 * idle states without waiting or raising events.
 */
using System;
using System.Collections;
using NaughtyAttributes;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase.Puzzle;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace TalviNex.Puzzles.StarSeaCave {
    public class FloatingStoneCircle : MonoBehaviour {
        /// <summary>
        /// Static, so one flag covers every circle at once; while it is true, trigger entry is
        /// ignored, but trigger exit is still handled.
        /// </summary>
        public static bool IsGameLevelTransitioning;

        private readonly int _turnOnHash = Animator.StringToHash("TurnOn");
        private readonly int _isActivateHash = Animator.StringToHash("IsActivate");

        private bool _isPressed;
        private bool _isTurnOn;
        private bool _isActivated;

        /// <summary>
        /// When true, stepping off the trigger only clears the press, so a running activation
        /// continues after the player leaves.
        /// </summary>
        private bool _blockTriggerDeactivate;

        [SerializeField] private bool _useManualActivation;
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _visualContainer;
        [SerializeField] private SpriteRenderer[] _signalColorSpriteRenderers;

        [SerializeField, Label("마력 불꽃으로 켜지는 것이 완료됐을 때")]
        private UnityEvent<FloatingStoneCircle> _onTurnOnManaFlameComplete;

        [SerializeField, Label("마법진 활성화 완료됐을 때")]
        private UnityEvent<FloatingStoneCircle> _onActivateCircleComplete;

        /// <summary>
        /// Handle to the running ActivateCircleInternal, so a new activation or a deactivation can
        /// stop it first.
        /// </summary>
        private Coroutine _activateCoroutine;

        /// <summary>
        /// The event forwards to the serialized UnityEvent, so listeners added in code and in the
        /// inspector share one invocation list.
        /// </summary>
        public event UnityAction<FloatingStoneCircle> OnTurnOnManaFlameComplete {
            add => _onTurnOnManaFlameComplete.AddListener(value);
            remove => _onTurnOnManaFlameComplete.RemoveListener(value);
        }

        public event UnityAction<FloatingStoneCircle> OnActivateCircleComplete {
            add => _onActivateCircleComplete.AddListener(value);
            remove => _onActivateCircleComplete.RemoveListener(value);
        }

        public bool UseManualActivation {
            get => _useManualActivation;
            internal set => _useManualActivation = value;
        }

        public bool BlockTriggerDeactivate {
            get => _blockTriggerDeactivate;
            set => _blockTriggerDeactivate = value;
        }

        private void OnTriggerEnter2D(Collider2D other) {
            if (IsGameLevelTransitioning) { return; }

            if (!IsValidCollider(other)) { return; }

            _isPressed = true;

            if (!UseManualActivation) {
                if (_activateCoroutine != null) { StopCoroutine(_activateCoroutine); }

                ActivateCircle();
            }
        }

        private void OnTriggerExit2D(Collider2D other) {
            if (!IsValidCollider(other)) { return; }

            _isPressed = false;

            if (!_blockTriggerDeactivate) {
                DeactivateCircle();
            }
        }

        internal void SetActive(bool value) {
            if (_visualContainer) {
                _visualContainer.SetActive(value);
            }

            gameObject.SetActive(value);
        }

        /// <summary>
        /// Accepts only a solid collider on the same GameObject as its Rigidbody, tagged Player;
        /// trigger sensors and child colliders of the player are rejected.
        /// </summary>
        private bool IsValidCollider(Collider2D other) {
            if (other.isTrigger) { return false; }

            if (!other.attachedRigidbody || other.attachedRigidbody.gameObject != other.gameObject) { return false; }

            return other.CompareTag("Player");
        }

        public void TurnOnManaFlameImmediately() {
            _animator.Play("On_Idle");
            _isTurnOn = true;
        }

        /// <summary>
        /// After TurnOn finishes, activation starts here if the player was already pressing,
        /// because an earlier ActivateCircleInternal exits when `_isTurnOn` is still false.
        /// </summary>
        public IEnumerator TurnOnManaFlame() {
            _animator.SetTrigger(_turnOnHash);

            yield return _animator.WaitForCompletion("TurnOn");

            _isTurnOn = true;

            _onTurnOnManaFlameComplete?.Invoke(this);

            if (!UseManualActivation && _isPressed) {
                ActivateCircle();
            }
        }

        public void ActivateCircle() {
            if (_activateCoroutine != null) {
                StopCoroutine(_activateCoroutine);
            }

            _activateCoroutine = StartCoroutine(ActivateCircleInternal());
        }

        /// <summary>
        /// Yields the stored coroutine, so it waits for the current activation; once
        /// DeactivateCircle has cleared the handle, it yields null and waits only one frame.
        /// </summary>
        public IEnumerator WaitForActivateCircle() {
            yield return _activateCoroutine;
        }

        /// <summary>
        /// Resetting `_isActivated` lets the next ActivateCircle pass its duplicate check and run
        /// the animation again.
        /// </summary>
        public void DeactivateCircle() {
            if (_activateCoroutine != null) {
                StopCoroutine(_activateCoroutine);
                _activateCoroutine = null;
            }

            _isActivated = false;

            _animator.SetBool(_isActivateHash, false);
        }

        /// <summary>
        /// Waits for TurnOn first so activation never overlaps the lighting animation; pressing an
        /// unlit circle exits here, and TurnOnManaFlame retries later.
        /// </summary>
        private IEnumerator ActivateCircleInternal() {
            yield return _animator.WaitForCompletion("TurnOn");

            if (!_isTurnOn) { yield break; }
            // Duplicate guard: a second press while already active neither restarts the animation
            // nor fires the complete event again.
            if (_isActivated) { yield break; }

            _isActivated = true;
            _animator.SetBool(_isActivateHash, true);

            yield return _animator.WaitForCompletion("On_Activate");

            _onActivateCircleComplete?.Invoke(this);
        }

        /// <summary>
        /// Looks up one colour and writes it to every listed renderer; an empty array changes
        /// nothing.
        /// </summary>
        public void ApplySignalTypeColor(SignalType signalType) {
            var tableAsset = SignalTypeColorTableAsset.GetSignalColor(signalType);

            foreach (var spriteRenderer in _signalColorSpriteRenderers) {
                spriteRenderer.color = tableAsset;
            }
        }

        /// <summary>
        /// Sets the end state directly; no coroutine runs and OnActivateCircleComplete is not
        /// raised.
        /// </summary>
        public void ActivateCircleImmediately() {
            _animator.SetBool(_isActivateHash, true);
            _animator.Play("Activate_Idle");

            _isActivated = true;
        }
    }
}
