/*
 * Plays the visual stages of a hot air balloon: activation, mana flames filling the sockets and
 * raising the fire level, inflation, flight and disappearance. It uses several Animators, heat and
 * burst particle systems, and sprite fades. Another component calls the internal coroutines in
 * order and waits on them. The Immediately variants instead jump the animators straight to an idle
 * or loop state with no waiting. Each stage raises begin/complete UnityEvents that can be set in
 * the inspector or subscribed to in code through the matching C# events.
 */
using System.Collections;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.Core.Animation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class HotAirBalloonVisual : MonoBehaviour
    {
        /// <summary>
        /// The delays in seconds before the mana flame and balloon burst particles fire during
        /// Disappear.
        /// </summary>
        [SerializeField] private float _manaFlameDisappearParticleDelay;
        /// <summary>
        /// The fade length in seconds for every sprite in _spriteRenderersToDisappear, not only the
        /// inflated balloon sprites.
        /// </summary>
        [SerializeField] private float _inflatedBalloonSpriteDisappearDuration = 3f;
        [SerializeField] private float _balloonDisappearParticleDelay;

        [SerializeField] private ParticleSystem _manaFlameDisappearParticleEffect;

        [SerializeField] private ParticleSystem _balloonDisappearParticleEffect;

        [SerializeField] private ParticleSystem _heatParticleEffect;

        /// <summary>
        /// FormerlySerializedAs keeps the value that scenes stored under the old field name when
        /// they are loaded.
        /// </summary>
        [FormerlySerializedAs("_animator")]
        [SerializeField] private Animator _airBalloonAnimator;
        
        [SerializeField] private Animator _fireAnimator;
        [SerializeField] private Animator _manaFlameMarkAnimator;

        /// <summary>
        /// Indexed by fire level minus one: element 0 holds the heat look for level 1, element 2
        /// holds it for level 3.
        /// </summary>
        [SerializeField] private HeatParticleSetting[] _heatParticleSettings;
        
        [FormerlySerializedAs("_inflatedBalloonSpriteRenderers")]
        [SerializeField] private SpriteRenderer[] _spriteRenderersToDisappear;

        [SerializeField] private GameObject[] _visualContainers;

        [SerializeField] private Animator[] _manaFlameSocketAnimators;

        /// <summary>
        /// The parameter names are hashed once per instance, so the SetBool/SetTrigger calls avoid
        /// string lookups.
        /// </summary>
        private readonly int _hasManaFlameHash = Animator.StringToHash("HasManaFlame");
        private readonly int _isInflatedHash = Animator.StringToHash("IsInflated");
        private readonly int _flyHash = Animator.StringToHash("Fly");
        private readonly int _disappearHash = Animator.StringToHash("Disappear");

        private readonly int _fireLevelHash = Animator.StringToHash("FireLevel");

        private const string FOLDOUT_LABEL_EVENT = "이벤트";
        private const string FOLDOUT_PATH_EVENT = "event";
        [SerializeField] private UnityEvent _onActivateBegin;
        [SerializeField] private UnityEvent _onActivateComplete;
        [SerializeField] private UnityEvent _onInflateBegin;
        [SerializeField] private UnityEvent _onInflateComplete;
        [SerializeField] private UnityEvent _onDisappearBegin;
        [SerializeField] private UnityEvent _onDisappearComplete;

        /// <summary>
        /// Each event forwards to the serialized UnityEvent, so code listeners and inspector
        /// listeners share one invocation list.
        /// </summary>
        public event UnityAction OnActivateBegin
        {
            add => _onActivateBegin.AddListener(value);
            remove => _onActivateBegin.RemoveListener(value);
        }

        public event UnityAction OnActivateComplete
        {
            add => _onActivateComplete.AddListener(value);
            remove => _onActivateComplete.RemoveListener(value);
        }

        public event UnityAction OnInflateBegin
        {
            add => _onInflateBegin.AddListener(value);
            remove => _onInflateBegin.RemoveListener(value);
        }

        public event UnityAction OnInflateComplete
        {
            add => _onInflateComplete.AddListener(value);
            remove => _onInflateComplete.RemoveListener(value);
        }

        public event UnityAction OnDisappearBegin
        {
            add => _onDisappearBegin.AddListener(value);
            remove => _onDisappearBegin.RemoveListener(value);
        }

        public event UnityAction OnDisappearComplete
        {
            add => _onDisappearComplete.AddListener(value);
            remove => _onDisappearComplete.RemoveListener(value);
        }

        /// <summary>
        /// The number of sockets, and so the fire level at which TurnOnFireImmediately also lights
        /// the mark.
        /// </summary>
        public int ManaFlameSocketCount => _manaFlameSocketAnimators.Length;

        internal IEnumerator TurnOnMark()
        {
            _manaFlameMarkAnimator.SetBool(_hasManaFlameHash, true);
            yield return _manaFlameMarkAnimator.WaitForCompletion("Activate");
        }

        internal void Fly()
        {
            _airBalloonAnimator.SetTrigger(_flyHash);
        }

        /// <summary>
        /// Yields, in order, the fire-level waits and then the waits for "Create_A" and "Create_B"
        /// on the balloon animator.
        /// </summary>
        internal IEnumerator WaitForRemainAnimation(int fireLevel)
        {
            yield return WaitForFireAnimation(fireLevel);
            yield return _airBalloonAnimator.WaitForCompletion("Create_A");
            yield return _airBalloonAnimator.WaitForCompletion("Create_B");
        }

        internal IEnumerator WaitForTurnOnMark()
        {
            yield return _manaFlameMarkAnimator.WaitForCompletion("Activate");
        }

        /// <summary>
        /// The disappear state is chosen to match the balloon's shape: "Disappear_B" when inflated,
        /// "Disappear_A" when not.
        /// </summary>
        internal IEnumerator WaitForDisappear(bool isInflated)
        {
            string state = isInflated ? "Disappear_B" : "Disappear_A";
            yield return _airBalloonAnimator.WaitForCompletion(state);
        }

        /// <summary>
        /// Hides the visuals at once, with none of the particles, fade or events that Disappear
        /// plays.
        /// </summary>
        internal void Complete()
        {
            foreach (GameObject visualContainer in _visualContainers) visualContainer.SetActive(false);
        }

        /// <summary>
        /// Sets the same HasManaFlame bool as Activate but plays the idle state directly, so no
        /// Create animation or activate events run.
        /// </summary>
        internal void ActivateImmediately(bool isInflated)
        {
            _airBalloonAnimator.SetBool(_hasManaFlameHash, true);
            string state = isInflated ? "Idle_B" : "Idle_A";
            _airBalloonAnimator.Play(state);
        }

        internal IEnumerator Activate()
        {
            _airBalloonAnimator.SetBool(_hasManaFlameHash, true);
            _onActivateBegin?.Invoke();
            yield return _airBalloonAnimator.WaitForCompletion("Create_A");
            _onActivateComplete?.Invoke();
        }

        /// <summary>
        /// _onInflateBegin only fires after the "Create_A" wait returns, so listeners hear about
        /// inflation once the first creation state is done.
        /// </summary>
        internal IEnumerator Inflate()
        {
            _airBalloonAnimator.SetBool(_isInflatedHash, true);
            yield return _airBalloonAnimator.WaitForCompletion("Create_A");
            _onInflateBegin?.Invoke();
            yield return _airBalloonAnimator.WaitForCompletion("Create_B");
            _onInflateComplete?.Invoke();
        }

        /// <summary>
        /// The particle waits, the fade and the wait on the disappear state all run side by side.
        /// Yielding the started coroutines one after another only blocks until the slowest has
        /// finished. The state wait is started before the trigger is set, so it is already running
        /// when the animator switches. The inflated path adds the balloon burst.
        /// </summary>
        internal IEnumerator Disappear(bool isInflated)
        {
            _onDisappearBegin?.Invoke();

            // Stop lets the heat particles already alive die out. The wait below allows one
            // duration of the system for that.
            _heatParticleEffect.Stop();
            var waitHeatParticleDurationCoroutine = StartCoroutine(WaitParticleDisappearDuration(_heatParticleEffect));
            if (isInflated)
            {
                var manaFlameDisappearParticleCoroutine =
                    StartCoroutine(WaitAndPlayParticle(_manaFlameDisappearParticleDelay,
                        _manaFlameDisappearParticleEffect));
                var balloonDisappearParticleCoroutine =
                    StartCoroutine(WaitAndPlayParticle(_balloonDisappearParticleDelay,
                        _balloonDisappearParticleEffect));
                var waitDisappearAnimationCoroutine =
                    StartCoroutine(_airBalloonAnimator.WaitForCompletion("Disappear_B"));
                _airBalloonAnimator.SetTrigger(_disappearHash);

                yield return FadeSpriteRenderers();
                yield return manaFlameDisappearParticleCoroutine;
                yield return balloonDisappearParticleCoroutine;
                yield return waitDisappearAnimationCoroutine;
            }
            else
            {
                var manaFlameDisappearParticleCoroutine =
                    StartCoroutine(WaitAndPlayParticle(_manaFlameDisappearParticleDelay,
                        _manaFlameDisappearParticleEffect));
                var waitDisappearAnimationCoroutine =
                    StartCoroutine(_airBalloonAnimator.WaitForCompletion("Disappear_A"));
                _airBalloonAnimator.SetTrigger(_disappearHash);

                yield return FadeSpriteRenderers();
                yield return manaFlameDisappearParticleCoroutine;
                yield return waitDisappearAnimationCoroutine;
            }

            yield return waitHeatParticleDurationCoroutine;
            // The containers are hidden only after every effect and the heat wait have finished,
            // so no particle is cut off.
            foreach (GameObject visualContainer in _visualContainers) visualContainer.SetActive(false);

            _onDisappearComplete?.Invoke();
        }

        /// <summary>
        /// Lights sockets 0 through fireLevel-1 in their idle state and jumps the fire to its loop.
        /// For fireLevel 2: sockets 0 and 1 play "Idle", the fire plays "2_Loop" and heat setting 1
        /// is applied. A level of 0 changes no socket and starts no heat.
        /// </summary>
        internal void TurnOnFireImmediately(int fireLevel)
        {
            for (int index = 0; index < fireLevel; index++)
            {
                Animator socketAnimator = _manaFlameSocketAnimators[index];
                socketAnimator.SetBool(_hasManaFlameHash, true);
                socketAnimator.Play("Idle");
            }

            _fireAnimator.SetInteger(_fireLevelHash, fireLevel);
            if (fireLevel > 0)
            {
                string state = fireLevel switch
                {
                    1 => "1_Loop",
                    2 => "2_Loop",
                    3 => "3_Loop",

                    _ => "Off"
                };

                _fireAnimator.Play(state);

                TurnOnHeat(fireLevel);
            }

            // The mark only switches to "Activated" when the level equals the socket count,
            // meaning every socket holds a flame.
            if (fireLevel == ManaFlameSocketCount)
            {
                _manaFlameMarkAnimator.SetBool(_hasManaFlameHash, true);
                _manaFlameMarkAnimator.Play("Activated");
            }
        }

        /// <summary>
        /// manaFlameCount counts from 1, so the newly added flame's socket is at manaFlameCount-1.
        /// With manaFlameCount 3 and fireLevel 2, socket 2 turns on, then heat setting 1 applies
        /// and the fire waits on "2_Start". A fireLevel of 0 or less returns before touching any
        /// socket.
        /// </summary>
        internal IEnumerator TurnOnFire(int manaFlameCount, int fireLevel)
        {
            if (fireLevel <= 0) yield break;
            Animator socketAnimator = _manaFlameSocketAnimators[manaFlameCount - 1];

            socketAnimator.SetBool(_hasManaFlameHash, true);
            yield return socketAnimator.WaitForCompletion("TurnOn");

            TurnOnHeat(fireLevel);
            _fireAnimator.SetInteger(_fireLevelHash, fireLevel);
            yield return WaitForFireAnimation(fireLevel);
        }

        /// <summary>
        /// Play is skipped while already playing, so raising the level keeps the running emission
        /// and only swaps in the new level's settings.
        /// </summary>
        private void TurnOnHeat(int fireLevel)
        {
            if (!_heatParticleEffect.isPlaying)
            {
                _heatParticleEffect.Play();
            }

            _heatParticleSettings[fireLevel - 1].ApplySettings(_heatParticleEffect);
        }

        /// <summary>
        /// Waits on every socket's "TurnOn" first, then on the start state of the given level.
        /// Level 3 also waits on "1+3_Start". Any other level skips the fire animator wait.
        /// </summary>
        private IEnumerator WaitForFireAnimation(int fireLevel)
        {
            foreach (Animator socketAnimator in _manaFlameSocketAnimators)
            {
                yield return socketAnimator.WaitForCompletion("TurnOn", 0, false);
            }

            switch (fireLevel)
            {
                case 1:
                    yield return _fireAnimator.WaitForCompletion("1_Start");
                    break;
                case 2:
                    yield return _fireAnimator.WaitForCompletion("2_Start");
                    break;
                case 3:
                    yield return _fireAnimator.WaitForCompletion("3_Start");
                    yield return _fireAnimator.WaitForCompletion("1+3_Start", 0, false);
                    break;
            }
        }

        /// <summary>
        /// After the delay, emits the system's maxParticles in one burst rather than relying on its
        /// emission rate, then waits one main duration.
        /// </summary>
        private static IEnumerator WaitAndPlayParticle(float delay, ParticleSystem particleEffect)
        {
            yield return new WaitForSeconds(delay);
            particleEffect.Emit(particleEffect.main.maxParticles);
            yield return WaitParticleDisappearDuration(particleEffect);
        }

        private static IEnumerator WaitParticleDisappearDuration(ParticleSystem particleEffect)
        {
            yield return new WaitForSeconds(particleEffect.main.duration);
        }

        /// <summary>
        /// Join places every fade at the sequence's start, so all sprites fade together and the
        /// sequence ends after one fade duration.
        /// </summary>
        private YieldInstruction FadeSpriteRenderers()
        {
            Sequence sequence = DOTween.Sequence();

            foreach (SpriteRenderer target in _spriteRenderersToDisappear)
            {
                sequence.Join(target.DOFade(0, _inflatedBalloonSpriteDisappearDuration));
            }

            return sequence.WaitForCompletion();
        }

        /// <summary>
        /// Holds per-level values for the start size, emission rate and cone shape of the heat
        /// particles. The ParticleSystem module structs passed in are handles onto the live system,
        /// so assigning their properties changes the running effect.
        /// </summary>
        [System.Serializable]
        private class HeatParticleSetting
        {
            [SerializeField] private MainModule _main;
            [SerializeField] private EmissionModule _emission;
            [SerializeField] private ShapeModule _shape;

            internal void ApplySettings(ParticleSystem particleSystem)
            {
                _main.ApplySettings(particleSystem.main);
                _emission.ApplySettings(particleSystem.emission);
                _shape.ApplySettings(particleSystem.shape);
            }

            [System.Serializable]
            internal class MainModule
            {
                [SerializeField] private float _startSize;

                internal void ApplySettings(ParticleSystem.MainModule mainModule)
                {
                    mainModule.startSize = _startSize;
                }
            }

            [System.Serializable]
            internal class EmissionModule
            {
                [SerializeField] private int _rateOverTime;

                internal void ApplySettings(ParticleSystem.EmissionModule emissionModule)
                {
                    emissionModule.rateOverTime = _rateOverTime;
                }
            }

            [System.Serializable]
            internal class ShapeModule
            {
                [SerializeField] private float _angle;
                [SerializeField] private float _radius;
                [SerializeField] private float _radiusThickness;

                internal void ApplySettings(ParticleSystem.ShapeModule shapeModule)
                {
                    shapeModule.angle = _angle;
                    shapeModule.radius = _radius;
                    shapeModule.radiusThickness = _radiusThickness;
                }
            }
        }
    }
}
