/*
 * Moves the player onto an anchor and back down. Hang stores the anchor and starts a coroutine
 * that disables player input and the physics collider, plays a jump, tweens the root to the
 * anchor's hanging point minus an offset, and parents it to the anchor. The coroutine then waits
 * for the Playing/Action press while input is not paused. Release starts a landing coroutine that
 * unparents the root, returns it to the scene it was in, tweens it down to the landing height, and
 * restores the animation, the collider and input. _anchor stays set for the whole cycle until
 * landing finishes.
 */
using DG.Tweening;
using TalviNex.Utility;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace TalviNex.Hangable
{
    public class HangablePlayer : MonoBehaviour, IWeightObject, IHangable
    {
        public Weight Weight { get; set; } = Weight.Heavy;
        [SerializeField]
        private float _jumpPower = 1f;
        [SerializeField]
        private float _jumpDuration = 1f;
        [SerializeField]
        private Vector2 _hangingPointOffset;
        [SerializeField] private Animator _animator = null;
        [SerializeField]
        private GameObject _releaseTooltip;
        [SerializeField]
        private Collider2D _physicsCollider;

        public UnityEvent OnLandingFinished = new UnityEvent();

        private Transform _root;

        private Scene _previousScene;
        private Coroutine _hangingCoroutine;
        private Coroutine _landingCoroutine;
        private IAnchor _anchor;

        private void Awake()
        {
            // The root found here is what gets moved, parented and sent between scenes, not this
            // component's own Transform.
            _root = transform.FindObjectParent();
        }

        public void Hang(IAnchor anchor)
        {
            // A non-null _anchor means a hang or a landing is still in progress, so a second hang
            // is ignored until Landing clears it.
            if (anchor.IsHanging || _anchor != null)
            {
                return;
            }

            _anchor = anchor;

            // Parenting the root to the anchor can move it into the anchor's scene, so the current
            // scene is kept for Landing to move it back.
            _previousScene = _root.gameObject.scene;

            if (_hangingCoroutine != null)
            {
                StopCoroutine(_hangingCoroutine);
            }

            _hangingCoroutine = StartCoroutine(Hanging(anchor));
        }
        public void Release(IAnchor anchor)
        {
            if (!anchor.IsHanging)
            {
                return;
            }

            // Only the anchor this player is hanging from can release it.
            if (_anchor != anchor)
            {
                return;
            }

            if (_landingCoroutine != null)
            {
                StopCoroutine(_landingCoroutine);
            }

            _landingCoroutine = StartCoroutine(Landing());
        }

        public void ForceRelease()
        {
            // Stops the wait for the action press, and any landing in progress, before releasing.
            StopAllCoroutines();
            SetActiveIfNotNull(_releaseTooltip, false);
            Release(_anchor);
            _anchor.OnReleased(this);
        }

        private IEnumerator Hanging(IAnchor anchor)
        {
            anchor.OnHang(this);

            GameInputManager.DeactivatePlayerInput();
            _physicsCollider.enabled = false;

            _animator.Play("Hanging.JumpStart");
            yield return new WaitForSeconds(0.5f);
            _animator.Play("Hanging.Idle");

            // With SetSpeedBased, _jumpDuration is a speed in units per second rather than a time,
            // so the flight takes longer over a longer distance.
            yield return _root.DOJump(anchor.HangingPoint - _hangingPointOffset, _jumpPower, 1, _jumpDuration)
                .SetSpeedBased().SetEase(Ease.Linear).WaitForCompletion();

            _root.SetParent(anchor.AnchorTransform);

            anchor.OnHanged(this, false);

            SetActiveIfNotNull(_releaseTooltip, true);

            var action = GameInputManager.PlayerInput.actions["Playing/Action"];
            action.Enable();

            // While input is paused, the tooltip hides and no press is checked, so a press made
            // during a pause can't release the player.
            yield return new WaitUntil(() =>
            {
                if (PauseController.IsInputPaused)
                {
                    SetActiveIfNotNull(_releaseTooltip, false);
                    return false;
                }
                else
                {
                    SetActiveIfNotNull(_releaseTooltip, true);
                    return action.WasPressedThisFrame();
                }
            });

            SetActiveIfNotNull(_releaseTooltip, false);

            // Release runs before OnReleased because Release requires anchor.IsHanging, which a
            // HangableAnchor clears in OnReleased.
            Release(anchor);
            anchor.OnReleased(this);
        }
        private IEnumerator Landing()
        {
            _root.SetParent(null);
            SceneManager.MoveGameObjectToScene(_root.gameObject, _previousScene);

            // Because of SetSpeedBased, 5 is a speed in units per second; for example, a drop of
            // 10 units takes two seconds.
            yield return _root.DOMoveY(_anchor.LandingPoint.y, 5f).SetSpeedBased().SetEase(Ease.InSine).WaitForCompletion();

            _animator.Play("Standing");
            _physicsCollider.enabled = true;
            // Cleared only after landing, so Hang stays blocked until the player is back on the
            // ground.
            _anchor = null;

            GameInputManager.ActivatePlayerInput();

            OnLandingFinished.Invoke();
        }

        private void SetActiveIfNotNull(GameObject go, bool active)
        {
            if (go)
            {
                go.SetActive(active);
            }
        }
    }
}
