/*
 * Runs one brewing step as a coroutine-driven minigame. Create picks a concrete processor from the
 * step's phase data, assigns the flow handler and builds a randomly ordered interrupter queue.
 * Process then awaits the subclass hooks in order (start, repeated update until IsEnded, end)
 * while toggling the life UI and key guide. Subclasses report through AddScore and AddProgress,
 * which push values to the flow handler. A separate interrupter loop, started on a host
 * MonoBehaviour, shares the same end condition and timing field and periodically rolls for
 * interrupters while the phase runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Core;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using UnityEngine;

namespace TalviNex.NewBrewing
{
    public abstract class BrewingPhaseProcessor
    {
        #region Fields
        /// <summary>
        /// Raw score kept as a float so fractional per-frame penalties accumulate; it is read
        /// through Score, which rounds up.
        /// </summary>
        private float _score;
        /// <summary>
        /// Completion fraction; the phase counts as succeeded at 1 or more, and the value is not
        /// clamped.
        /// </summary>
        private float _progress;
        private Queue<BrewingInterrupter> _interrupterQueue;
        private BrewingInterrupter _currentInterrupter;
        /// <summary>
        /// Reference timestamp for interrupter rolls; a roll is due once Time.time is at least
        /// InterrupterCheckCycle past it, so setting it into the future delays rolls.
        /// </summary>
        private float _lastInterrupterCheckTime;
        /// <summary>
        /// Handle of the running interrupter loop, kept so that a restart can stop it first.
        /// </summary>
        private Coroutine _interrupterCoroutine;
        #endregion

        #region Stubs
        protected abstract GameObject KeyGuide { get; }

        protected abstract IEnumerator OnPhaseStart();
        protected abstract IEnumerator OnPhaseUpdate();
        protected abstract IEnumerator OnPhaseEnd();
        protected abstract bool IsEnded();
        #endregion

        #region Create
        public static BrewingPhaseProcessor Create(
            IBrewingFlowHandlerScheme flowHandler,
            BrewingRecipe.BrewingStep step,
            BrewingRecipe recipe)
        {
            // Unmatched phase data gives null, and a null processor is returned without
            // initialization, so callers must check the result.
            BrewingPhaseProcessor processor = step.BrewingPhase switch
            {
                IngredientSelectPhaseData _ => new IngredientSelectPhaseProcessor(step, recipe),
                FireControlPhaseData _ => new FireControlPhaseProcessor(step, recipe),
                LadleStirPhaseData _ => new LadleStirPhaseProcessor(step, recipe),
                _ => null,
            };
            if (processor != null)
            {
                processor.FlowHandler = flowHandler;
                // Processors must come from Create, because only this call builds the interrupter
                // queue that InterrupterCoroutine reads.
                processor.Initialize();
            }
            return processor;
        }
        #endregion

        public IBrewingFlowHandlerScheme FlowHandler { get; private set; }
        public BrewingRecipe Recipe { get; private set; }
        public BrewingRecipe.BrewingStep BrewingStep { get; }

        /// <summary>
        /// Rounded up, so a raw 0.3 reads as 1, and Score reaches 0 only once the raw score is 0 or
        /// below.
        /// </summary>
        public int Score => Mathf.CeilToInt(_score);
        public bool IsSucceed()
        {
            return _progress >= 1;
        }

        protected BrewingPhaseProcessor(BrewingRecipe.BrewingStep step, BrewingRecipe recipe)
        {
            BrewingStep = step;
            Recipe = recipe;
        }

        #region Process
        private void Initialize()
        {
            // Weighted random order: each interrupter gets the key sqrt(Weight) times a uniform
            // value, and the queue runs from the highest key down. With weights 4 and 1 the keys
            // are 2·r1 and r2, so the heavier one usually comes first. A weight of 0 gives key 0.
            // Nothing is re-enqueued, so each interrupter starts at most once per phase.
            var enumerable = CreateInterrupterPool()
                                .OrderByDescending(x => Mathf.Sqrt(x.Weight) *
                                Random.value);
            _interrupterQueue = new Queue<BrewingInterrupter>(enumerable);
        }

        /// <summary>
        /// The incoming score seeds this phase's score. The progress display is reset to 0.
        /// </summary>
        public IEnumerator Process(int score)
        {
            _score = score;
            FlowHandler.OnScoreChanged(Score);
            FlowHandler.OnProgressChanged(0);

            FlowHandler.LifeUIView.gameObject.SetActive(true);

            // All guides are hidden first, so only this phase's guide, if it has one, stays
            // visible.
            FlowHandler.HideAllKeyGuides();
            if (KeyGuide)
            {
                KeyGuide.SetActive(true);
            }
            yield return OnPhaseStart();

            // Set after OnPhaseStart finishes, so the first roll comes InterrupterStartTime plus
            // InterrupterCheckCycle later, e.g. 3 + 5 = 8 s.
            _lastInterrupterCheckTime = UnityEngine.Time.time + BrewingStep.BrewingPhase.InterrupterStartTime;
            // Each update hook is awaited fully before IsEnded is checked again.
            while (!IsEnded())
            {
                yield return OnPhaseUpdate();
            }
            yield return OnPhaseEnd();

            if (KeyGuide)
            {
                KeyGuide.SetActive(false);
            }
            FlowHandler.LifeUIView.gameObject.SetActive(false);
        }

        protected void AddScore(float score)
        {
            // While the life UI outline is showing, gains and losses are both ignored.
            if (FlowHandler.LifeUIView.OutlineVisibility)
                return;

            _score += score;
            FlowHandler.OnScoreChanged(Score);
        }

        protected void AddProgress(float value)
        {
            var speed = 1f;
            // Only the concrete BrewingFlowHandler supplies a working-speed multiplier, and any
            // other handler uses 1. For example, a value of 0.1 at speed 1.5 adds 0.15.
            if (FlowHandler is BrewingFlowHandler brewingFlowHandler)
            {
                speed = brewingFlowHandler.StatsData.WorkingSpeed;
            }
            _progress += value * speed;
            FlowHandler.OnProgressChanged(_progress);
        }
        #endregion

        #region Interrupter
        /// <summary>
        /// Needs a host MonoBehaviour to run the coroutine. Calling it again stops the old loop and
        /// cleans up its interrupter, so two loops never run at once.
        /// </summary>
        public void StartInterrupterCoroutine(MonoBehaviour behaviour)
        {
            // if interrupter exists before, clear interrupter
            if (_interrupterCoroutine != null)
            {
                behaviour.StopCoroutine(_interrupterCoroutine);
                _interrupterCoroutine = null;

                _currentInterrupter?.Cleanup();
                _currentInterrupter = null;
            }

            _interrupterCoroutine = behaviour.StartCoroutine(InterrupterCoroutine());
        }

        /// <summary>
        /// Runs alongside Process and stops on the same IsEnded condition. Each frame it may roll
        /// for a new interrupter, then updates the active one and retires it when it is finished.
        /// </summary>
        private IEnumerator InterrupterCoroutine()
        {
            while (!IsEnded())
            {
                // interrupter starter
                if (_interrupterQueue.Count > 0
                    && _currentInterrupter == null
                    && CanInterrupterCheck()
                    && UnityEngine.Time.time - _lastInterrupterCheckTime >= BrewingStep.BrewingPhase.InterrupterCheckCycle)
                {
                    // A roll happens only when interrupters remain, none is active, the subclass
                    // allows checks and a full cycle has elapsed. The chance comes from the phase
                    // data for the recipe's difficulty.
                    var probability = BrewingStep.BrewingPhase.GetInterrupterOccurProbability(Recipe.Difficulty);
                    var isOccur = Random.value < probability;

                    if (isOccur)
                    {
                        // finish before interrupter
                        yield return _currentInterrupter?.End();

                        // start interrupter starter
                        _currentInterrupter = _interrupterQueue.Dequeue();

                        // Setup order is BeforeStart, then invincibility on, then Start. Each step
                        // is awaited, so no Update or IsFinished call happens until Start
                        // completes.
                        yield return _currentInterrupter.BeforeStart();
                        _currentInterrupter.SetInvincibleMode(true);
                        yield return _currentInterrupter.Start();
                    }

                    // Reset after every roll, hit or miss, so rolls are spaced one cycle apart.
                    _lastInterrupterCheckTime = UnityEngine.Time.time;
                }

                // These run every frame the loop is alive, including frames with no roll.
                _currentInterrupter?.CheckInvincibleMode();
                _currentInterrupter?.Update();
                // call interrupter end
                if (_currentInterrupter?.IsFinished() == true)
                {
                    yield return _currentInterrupter.End();
                    _currentInterrupter = null;

                    // After an interrupter ends, the next roll waits cooldown plus cycle, e.g. 2 +
                    // 5 = 7 s.
                    _lastInterrupterCheckTime = UnityEngine.Time.time + BrewingStep.BrewingPhase.InterrupterCooldown;
                }

                yield return null;
            }
            // If the phase ends mid-interrupter, it is torn down with Cleanup rather than its End
            // coroutine, so no end animation is awaited.
            _currentInterrupter?.SetInvincibleMode(false);
            _currentInterrupter?.Cleanup();
            _currentInterrupter = null;
        }

        /// <summary>
        /// The default pool is empty, which leaves the queue empty, so no interrupter ever starts.
        /// </summary>
        protected virtual IEnumerable<BrewingInterrupter> CreateInterrupterPool() => System.Array.Empty<BrewingInterrupter>();

        /// <summary>
        /// Defaults to false, so subclasses that do not override it never roll.
        /// </summary>
        protected virtual bool CanInterrupterCheck() => false;
        /// <summary>
        /// Pushes the reference time ahead, so the next roll comes additionalTime plus one check
        /// cycle from now.
        /// </summary>
        protected void RefreshInterrupterCheckTime(float additionalTime)
        {
            _lastInterrupterCheckTime = UnityEngine.Time.time + additionalTime;
        }
        #endregion
    }

    /// <summary>
    /// Fire minigame. A press starts a sweeping cursor, and release fixes its starting angle.
    /// Holding and releasing then steer it. Time on the goal fire level fills progress, while time
    /// off it drains score.
    /// </summary>
    internal class FireControlPhaseProcessor : BrewingPhaseProcessor<FireControlPhaseData, FireControlPhaseGoalData>
    {
        /// <summary>
        /// Cursor angles are clamped to ±60 degrees, but only ±50 maps to fire sections.
        /// </summary>
        private const float ARC_RANGE = 60f;
        private const float VALID_ARC_RANGE = 50f;

        /// <summary>
        /// States run Inactive, SetInitialLocation, Active, Finish in that order; Finish also comes
        /// early if the score reaches 0.
        /// </summary>
        private enum State { Inactive, SetInitialLocation, Active, Finish }

        #region Fields
        private State _phaseState;
        private float _gravity;
        /// <summary>
        /// Starts at the +60 edge, and the sign of -1 makes the sweep first move downward.
        /// </summary>
        private float _angle = ARC_RANGE;
        private int _initialCursorSign = -1;
        /// <summary>
        /// While this is positive, off-target frames count it down instead of costing score.
        /// </summary>
        private float _allowPenaltyTime = 0f;
        #endregion

        protected override IEnumerable<BrewingInterrupter> CreateInterrupterPool() => new BrewingInterrupter[]
        {
            new FireControl_Smoke(this),
            new FireControl_HeatedPot(this),
            new FireControl_ShuffleNumber(this),
        };

        /// <summary>
        /// Added to both the acceleration and the speed cap in State_Active.
        /// </summary>
        public float AdditionalCursorSpeed { private get; set; }

        protected override GameObject KeyGuide => FlowHandler.KeyGuide_FireControl;

        public FireControlPhaseProcessor(BrewingRecipe.BrewingStep step, BrewingRecipe recipe)
            : base(step, recipe)
        {
        }

        #region Process
        protected override IEnumerator OnPhaseStart()
        {
            FlowHandler.FireControl_CursorUIView.transform.localRotation = Quaternion.Euler(0, 0, _angle);
            FlowHandler.ProgressGaugeUIView.SetActive(true);

            FlowHandler.FireControl_GaugeUIView.gameObject.SetActive(true);
            // Section values start as 1..N in label order, so index 0 maps to level 1.
            FlowHandler.FireControl_SectionNumberValues = new List<int>(Enumerable.Range(1, FlowHandler.FireControl_SectionNumberLabels.Length));

            yield break;
        }

        protected override bool IsEnded()
        {
            return _phaseState == State.Finish;
        }

        protected override IEnumerator OnPhaseUpdate()
        {
            switch (_phaseState)
            {
                case State.Inactive:
                    State_Inactive();
                    break;

                case State.SetInitialLocation:
                    State_SetInitialLocation();
                    break;

                case State.Active:
                    State_Active();
                    break;
            }
            yield return null;
        }

        protected override IEnumerator OnPhaseEnd()
        {
            FlowHandler.FireControl_GaugeUIView.gameObject.SetActive(false);
            FlowHandler.ProgressGaugeUIView.SetActive(false);
            FlowHandler.FireControl_ClearSmokeParticle();
            // Reset again on end, so the next start sees the plain order.
            FlowHandler.FireControl_SectionNumberValues = new List<int>(Enumerable.Range(1, FlowHandler.FireControl_SectionNumberLabels.Length));
            yield break;
        }
        #endregion

        #region Phase
        private void State_Inactive()
        {
            // A press moves to the sweep state and turns on the handler's invincible mode.
            if (FlowHandler.FireControl_InputAction.WasPerformedThisFrame())
            {
                _phaseState = State.SetInitialLocation;
                FlowHandler.Animator.SetTrigger("IgniteStart");
                FlowHandler.SetInvincibleMode(true);
            }
        }

        private void State_SetInitialLocation()
        {
            // Release locks in the angle, turns invincibility off and delays the first interrupter
            // roll by InterrupterStartTime from this moment.
            if (FlowHandler.FireControl_InputAction.WasReleasedThisFrame())
            {
                _phaseState = State.Active;
                FlowHandler.Animator.SetBool("Ignite", true);
                FlowHandler.SetInvincibleMode(false);
                RefreshInterrupterCheckTime(_phaseData.InterrupterStartTime);
            }

            // The cursor covers 120 degrees per InitialCursorSpeed seconds, so a value of 1.5
            // gives 80 deg/s. It still moves on the release frame.
            _angle += _initialCursorSign * ARC_RANGE * 2 * (1f / _phaseData.InitialCursorSpeed) * UnityEngine.Time.deltaTime;
            // Overshoot is clamped to the edge and the direction flips, so the cursor ping-pongs
            // between -60 and +60.
            if (_angle > ARC_RANGE)
            {
                _angle = ARC_RANGE;
                _initialCursorSign *= -1;
            }
            else if (_angle < -ARC_RANGE)
            {
                _angle = -ARC_RANGE;
                _initialCursorSign *= -1;
            }

            FlowHandler.FireControl_CursorUIView.transform.localRotation = Quaternion.Euler(0, 0, _angle);
        }
        #endregion

        protected override bool CanInterrupterCheck()
        {
            return _phaseState == State.Active;
        }

        #region Phase
        private void State_Active()
        {
            var acceleration = 120;
            // Holding the input pulls the angle down, and releasing it lets the angle rise.
            var sign = FlowHandler.FireControl_InputAction.IsPressed() ? -1 : 1;
            // Velocity changes at 120 × (CursorAccelerationAmount + AdditionalCursorSpeed) deg/s²
            // and is capped at 120 × (CursorSpeed + AdditionalCursorSpeed) deg/s. For example,
            // values of 1 and 0.5 with no extra give 120 deg/s² up to 60 deg/s.
            _gravity += sign * acceleration
                * (_phaseData.CursorAccelerationAmount + AdditionalCursorSpeed) * UnityEngine.Time.deltaTime;
            _gravity = Mathf.Clamp(
                    _gravity,
                    -acceleration * (_phaseData.CursorSpeed + AdditionalCursorSpeed),
                    acceleration * (_phaseData.CursorSpeed + AdditionalCursorSpeed));
            _angle += _gravity * UnityEngine.Time.deltaTime;
            _angle = Mathf.Clamp(_angle, -ARC_RANGE, ARC_RANGE);
            // Hitting an edge zeroes the velocity, so leaving the edge starts from rest.
            if (_angle >= ARC_RANGE || _angle <= -ARC_RANGE)
            {
                _gravity = 0;
            }

            var fireLevel = GetCurrentFireLevel(_angle);

            FlowHandler.Animator.SetFloat("FirePower", fireLevel);
            if (fireLevel == _goalData.FireLevel)
            {
                // On target, progress fills in TimeToSuccess seconds at working speed 1, e.g. 4 s
                // for a value of 4.
                AddProgress(1f / _phaseData.TimeToSuccess * UnityEngine.Time.deltaTime);
            }
            else if (_allowPenaltyTime <= 0)
            {
                // Off target, score drains by ScoreDecreaseAmountPerSecond per second, and the
                // phase ends once Score reads 0.
                AddScore(-UnityEngine.Time.deltaTime * _phaseData.ScoreDecreaseAmountPerSecond);

                if (Score <= 0)
                {
                    _phaseState = State.Finish;
                }
            }
            else
            {
                _allowPenaltyTime -= UnityEngine.Time.deltaTime;
            }

            // Success is checked after scoring, so a single frame can end the phase either way.
            if (IsSucceed())
            {
                _phaseState = State.Finish;
                FlowHandler.Animator.SetFloat("FirePower", fireLevel);
            }

            FlowHandler.FireControl_CursorUIView.transform.localRotation = Quaternion.Euler(0, 0, _angle);
        }

        /// <summary>
        /// Maps the angle to a section with index = floor((50 - angle) / 20). So +50..+30 gives
        /// index 0 and angle 0 gives 2.5, which is index 2. Past +50 the index turns negative, and
        /// any index outside the value list returns level 0.
        /// </summary>
        private int GetCurrentFireLevel(float angle)
        {
            static float InverseLerp(float a, float b, float value)
            {
                // Returns 0 for an empty range; the only caller passes 100 and 0, so the division
                // is always used.
                return a == b ? 0 : (value - a) / (b - a);
            }

            angle = InverseLerp(100, 0, angle + VALID_ARC_RANGE);
            angle *= 5f;

            var index = Mathf.FloorToInt(angle);
            if (index < 0 || index > FlowHandler.FireControl_SectionNumberValues.Count - 1)
            {
                return 0;
            }
            else
            {
                return FlowHandler.FireControl_SectionNumberValues[index];
            }
        }
        #endregion
    }
}
