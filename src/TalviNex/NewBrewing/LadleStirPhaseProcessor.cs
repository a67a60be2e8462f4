/*
 * Each frame the stirring stage reads the ladle input, smooths it into a stirring speed and drives
 * the ladle animation with it. Wrong motion costs score and right motion fills progress.
 * OnPhaseStart plays Drop and then shows the gauge and icon. OnPhaseUpdate stays Inactive until
 * the input axis passes 0.5, then runs Active until progress succeeds or score reaches zero.
 * OnPhaseEnd hides the UI and plays Lift. The interrupters from the pool change the public fields
 * ControlMode, AdditionalStirringSpeed and StopStirring, which State_Active reads every frame, and
 * CanInterrupterCheck allows them only in the Active state.
 */
using System.Collections;
using System.Collections.Generic;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.Core.ContentDatabase.Brewing.Data.BrewingPhase;
using TalviNex.Core.ContentDatabase.Brewing.Data.GoalData;
using UnityEngine;
using static TalviNex.Core.ContentDatabase.Brewing.Data.GoalData.LadleStirPhaseGoalData;

namespace TalviNex.NewBrewing
{
    /// <summary>
    /// Stirring stage. The ladle has to keep turning in the goal direction, and while StopStirring
    /// is set it has to stay still.
    /// </summary>
    internal class LadleStirPhaseProcessor : BrewingPhaseProcessor<LadleStirPhaseData, LadleStirPhaseGoalData>
    {
        internal static readonly int PROPERTY_LADLE_DIRECTION = Animator.StringToHash("LadleDirection");
        private const string ANIM_LAYER_LADLE = "Ladle";

        private enum State { Inactive, Active, Finish }
        internal enum LadleControlMode { Constant, Decelerated, Stopped }

        #region Fields
        private State _phaseState;
        private float _allowPenaltyTime;
        /// <summary>
        /// Constant makes the target follow the input sign. Decelerated eases the previous target
        /// toward zero with a 0.36 s smooth time and ignores input. Stopped forces the target to
        /// zero.
        /// </summary>
        public LadleControlMode ControlMode;
        private int _animatorLayer;

        /// <summary>
        /// _stirringSpeed is the smoothed value used for the animation, scoring and progress, and
        /// _targetStirringSpeed is what it is damped toward. Both damp velocities are SmoothDamp
        /// state and must carry over between frames.
        /// </summary>
        private float _stirringSpeed;
        private float _targetStirringSpeed;
        private float _stirringSpeedDampVelocity;
        private float _targetStirringSpeedDampVelocity;
        #endregion

        /// <summary>
        /// Each interrupter gets this processor so it can set the control fields below.
        /// </summary>
        protected override IEnumerable<BrewingInterrupter> CreateInterrupterPool() => new BrewingInterrupter[]
        {
            new LadleStir_ButtonMashing(this),
            new LadleStir_Whirlpool(this),
            new LadleStir_StopStirring(this),
        };

        #region Additional buff
        /// <summary>
        /// This is added to the target after the control mode is applied, so a push still moves the
        /// ladle in Stopped mode. For example, Stopped with 0.5 gives a target of 0.5.
        /// </summary>
        public float AdditionalStirringSpeed;
        public bool StopStirring;
        #endregion
        /// <summary>
        /// Speeds within 0.001 of zero count as stopped.
        /// </summary>
        public bool IsLadleMoving => !ComparePrecision(_stirringSpeed, 0);

        protected override GameObject KeyGuide => FlowHandler.KeyGuide_LadleStir;

        public LadleStirPhaseProcessor(BrewingRecipe.BrewingStep step, BrewingRecipe recipe)
            : base(step, recipe)
        {
        }

        #region Process
        protected override IEnumerator OnPhaseStart()
        {
            // The speed and the animator direction are zeroed so the ladle starts still while Drop
            // plays.
            _stirringSpeed = 0f;
            _animatorLayer = FlowHandler.Animator.GetLayerIndex(ANIM_LAYER_LADLE);
            FlowHandler.Animator.SetFloat(PROPERTY_LADLE_DIRECTION, 0);

            FlowHandler.Animator.Play("Drop", _animatorLayer);
            yield return FlowHandler.Animator.WaitForCompletion("Drop", _animatorLayer);
            FlowHandler.ProgressGaugeUIView.SetActive(true);
            FlowHandler.Ladle_PhaseIcon.SetActive(true);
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

                case State.Active:
                    State_Active();
                    break;
            }
            yield return null;
        }

        protected override IEnumerator OnPhaseEnd()
        {
            FlowHandler.Ladle_PhaseIcon.SetActive(false);
            FlowHandler.ProgressGaugeUIView.SetActive(false);
            FlowHandler.Animator.Play("Lift", _animatorLayer);
            yield return FlowHandler.Animator.WaitForCompletion("Lift", _animatorLayer);
            yield return new WaitForSeconds(0.5f);  // animation delay
        }
        #endregion

        #region Inactive State
        private void State_Inactive()
        {
            // Nothing is scored or progressed until the input axis passes half of its range.
            if (Mathf.Abs(FlowHandler.Ladle_InputAction.ReadValue<float>()) > 0.5f)
            {
                _phaseState = State.Active;
            }
        }
        #endregion

        protected override bool CanInterrupterCheck()
        {
            return _phaseState == State.Active;
        }

        #region Active State
        private void State_Active()
        {
            #region Stirring
            // Get ladle control sign value
            var ladleSign = System.Math.Sign(System.Math.Round(FlowHandler.Ladle_InputAction.ReadValue<float>()));

            // Determine target value
            _targetStirringSpeed = ControlMode switch
            {
                LadleControlMode.Constant => ladleSign,
                LadleControlMode.Decelerated => Mathf.SmoothDamp(_targetStirringSpeed, 0, ref _targetStirringSpeedDampVelocity, 0.36f),
                LadleControlMode.Stopped => 0,
                _ => ladleSign
            };

            // Add additional stirring speed value
            _targetStirringSpeed += AdditionalStirringSpeed;

            // Damping stirring speed by target value
            _stirringSpeed = Mathf.SmoothDamp(_stirringSpeed, _targetStirringSpeed, ref _stirringSpeedDampVelocity, 0.16f);

            // WorkingSpeed scales only the animation. At speed 1 with WorkingSpeed 1.5 the ladle
            // animates at 1.5, but progress still uses 1.
            var workingSpeed = 1f;
            if (FlowHandler is BrewingFlowHandler brewingFlowHandler)
            {
                workingSpeed = brewingFlowHandler.StatsData.WorkingSpeed;
            }
            FlowHandler.Animator.SetFloat(
                    PROPERTY_LADLE_DIRECTION,
                    _stirringSpeed * workingSpeed);

            // The goal is +1 for ClockWise and -1 otherwise, and the sign of _stirringSpeed is
            // checked against it.
            var goal = GoalDirectionToDirection(_goalData.GoalDirection);
            bool isWrongInput;
            if (StopStirring)
            {
                // While StopStirring is set, any motion counts as wrong, even in the goal
                // direction.
                isWrongInput = !ComparePrecision(_stirringSpeed, 0);
            }
            else
            {
                // Standing still counts as wrong input in either goal direction.
                isWrongInput = goal > 0
                ? _stirringSpeed <= 0 || ComparePrecision(_stirringSpeed, 0)
                : _stirringSpeed >= 0 || ComparePrecision(_stirringSpeed, 0);
            }
            if (isWrongInput)
            {
                // While _allowPenaltyTime is positive, wrong input uses it up instead of costing
                // score.
                if (_allowPenaltyTime <= 0)
                {
                    // The loss is a per-second rate scaled by frame time. A rate of 10 at a 0.02 s
                    // frame costs 0.2.
                    AddScore(-UnityEngine.Time.deltaTime * _phaseData.ScoreDecreaseAmountPerSecond);

                    if (Score <= 0)
                    {
                        // Failure and success both end in Finish, so IsEnded cannot tell them
                        // apart.
                        _phaseState = State.Finish;
                    }
                }
                else
                {
                    _allowPenaltyTime -= UnityEngine.Time.deltaTime;
                }
            }
            else
            {
                // The progress rate grows with speed up to 2×. For example, a whirlpool push can
                // raise the speed to 1.5, which fills progress 1.5 times faster.
                AddProgress(UnityEngine.Time.deltaTime * (1f / _phaseData.TimeToSuccess) * Mathf.Min(Mathf.Abs(_stirringSpeed), 2f));

                if (IsSucceed())
                {
                    _phaseState = State.Finish;
                }
            }

            // This event fires whenever the ladle moves, in either direction and whether the move
            // is right or wrong.
            if (!ComparePrecision(_stirringSpeed, 0))
            {
                FlowHandler.InvokeEvent_OnLadleStirring();
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Any value other than ClockWise maps to -1.
        /// </summary>
        internal static int GoalDirectionToDirection(LadleDirection goalDirection)
        {
            return goalDirection == LadleDirection.ClockWise ? 1 : -1;
        }

        #region Util

        /// <summary>
        /// The check is inclusive, so a difference of exactly the precision still counts as equal.
        /// </summary>
        private static bool ComparePrecision(float a, float b, float precision = 0.001f)
        {
            return Mathf.Abs(a - b) <= precision;
        }
        #endregion
    }
}
