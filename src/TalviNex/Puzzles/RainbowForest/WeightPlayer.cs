/*
 * Lets the player character act as a weight on a rainbow forest puzzle prop. The player weighs
 * Heavy by default and weighs Light while a configured status effect is active, tracked through
 * the player's status effect handler. Hang and release each run as a coroutine that first stops
 * any running one, so a release cancels an unfinished hang. Hanging blocks input and physics,
 * jumps the player to the hanging point and signals with the current weight. Releasing drops the
 * player to the landing height and then restores physics and input.
 */
using System;
using System.Collections;
using DG.Tweening;
using NaughtyAttributes;
using NodeCanvas.Framework;
using TalviNex.Grabbing;
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex.Puzzles.RainbowForest
{
    [RequireComponent(typeof(SceneDependencyPlayerAttachedGameObject))]
    internal class WeightPlayer : WeightObjectBase
    {
        [SerializeField] private StatusEffectDefinition _dietStatusEffectDefinition;
        [SerializeField] private SignalDefinition _hangingSignal;
        [SerializeField] private SignalDefinition _releaseSignal;

        private StatusEffectHandler _seHandler;

        private Transform _playerTransform;

        private Rigidbody2D _playerRigidbody;
        private Animator _playerAnimator;

        private void Start()
        {
            // The component sits on an object attached to the player, so the rigidbody, animator
            // and status handler are read from the player's object parent.
            _playerTransform = transform.FindObjectParent();

            _playerRigidbody = _playerTransform.GetComponent<Rigidbody2D>();
            _playerAnimator = _playerTransform.GetComponent<Animator>();
            _seHandler = _playerTransform.GetComponentInChildren<StatusEffectHandler>();

            _seHandler.OnApply += OnStatusEffectApplied;
            _seHandler.OnRelease += OnStatusEffectReleased;
        }

        private void OnDestroy()
        {
            if (_seHandler)
            {
                _seHandler.OnApply -= OnStatusEffectApplied;
                _seHandler.OnRelease -= OnStatusEffectReleased;
            }
        }

        /// <summary>
        /// Changed only by the status effect callbacks below.
        /// </summary>
        public override Weight Weight { get; protected set; } = Weight.Heavy; // 플레이어가 수정하면 안됨

        private void OnStatusEffectApplied(StatusEffect se)
        {
            // Only the configured status effect changes the weight; any other effect is ignored.
            if (se.Definition == _dietStatusEffectDefinition)
            {
                Weight = Weight.Light;
            }
        }

        private void OnStatusEffectReleased(StatusEffect se)
        {
            if (se.Definition == _dietStatusEffectDefinition)
            {
                Weight = Weight.Heavy;
            }
        }

        public override void OnHang(Transform puzzlePropTransform, Transform hangingPointTransform)
        {
            // Stopping first keeps a hang and a release from moving the player at the same time.
            StopAllCoroutines();

            StartCoroutine(Hang(puzzlePropTransform, hangingPointTransform));
        }

        public override void OnRelease(Transform puzzlePropTransform, Vector2 landingPoint)
        {
            StopAllCoroutines();

            StartCoroutine(Release(puzzlePropTransform, landingPoint));
        }

        private IEnumerator Hang(Transform puzzlePropTransform, Transform hangingPointTransform)
        {
            var interactableHangingButton = puzzlePropTransform.Find("Hang Interactable").gameObject;

            // Hanging 가능 체크
            if (!interactableHangingButton.activeSelf)
            {
                yield break;
            }

            interactableHangingButton.SetActive(false);
            puzzlePropTransform.Find("GrabbableObjectSnapArea").gameObject.SetActive(false);

            // 상호작용 막기
            GameInputManager.DeactivatePlayerInput();

            // 매달리는 애니메이션 재생
            _playerAnimator.Play("Hanging.JumpStart");
            // Physics is switched off so gravity and collisions do not fight the scripted jump.
            _playerRigidbody.simulated = false;
            yield return new WaitForSeconds(0.4f);
            _playerAnimator.Play("Hanging.Idle");

            // 이동
            yield return _playerTransform.DOJump(hangingPointTransform.position, 0.6f, 1, 0.5f).SetEase(Ease.Linear).WaitForCompletion();

            // Parenting after the jump makes the player ride along as the hanging point moves.
            _playerTransform.SetParent(hangingPointTransform, true);

            // The signal uses the weight at the moment the jump finishes, so a diet effect applied
            // during the jump still counts.
            _hangingSignal.Invoke(_playerTransform, puzzlePropTransform, false, this, Weight);
        }

        private IEnumerator Release(Transform puzzlePropTransform, Vector2 landingPoint)
        {
            // The player is detached first so the fall is not carried by the prop.
            _playerTransform.SetParent(null, true);

            _releaseSignal.Invoke(_playerTransform, puzzlePropTransform, false);

            _playerAnimator.Play("Hanging.Idle");

            // The tween is speed-based, so 4 is units per second: a 2-unit drop takes about 0.5 s,
            // with a quadratic ease-in.
            yield return _playerTransform.DOMoveY(landingPoint.y, 4f).SetEase(Ease.InQuad).SetSpeedBased().WaitForCompletion();

            // Physics and input return only after the player has landed.
            _playerRigidbody.simulated = true;

            GameInputManager.ActivatePlayerInput();
        }

        public override void OnPuzzleMoveDownFinished(Transform puzzlePropTransform)
        {
            // Only the action binding is enabled, so the player can press release while movement
            // stays blocked from the hang.
            GameInputManager.PlayerInput.actions["Playing/Action"].Enable();

            puzzlePropTransform.Find("Release Interactable").gameObject.SetActive(true);
        }
    }
}
