/*
 * Handles a grabbable weight that switches its shadow sprite between held and grounded versions
 * and can be made to disappear. Disappear makes the current grabber let go, disables interaction
 * and the obstacle collider, and plays the animator's disappear trigger. It then fades all listed
 * sprites together while a second coroutine emits a particle burst after a delay. That coroutine
 * waits for the particle duration and for the fade before destroying the object, and disabling a
 * disappeared object destroys it at once.
 */
using System.Collections;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.Core.Animation;
using TalviNex.Grabbing;
using TalviNex.SpriteMaskArea;
using TalviNex.SpriteMaskArea.Contents;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class SignalButtonBalanceWeight : MonoBehaviour, IDisappearObject
    {
        private readonly int _disappearHash = Animator.StringToHash("Disappear");

        [Label("마력 불꽃 사라지는 파티클 시작될 때 딜레이")]
        [FormerlySerializedAs("_disappearParticleDelay")]
        [SerializeField]
        private float _manaFlameDisappearParticleDelay;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private GrabbableObject _grabbableObject;
        [Label("스프라이트 사라질 때 걸리는 시간 (초)")]
        [FormerlySerializedAs("_disappearSpriteDuration")]
        [SerializeField]
        private float _spriteDisappearDuration = 2f;
        [FormerlySerializedAs("_disappearParticleEffect")]
        [SerializeField]
        private ParticleSystem _manaFlameDisappearParticleEffect;
        [SerializeField]
        private GameObject _interactor;
        [SerializeField]
        private Collider2D _obstacleCollider;
        [SerializeField]
        private SpriteRenderer _shadowSpriteRenderer;
        [SerializeField]
        private Sprite _shadowSpriteWhenHolding;
        [SerializeField]
        private Sprite _shadowSpriteWhenOnGround;
        [SerializeField]
        private SpriteRenderer[] _spriteRenderers;
        [SerializeField]
        private SpriteMaskApplicator _spriteMaskApplicator;
        
        private Coroutine _disappearCoroutine;
        private Coroutine _waitForParticleCoroutine;
        private bool _isDisappeared;

        private void OnEnable()
        {
            // Grab and release listeners are added here and removed in OnDisable, so a disabled
            // weight does not change its shadow.
            _grabbableObject.Event_OnGrab.AddListener(SetShadowSpriteWhenHolding);
            _grabbableObject.Event_OnRelease.AddListener(SetShadowSpriteWhenOnGround);
        }

        private void OnDisable()
        {
            _grabbableObject.Event_OnGrab.RemoveListener(SetShadowSpriteWhenHolding);
            _grabbableObject.Event_OnRelease.RemoveListener(SetShadowSpriteWhenOnGround);
            
            // Stopping both coroutines means the particle coroutine's own Destroy never runs,
            // which is why a disappeared object is destroyed directly below.
            if (_disappearCoroutine != null)
            {
                StopCoroutine(_disappearCoroutine);
                _disappearCoroutine = null;
            }

            if (_waitForParticleCoroutine != null)
            {
                StopCoroutine(_waitForParticleCoroutine);
                _waitForParticleCoroutine = null;
            }

            // 파티클 효과가 끝나지 않아 프리팹을 Destroy 할 수 없는 버그 대응
            if (_isDisappeared)
            {
                Destroy(gameObject);
            }
        }

        private void SetShadowSpriteWhenHolding(ObjectGrabber _)
        {
            _shadowSpriteRenderer.sprite = _shadowSpriteWhenHolding;
        }

        private void SetShadowSpriteWhenOnGround(ObjectGrabber _)
        {
            _shadowSpriteRenderer.sprite = _shadowSpriteWhenOnGround;
        }

        [Button("사라지기")]
        public void Disappear()
        {
            _isDisappeared = true;
            
            // Releases only when this object is the one being held, so a grabber holding something
            // else is left alone.
            if (_grabbableObject.Grabber && _grabbableObject.Grabber.IsGrabbing && _grabbableObject.Grabber.GrabbingObject == _grabbableObject)
            {
                _grabbableObject.Grabber.ForceRelease(out _);
            }

            // WaitForDisappear and the particle coroutine both wait on the coroutine stored here.
            _disappearCoroutine = StartCoroutine(DisappearInternal());
        }
        
        public IEnumerator WaitForDisappear()
        {
            yield return _disappearCoroutine;
        }
        
        /// <summary>
        /// Skips the animation, fade and particles and destroys the object at once.
        /// </summary>
        public void DisappearImmediately()
        {
            _isDisappeared = true;
            Destroy(gameObject);
        }

        private IEnumerator DisappearInternal()
        {
            // Disabled first so the weight cannot be grabbed and does not block movement while it
            // disappears.
            _interactor.SetActive(false);
            _obstacleCollider.enabled = false;
            _animator.SetTrigger(_disappearHash);
            
            yield return _animator.WaitForCompletion(_disappearHash);
            
            // Started separately so the particle timing runs alongside the sprite fade, not after
            // it.
            _waitForParticleCoroutine = StartCoroutine(WaitForParticle());
            
            IEnumerator WaitForParticle()
            {
                yield return new WaitForSeconds(_manaFlameDisappearParticleDelay);
                
                // Emits as many particles as the system's maxParticles setting, in one burst.
                _manaFlameDisappearParticleEffect.Emit(_manaFlameDisappearParticleEffect.main.maxParticles);
                
                yield return new WaitForSeconds(_manaFlameDisappearParticleEffect.main.duration);
                // Also waits for the fade to end, so the object is destroyed after whichever of
                // the two finishes last.
                yield return _disappearCoroutine;
                
                Destroy(gameObject);
            }
            
            var sequence = DOTween.Sequence();
            
            foreach (var spriteRenderer in _spriteRenderers)
            {
                // Join places each fade at the start of the sequence, so all sprites fade in
                // parallel over the same duration.
                sequence.Join(spriteRenderer.DOFade(0f, _spriteDisappearDuration));
            }

            yield return sequence.WaitForCompletion();
        }

        public void SetSpriteMask(SpriteMaskInteraction maskInteraction)
        {
            _spriteMaskApplicator.SetSpriteMask(maskInteraction);
        }
    }
}
