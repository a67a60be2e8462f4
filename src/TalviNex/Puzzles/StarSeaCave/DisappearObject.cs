/*
 * Fades out a set of sprites and 2D lights, bursts particle effects, and can destroy its
 * GameObject once both the fade and the particles are done. Disappear runs the fade as a
 * coroutine, and both WaitForDisappear and the particle wait yield on its handle.
 * DisappearImmediately zeroes everything in a single call. _isDisappeared is set by either path,
 * which lets OnDisable still destroy the object if it is disabled mid-fade. The public events
 * forward to the serialized UnityEvents, so listeners added in code and in the inspector share
 * them.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class DisappearObject : MonoBehaviour, IDisappearObject
    {
        [SerializeField] private float _disappearDuration = 1f;
        [SerializeField] private bool _destroyOnDisappear;
        [SerializeField] private ParticleSystem[] _disappearParticleEffects;
        [SerializeField] private SpriteRenderer[] _spriteRenderersToDisappear;
        [SerializeField] private Light2D[] _light2DsToDisappear;
        [SerializeField] private UnityEvent<DisappearObject> _onDisappearStart;
        [SerializeField] private UnityEvent<DisappearObject> _onDisappearEnd;
        [SerializeField] private UnityEvent<DisappearObject> _onDisappearImmediately;
        private Coroutine _disappearCoroutine;
        private Coroutine _waitForParticleCoroutine;
        private bool _isDisappeared;

        public bool IsDisappeared => _isDisappeared;

        public event UnityAction<DisappearObject> OnDisappearStart
        {
            add => _onDisappearStart.AddListener(value);
            remove => _onDisappearStart.RemoveListener(value);
        }

        public event UnityAction<DisappearObject> OnDisappearEnd
        {
            add => _onDisappearEnd.AddListener(value);
            remove => _onDisappearEnd.RemoveListener(value);
        }
        
        public event UnityAction<DisappearObject> OnDisappearImmediately
        {
            add => _onDisappearImmediately.AddListener(value);
            remove => _onDisappearImmediately.RemoveListener(value);
        }

        /// <summary>
        /// Stopping the coroutines cancels the destroy they would have done, so the destroy is
        /// repeated here for an object that has already begun disappearing.
        /// </summary>
        private void OnDisable()
        {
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

            if (_isDisappeared && _destroyOnDisappear)
            {
                Destroy(gameObject);
            }
        }

        public void Disappear()
        {
            // Set before the fade starts, so IsDisappeared is already true while the fade is still
            // running.
            _isDisappeared = true;
            _disappearCoroutine = StartCoroutine(DisappearInternal());
        }

        public IEnumerator WaitForDisappear()
        {
            // Yielding a Coroutine handle waits for it to finish. If Disappear was never called,
            // the handle is null and this waits only one frame.
            yield return _disappearCoroutine;
        }

        public void DisappearImmediately()
        {
            _isDisappeared = true;

            foreach (var spriteRenderer in _spriteRenderersToDisappear)
            {
                var color = spriteRenderer.color;
                color.a = 0f;
                spriteRenderer.color = color;
            }

            foreach (var light in _light2DsToDisappear)
            {
                light.intensity = 0f;
            }

            // Only this event fires on the immediate path; the start and end events are not
            // raised.
            _onDisappearImmediately?.Invoke(this);

            if (_destroyOnDisappear)
            {
                Destroy(gameObject);
            }
        }

        void EmitParticleEffects()
        {
            foreach (var particleEffect in _disappearParticleEffects)
            {
                if (particleEffect)
                {
                    // Emits a single burst of as many particles as the system's maximum allows.
                    particleEffect.Emit(particleEffect.main.maxParticles);
                }
            }
        }

        private IEnumerator DisappearInternal()
        {
            _onDisappearStart?.Invoke(this);
            EmitParticleEffects();

            // All fades are joined, so they run in parallel and the sequence lasts
            // _disappearDuration.
            var sequence = DOTween.Sequence();
            foreach (var spriteRenderer in _spriteRenderersToDisappear)
            {
                sequence.Join(spriteRenderer.DOFade(0f, _disappearDuration));
            }
            foreach (var light in _light2DsToDisappear)
            {
                sequence.Join(DOTween.To(() => light.intensity, (value) => light.intensity = value, 0f, _disappearDuration));
            }

            var hasParticleDuration = GetParticleDuration(out var particleDuration);
            if (hasParticleDuration)
            {
                // When particles exist, destruction is left to the particle wait, so the object
                // stays alive past the fade until the longest effect's duration has passed.
                _waitForParticleCoroutine = StartCoroutine(WaitForParticleEffects(particleDuration));
            }

            yield return sequence.WaitForCompletion();
            _onDisappearEnd?.Invoke(this);

            // With no particle effects, the object is destroyed right after the fade.
            if (!hasParticleDuration && _destroyOnDisappear)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Returns true when at least one non-null effect exists and outputs the largest main
        /// duration among them; for example, durations of 1.5 and 2 give 2. With no effects it
        /// returns false and the output stays at negative infinity.
        /// </summary>
        bool GetParticleDuration(out float particleDuration)
        {
            var hasParticleEffects = true;
            particleDuration = float.NegativeInfinity;

            foreach (var particleEffect in _disappearParticleEffects)
            {
                if (particleEffect)
                {
                    hasParticleEffects = false;
                    particleDuration = Mathf.Max(particleDuration, particleEffect.main.duration);
                }
            }

            return !hasParticleEffects;
        }

        IEnumerator WaitForParticleEffects(float particleDuration)
        {
            yield return new WaitForSeconds(particleDuration);
            // Also waits for the fade, so destruction comes after whichever of the two ends later.
            // For example, a 3-second effect with a 1-second fade is destroyed at about 3 seconds.
            yield return _disappearCoroutine;

            if (_destroyOnDisappear)
            {
                Destroy(gameObject);
            }
        }
    }
}
