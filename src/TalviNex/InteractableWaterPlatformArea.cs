/*
 * Runs a water platform as a state machine. Callers request a state, and a per-state transition
 * table decides whether the change is allowed. Each accepted change fires the old state's end
 * event and the new state's start event, then applies the new state's settings for interaction,
 * rigidbody freezing and path movement. A coroutine started on each change animates the water
 * depth buffer and the surface sprite toward sunk or risen values, and near the end of those
 * animations it requests Sank or Roaming itself. FixedUpdate watches rigidbody movement while the
 * player is on the platform and switches between Pushed and Idle.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.EntityEnvironmentVFX.ShaderController.Buffer;
using TalviNex.Interaction;
using static TalviNex.StatusEffect;
using UnityEngine;
using UnityEngine.Serialization;
using TalviNex.Utility;

namespace TalviNex
{
    /// <summary>
    /// Unity adds the required swimming state changer when this component is added, so the
    /// GetComponent lookup in OnValidate can find one.
    /// </summary>
    [RequireComponent(typeof(PlayerSwimmingStateChanger))]
    public class InteractableWaterPlatformArea : MonoBehaviour
    {
        /// <summary>
        /// Holds one settings bundle per state, and _currensStateInformation picks the one that
        /// matches _currentState. Each bundle must be assigned, because the active state's bundle
        /// is read without a null check when states change.
        /// </summary>
        [SerializeField] private WaterPlatformAreaStateInformation _roamingStateInformation;
        [SerializeField] private WaterPlatformAreaStateInformation _idleStateInformation;
        [SerializeField] private WaterPlatformAreaStateInformation _occupyStateInformation;
        [SerializeField] private WaterPlatformAreaStateInformation _sinkingStateInformation;
        [SerializeField] private WaterPlatformAreaStateInformation _risingStateInformation;
        [SerializeField] private WaterPlatformAreaStateInformation _sankStateInformation;
        [SerializeField] private WaterPlatformAreaStateInformation _pushedStateInformation;
        
        /// <summary>
        /// Starts at Idle, so the first accepted request must be one listed in _idleStateTriggers.
        /// Only ChangeWaterPlatformAreaState writes this field.
        /// </summary>
        [SerializeField, ReadOnly] private WaterPlatformAreaState _currentState = WaterPlatformAreaState.Idle;
        
        [SerializeField, ReadOnly] private Rigidbody2D _rigidbody2D;
        [SerializeField, ReadOnly] private WaterDepthBuffer _waterDepthBuffer;
        [SerializeField] private SpriteRenderer _waterSurfaceBuffer;
        [SerializeField, ReadOnly] private Interactable _interactable;
        [FormerlySerializedAs("_stepAStarPathMover")]
        [SerializeField, ReadOnly] private PlatformAreaAStarPathMover PlatformAreaAStarPathMover;

        [SerializeField] private PlayerSwimmingStateChanger _playerSwimmingStateChanger;
        
        public WaterPlatformAreaState CurrentState => _currentState;
        /// <summary>
        /// Maps the current state to its settings bundle; None and any unlisted value yield null.
        /// </summary>
        private WaterPlatformAreaStateInformation _currensStateInformation
        {
            get => _currentState switch
            {
                WaterPlatformAreaState.Roaming => _roamingStateInformation,
                WaterPlatformAreaState.Idle => _idleStateInformation,
                WaterPlatformAreaState.Occupy => _occupyStateInformation,
                WaterPlatformAreaState.Sinking => _sinkingStateInformation,
                WaterPlatformAreaState.Rising => _risingStateInformation,
                WaterPlatformAreaState.Sank => _sankStateInformation,
                WaterPlatformAreaState.Pushed => _pushedStateInformation,
                _ => null
            };
        }

        /// <summary>
        /// Seconds the sinking animation waits before the depth starts to move (see the time check
        /// in ControlEntityVFXEffect).
        /// </summary>
        [FormerlySerializedAs("_stepTime")]
        [SerializeField] private float _stepingTime = 3.0f;

        /// <summary>
        /// Seconds the sinking animation takes to go from its captured start values to
        /// _waterDepthMax, counted once the wait is over.
        /// </summary>
        [SerializeField] private float _sinkingTime = 3.0f;

        /// <summary>
        /// Seconds the rising animation, and the Diet animation, take to reach _waterDepthMin.
        /// </summary>
        [SerializeField] private float _risingTime = 0.5f;

        /// <summary>
        /// Sank is requested once the depth is closer than this to _waterDepthMax; with max 1 and
        /// 0.8, that is any depth above 0.2.
        /// </summary>
        [FormerlySerializedAs("_sinkingPercentForSankState")]
        [SerializeField] private float _sinkingDifferenceValueForSankState = 0.8f;

        /// <summary>
        /// Roaming is requested once the depth is closer than this to _waterDepthMin.
        /// </summary>
        [FormerlySerializedAs("_risingPercentForRoamingState")]
        [SerializeField] private float _risingDifferenceValueForRoamingState = 0.8f;
        
        /// <summary>
        /// Depth target for sinking; the sinking animation stops once the buffer depth reaches it.
        /// </summary>
        [SerializeField] private float _waterDepthMax = 1f;
        /// <summary>
        /// Depth target for rising and for the Diet effect.
        /// </summary>
        [SerializeField] private float _waterDepthMin = -2f;
        
        /// <summary>
        /// Set from outside through SetIsPlayerEnter; FixedUpdate only checks for pushing while
        /// this is true.
        /// </summary>
        private bool _isPlayerEntered;
        /// <summary>
        /// Rigidbody position at the last physics step, compared with the current position to
        /// detect movement.
        /// </summary>
        private Vector2 _previousPosition;

        /// <summary>
        /// Fetched from the player on the first animation run and reused afterwards.
        /// </summary>
        private StatusEffectHandler _statusEffectHandler;
        /// <summary>
        /// Whether Diet was present on the previous animation frame, so the loop can notice the
        /// effect appearing or ending.
        /// </summary>
        private bool _containsDietEffect;
        
        /// <summary>
        /// Editor-time hook that fills any unassigned reference from this object or its children.
        /// References that are already set are left alone.
        /// </summary>
        private void OnValidate()
        {
            if (!_rigidbody2D)
            {
                _rigidbody2D = GetComponent<Rigidbody2D>();
            }

            if (!_waterDepthBuffer)
            {
                _waterDepthBuffer = GetComponentInChildren<WaterDepthBuffer>();
            }

            if (!_interactable)
            {
                _interactable = GetComponentInChildren<Interactable>();
            }

            if (!PlatformAreaAStarPathMover)
            {
                PlatformAreaAStarPathMover = GetComponentInChildren<PlatformAreaAStarPathMover>();
            }
            
            if (!_playerSwimmingStateChanger)
            {
                _playerSwimmingStateChanger = GetComponent<PlayerSwimmingStateChanger>();
            }
        }

        /// <summary>
        /// Transition table: each array lists the states that may be entered from the state it is
        /// named after. For example, from Roaming only Idle or Sinking are allowed, and
        /// TryChangeWaterPlatformAreaState ignores a request for anything else.
        /// </summary>
        private WaterPlatformAreaState[] _roamingStateTriggers = new WaterPlatformAreaState[]
        {
            WaterPlatformAreaState.Idle,
            WaterPlatformAreaState.Sinking
        };
        private WaterPlatformAreaState[] _idleStateTriggers = new WaterPlatformAreaState[]
        {
            WaterPlatformAreaState.Occupy,
            WaterPlatformAreaState.Sinking,
            WaterPlatformAreaState.Pushed,
            WaterPlatformAreaState.Roaming
        };
        private WaterPlatformAreaState[] _occupyStateTriggers = new WaterPlatformAreaState[]
        {
            WaterPlatformAreaState.Idle
        };
        /// <summary>
        /// While Sinking, only the animation's Sank request or a Rising request is accepted, so
        /// Roaming or Pushed requests are dropped mid-sink.
        /// </summary>
        private WaterPlatformAreaState[] _sinkingStateTriggers = new WaterPlatformAreaState[]
        {
            WaterPlatformAreaState.Sank,
            WaterPlatformAreaState.Rising
        };
        private WaterPlatformAreaState[] _risingStateTriggers = new WaterPlatformAreaState[]
        {
            WaterPlatformAreaState.Sinking,
            WaterPlatformAreaState.Roaming,
            WaterPlatformAreaState.Pushed
        };
        /// <summary>
        /// Once sunk, the platform can only rise.
        /// </summary>
        private WaterPlatformAreaState[] _sankStateTriggers = new WaterPlatformAreaState[]
        {
            WaterPlatformAreaState.Rising
        };
        private WaterPlatformAreaState[] _pushedStateTriggers = new WaterPlatformAreaState[]
        {
            WaterPlatformAreaState.Idle,
            WaterPlatformAreaState.Roaming
        };
        
        /// <summary>
        /// Selects the transition table for the current state; None yields null.
        /// </summary>
        private WaterPlatformAreaState[] _currentStateTriggers => CurrentState switch
        {
            WaterPlatformAreaState.None => null,
            WaterPlatformAreaState.Roaming => _roamingStateTriggers,
            WaterPlatformAreaState.Idle => _idleStateTriggers,
            WaterPlatformAreaState.Occupy => _occupyStateTriggers,
            WaterPlatformAreaState.Sinking => _sinkingStateTriggers,
            WaterPlatformAreaState.Rising => _risingStateTriggers,
            WaterPlatformAreaState.Sank => _sankStateTriggers,
            WaterPlatformAreaState.Pushed => _pushedStateTriggers,
            _ => null,
        };

        /// <summary>
        /// Also resets _previousPosition to the current position, so the first FixedUpdate after
        /// this compares against where the platform is now rather than an older sample.
        /// </summary>
        public void SetIsPlayerEnter(bool isPlayerEnter)
        {
            _isPlayerEntered = isPlayerEnter;
            _previousPosition = transform.position;
        }
        
        /// <summary>
        /// Each public entry point only requests a state, and the transition table may reject the
        /// request.
        /// </summary>
        public void TryChangeWaterPlatformAreaStateToSinking()
        {
            TryChangeWaterPlatformAreaState(WaterPlatformAreaState.Sinking);
        }
        
        public void TryChangeWaterPlatformAreaStateToRising()
        {
            TryChangeWaterPlatformAreaState(WaterPlatformAreaState.Rising);
        }
        
        public void TryChangeWaterPlatformAreaStateToRoaming()
        {
            TryChangeWaterPlatformAreaState(WaterPlatformAreaState.Roaming);
        }
        
        public void TryChangeWaterPlatformAreaStateToIdle()
        {
            TryChangeWaterPlatformAreaState(WaterPlatformAreaState.Idle);
        }
        
        public void TryChangeWaterPlatformAreaStateToPushed()
        {
            TryChangeWaterPlatformAreaState(WaterPlatformAreaState.Pushed);
        }

        /// <summary>
        /// Moving more than 0.01 units in one physics step while the player is on the platform
        /// requests Pushed. Once pushed, a step with less than 0.01 units of movement requests
        /// Idle. Pushed can only be entered from Idle or Rising, so movement in any other state
        /// does not become Pushed.
        /// </summary>
        private void FixedUpdate()
        {
            if (_isPlayerEntered && _currentState != WaterPlatformAreaState.Pushed && Vector2.Distance(_previousPosition,_rigidbody2D.position) > 0.01f)
            {
                TryChangeWaterPlatformAreaStateToPushed();
            }

            if (_currentState == WaterPlatformAreaState.Pushed && Vector2.Distance(_previousPosition,_rigidbody2D.position) < 0.01f)
            {
                TryChangeWaterPlatformAreaStateToIdle();
            }

            // Sampled every step in every state, so each check measures movement over a single
            // physics step.
            _previousPosition = _rigidbody2D.position;
        }
        
        /// <summary>
        /// Requests for the current state are ignored, so the end and start events and the
        /// animation restart fire only on a real change.
        /// </summary>
        private void TryChangeWaterPlatformAreaState(WaterPlatformAreaState state)
        {
            if (CurrentState == state)
            {
                return;
            }

            if (_currentStateTriggers.Contains(state))
            {
                ChangeWaterPlatformAreaState(state);
            }
        }
        
        /// <summary>
        /// Stops the running depth animation first, so only the coroutine for the new state writes
        /// the buffers. When the animation itself requests Sank or Roaming, this also ends that
        /// coroutine, and applying the new state starts a fresh one. The old state's end event is
        /// invoked while _currentState still points to it, and the new state's start event follows.
        /// </summary>
        private void ChangeWaterPlatformAreaState(WaterPlatformAreaState state)
        {
            StopAllCoroutines();
            
            _currensStateInformation.OnStateEnd?.Invoke();
            
            _currentState = state;

            _currensStateInformation.OnStateStart?.Invoke();
            
            ApplyChangedStateInformation();
        }

        /// <summary>
        /// Applies the new state's flags. The interactable child is active only when interaction is
        /// allowed. IsFreeze locks position as well as rotation, and rotation stays locked either
        /// way. The path mover runs only while IsMoving is set.
        /// </summary>
        private void ApplyChangedStateInformation()
        {
            _interactable.gameObject.SetActive(_currensStateInformation.CanInteract);
            
            _rigidbody2D.constraints = (_currensStateInformation.IsFreeze)?
                RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePosition
                : RigidbodyConstraints2D.FreezeRotation;

            PlatformAreaAStarPathMover.enabled = _currensStateInformation.IsMoving;

            // The animation starts only when a depth buffer is present and enabled; otherwise
            // depth and surface keep their current values.
            if (_waterDepthBuffer && _waterDepthBuffer.enabled)
            {
                StartCoroutine(ControlEntityVFXEffect(_currensStateInformation.IsSinking));
            }
        }
        
        /// <summary>
        /// Animates depth, surface colour and surface scale every frame from the values captured at
        /// the start. Sinking waits _stepingTime, then lerps to _waterDepthMax over _sinkingTime;
        /// with 3 and 3, depth is halfway at 4.5 s and at the max from 6 s on, because Mathf.Lerp
        /// clamps its factor to 1. Otherwise the values lerp to _waterDepthMin over _risingTime.
        /// While the player has the Diet status effect, a rising-style animation runs whatever
        /// isSinking is, and it neither ends the coroutine nor requests a state.
        /// </summary>
        private IEnumerator ControlEntityVFXEffect(bool isSinking)
        {
            var time = 0f;
            var currentDepth = _waterDepthBuffer.Depth;
            
            var currentWaterSurfaceColor = _waterSurfaceBuffer.color;
            var waterSurfaceTransform = _waterSurfaceBuffer.transform;
            var currentWaterSurfaceScale = waterSurfaceTransform.localScale;
            // Snaps the platform to the pixel grid of the pixel-perfect camera before animating.
            transform.position = CameraManager.Instance.PixelPerfectCamera.RoundToPixel(transform.position);

            // Target surface colour for sinking: white with zero alpha, so the surface fades out.
            var whiteTransparent = new Color(1f, 1f, 1f, 0f);

            if (_statusEffectHandler == null)
            {
                var player = PlayerCharacterFinder.GameObject;
                _statusEffectHandler = player.GetStatusEffectHandler();
            }

            // Records whether Diet is already present, so the loop reacts only to the effect
            // appearing or ending later.
            _containsDietEffect = _statusEffectHandler.Contains("Diet");
            
            while (true)
            {
                time += UnityEngine.Time.deltaTime;

                // When Diet ends, the timer restarts, so a sinking platform waits the full
                // _stepingTime again. When Diet appears, the start values are recaptured from the
                // current buffers and the timer restarts, so the Diet animation begins from where
                // the platform is now.
                if (_containsDietEffect)
                {
                    if (!_statusEffectHandler.Contains("Diet"))
                    {
                        _containsDietEffect = false;
                        time = 0;
                    }
                }
                else if(_statusEffectHandler.Contains("Diet"))
                {
                    _containsDietEffect = true;
                    currentDepth = _waterDepthBuffer.Depth;
            
                    currentWaterSurfaceColor = _waterSurfaceBuffer.color;
                    currentWaterSurfaceScale = waterSurfaceTransform.localScale;
                    time = 0;
                }

                
                
                if (_statusEffectHandler.Contains("Diet"))
                {
                    var percent = time / _risingTime;
                    _waterDepthBuffer.Depth = Mathf.Lerp(currentDepth, _waterDepthMin, percent);
                    _waterSurfaceBuffer.color = Color.Lerp(currentWaterSurfaceColor, Color.white, percent);
                    waterSurfaceTransform.localScale =
                        Vector3.Lerp(currentWaterSurfaceScale, Vector3.one, DOVirtual.EasedValue(0f, 1f, percent, Ease.InQuart));
                }
                else if(isSinking)
                {
                    if(time > _stepingTime)
                    {
                        var percent = (time - _stepingTime) / _sinkingTime;
                        _waterDepthBuffer.Depth = Mathf.Lerp(currentDepth, _waterDepthMax, percent);
                        _waterSurfaceBuffer.color = Color.Lerp(currentWaterSurfaceColor, whiteTransparent, percent);
                        waterSurfaceTransform.localScale =
                            Vector3.Lerp(currentWaterSurfaceScale, 0.1f * Vector3.one, DOVirtual.EasedValue(0f, 1f, percent, Ease.InQuart));
                    }

                    // Ends the coroutine once the platform is fully sunk; any later state change
                    // starts a new one.
                    if (_waterDepthBuffer.Depth >= _waterDepthMax)
                    {
                        yield break;
                    }

                    // Sank is requested only while the state is not already Sank. The request goes
                    // through the transition table, which accepts it from Sinking.
                    if (_waterDepthMax - _waterDepthBuffer.Depth < _sinkingDifferenceValueForSankState && CurrentState != WaterPlatformAreaState.Sank)
                    {
                        TryChangeWaterPlatformAreaState(WaterPlatformAreaState.Sank);
                    }
                }
                else
                {
                    // Rising: with _risingTime 0.5, depth is halfway to _waterDepthMin after 0.25
                    // s and arrives at 0.5 s, when the coroutine ends.
                    var percent = time / _risingTime;
                    _waterDepthBuffer.Depth = Mathf.Lerp(currentDepth, _waterDepthMin, percent);
                    _waterSurfaceBuffer.color = Color.Lerp(currentWaterSurfaceColor, Color.white, percent);
                    waterSurfaceTransform.localScale =
                        Vector3.Lerp(currentWaterSurfaceScale, Vector3.one, DOVirtual.EasedValue(0f, 1f, percent, Ease.InQuart));
            
                    if (_waterDepthBuffer.Depth <= _waterDepthMin)
                    {
                        yield break;
                    }

                    // Roaming is requested once the depth is within the threshold of the min.
                    // Example: min -2 and threshold 0.8 means any depth below -1.2.
                    if (_waterDepthBuffer.Depth - _waterDepthMin < _risingDifferenceValueForRoamingState && CurrentState != WaterPlatformAreaState.Idle)
                    {
                        // Roaming is accepted from Rising, Idle and Pushed. The request is skipped
                        // while Idle, and the transition table decides for every other state.
                        TryChangeWaterPlatformAreaState(WaterPlatformAreaState.Roaming);
                    }
                }

                // Waits one frame; time advances by deltaTime on each pass.
                yield return null; 
            }
        }
    }
}
