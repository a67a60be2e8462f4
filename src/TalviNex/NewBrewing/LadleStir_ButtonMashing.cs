/*
 * Button-mashing interrupter for the ladle-stir phase. Start slows the ladle and plays
 * Harden_Start on the Water layer. After that animation it loads the phase's hit count into the
 * mashing value, shows and starts the mashing widget, subscribes to its events and stops the
 * ladle. Each input tilts the ladle body ±5 degrees, which Update eases back to zero. The success
 * event sets the flag IsFinished returns. End runs under invincibility, unsubscribes, plays and
 * awaits Harden_End, then restores constant control. Cleanup undoes the same state without
 * waiting.
 */
using System.Collections;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;

namespace TalviNex.NewBrewing
{
    internal class LadleStir_ButtonMashing : BrewingInterrupter<LadleStirPhaseProcessor, Core.ContentDatabase.Brewing.Data.BrewingPhase.LadleStirPhaseData, Core.ContentDatabase.Brewing.Data.GoalData.LadleStirPhaseGoalData>
    {
        public override float Weight
        {
            get
            {
                return _phaseData.DifficultyDependent.TryGetValue(_difficulty, out var data)
                    ? data.ButtonMashing_InterrupterWeight
                    : 0;
            }
        }

        public override float InvincibleTime
        {
            get
            {
                return _phaseData.DifficultyDependent.TryGetValue(_difficulty, out var data)
                    ? data.ButtonMashing_InvincibleTime
                    : 0;
            }
        }

        private bool _success;
        private int _animationLayer;
        private int _buttonMashingIndex;
        private float _angle;
        private float _angleDampVelocity;
        
        public LadleStir_ButtonMashing(BrewingPhaseProcessor processor) : base(processor)
        {
        }

        public override IEnumerator Start()
        {
            _animationLayer = _flowHandler.Animator.GetLayerIndex("Water");
            _processor.ControlMode = LadleStirPhaseProcessor.LadleControlMode.Decelerated;
            _flowHandler.Animator.Play("Harden_Start", _animationLayer);
            // Control stays Decelerated while the start animation plays. Only afterwards is the
            // widget enabled and the ladle switched to Stopped.
            yield return _flowHandler.Animator.WaitForCompletion("Harden_Start", _animationLayer);
            _flowHandler.Ladle_ButtonMashingValue.CurrentValue = 0;
            _flowHandler.Ladle_ButtonMashingValue.MaxValue = _phaseData.ButtonMashing_HitCount;
            _flowHandler.Ladle_ButtonMashing.gameObject.SetActive(true);
            _flowHandler.Ladle_ButtonMashing.InvokeMashingStartEvent();
            // Removing each handler before adding it keeps exactly one subscription, even if Start
            // runs again on the same instance.
            _flowHandler.Ladle_ButtonMashing.MashingSuccessEvent -= Success;
            _flowHandler.Ladle_ButtonMashing.MashingSuccessEvent += Success;
            _flowHandler.Ladle_ButtonMashing.MashingInputEvent -= Input;
            _flowHandler.Ladle_ButtonMashing.MashingInputEvent += Input;
            _processor.ControlMode = LadleStirPhaseProcessor.LadleControlMode.Stopped;
            _flowHandler.Ladle_SetLadleGuideImageVisibility(true);
        }

        public override void Update()
        {
            // SmoothDamp with a 0.1 s smooth time eases the angle toward 0. The velocity lives in
            // a field so it carries over between frames.
            _angle = Mathf.SmoothDamp(_angle, 0, ref _angleDampVelocity, 0.1f);
            _flowHandler.Ladle_LadleBodyTransform.localRotation = Quaternion.Euler(0, 0, _angle);
        }

        public override IEnumerator End()
        {
            // Invincibility covers the whole exit animation and is released only after control
            // returns to Constant.
            _flowHandler.SetInvincibleMode(true);
            
            _flowHandler.Ladle_SetLadleGuideImageVisibility(false);
            
            _flowHandler.Ladle_LadleBodyTransform.localRotation = Quaternion.identity;
            _flowHandler.Ladle_ButtonMashing.MashingInputEvent -= Input;
            _flowHandler.Ladle_ButtonMashing.MashingSuccessEvent -= Success;
            _flowHandler.Ladle_ButtonMashing.gameObject.SetActive(false);
            _flowHandler.Animator.Play("Harden_End", _animationLayer);
            yield return _flowHandler.Animator.WaitForCompletion("Harden_End", _animationLayer);
            _processor.ControlMode = LadleStirPhaseProcessor.LadleControlMode.Constant;
            
            _flowHandler.SetInvincibleMode(false);
        }

        public override void Cleanup()
        {
            _flowHandler.Ladle_SetLadleGuideImageVisibility(false);

            _flowHandler.SetInvincibleMode(false);
            
            _flowHandler.Ladle_LadleBodyTransform.localRotation = Quaternion.identity;
            _processor.ControlMode = LadleStirPhaseProcessor.LadleControlMode.Constant;
            _flowHandler.Ladle_ButtonMashing.InvokeMashingCancelEvent();
            _flowHandler.Ladle_ButtonMashing.MashingInputEvent -= Input;
            _flowHandler.Ladle_ButtonMashing.MashingSuccessEvent -= Success;
            _flowHandler.Ladle_ButtonMashing.gameObject.SetActive(false);
            // Harden_End is only started here, because Cleanup is synchronous and cannot wait for
            // the animation.
            _flowHandler.Animator.Play("Harden_End", _animationLayer);
        }

        public override bool IsFinished() => _success;

        private void Success()
        {
            _success = true;
        }

        private void Input()
        {
            // Inputs alternate the tilt: the first sets +5, the next -5, then +5 again, as the
            // index toggles 0, 1, 0.
            _angle = _buttonMashingIndex == 0 ? 5f : -5f;
            _buttonMashingIndex = (_buttonMashingIndex + 1) % 2;
            
            _flowHandler.Animator.SetTrigger("ButtonMashing");
            _flowHandler.InvokeEvent_OnLadleButtonMashing();
        }
    }
}
