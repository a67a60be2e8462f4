/*
 * Stop-stirring interrupter for the ladle-stir phase: the player has to keep the ladle still.
 * Start shows the stop gauge, sets the processor's StopStirring flag and plays the interrupter and
 * bubble animations. Update is enabled once Bubble_Start finishes. Update tracks both total time
 * and unbroken still time, switches the icon and sprite fade as the ladle moves or rests, and
 * fills the gauge. Success needs both Duration and KeepStopStateDuration to be exceeded. End plays
 * the end animations under invincibility and then calls Cleanup, which hides the UI, resets the
 * Water layer to Idle and clears the flag.
 */
using System.Collections;
using DG.Tweening;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;

namespace TalviNex.NewBrewing
{
    internal class LadleStir_StopStirring : BrewingInterrupter<LadleStirPhaseProcessor, Core.ContentDatabase.Brewing.Data.BrewingPhase.LadleStirPhaseData, Core.ContentDatabase.Brewing.Data.GoalData.LadleStirPhaseGoalData>
    {
        public override float Weight
        {
            get
            {
                return _phaseData.DifficultyDependent.TryGetValue(_difficulty, out var data)
                    ? data.StopStirring_InterrupterWeight
                    : 0;
            }
        }

        public override float InvincibleTime
        {
            get
            {
                return _phaseData.DifficultyDependent.TryGetValue(_difficulty, out var data)
                    ? data.StopStirring_InvincibleTime
                    : 0;
            }
        }
        
        public float Duration { get { return _phaseData.StopStirring_Duration; } }

        public float KeepStopStateDuration { get { return _phaseData.StopStirring_KeepStopStateDuration; } }
        
        private float _duration = 2f;
        private float _waitTime = 1f;

        private bool _isSuccess;
        private int _animationLayer;
        private Tween _interrupterFadeInTween;
        private Tween _interrupterFadeOutTween;
        private float _baseTime;
        private float _keepStopStateTime;
        private bool _startProcess;
        
        public LadleStir_StopStirring(BrewingPhaseProcessor processor) : base(processor)
        {
        }

        public override IEnumerator Start()
        {
            // _startProcess keeps Update from counting anything while Bubble_Start is playing.
            _startProcess = false;
            
            _isSuccess = false;
            _baseTime = 0;
            
            _flowHandler.Ladle_StopStirringGaugeUIView.gameObject.SetActive(true);
            _flowHandler.Ladle_StopStirringGaugeUIView.PrimaryAmount = 0;
            _processor.StopStirring = true;

            _flowHandler.Ladle_SetInterrupterBodyImageVisibility(true);
            
            var secondLayerIndex = _flowHandler.Animator.GetLayerIndex("InterrupterFX");
            _flowHandler.Animator.Play("NoStirring", secondLayerIndex);
            _flowHandler.Ladle_LadleInterrupterAnimator.Play("Start");
            
            _animationLayer = _flowHandler.Animator.GetLayerIndex("Water");
            _flowHandler.Animator.Play("Bubble_Start", _animationLayer);
            yield return _flowHandler.Animator.WaitForCompletion("Bubble_Start", _animationLayer);

            _startProcess = true;
        }

        public override void Update()
        {
            if (!_startProcess) return;
            
            _baseTime += UnityEngine.Time.deltaTime;
            
            // While the ladle is still: hide the icon, cancel any fade-in, start one fade-out of
            // the interrupter sprite and add to the still timer. The null checks make each tween
            // start only once per change between moving and still.
            if (!_processor.IsLadleMoving)
            {
                if (_flowHandler.Ladle_StopStirringIcon.activeSelf)
                {
                    _flowHandler.Ladle_StopStirringIcon.SetActive(false);
                }

                if (_interrupterFadeInTween != null)
                {
                    _interrupterFadeInTween.Kill();
                    _interrupterFadeInTween = null;
                }

                if (_interrupterFadeOutTween == null)
                {
                    _interrupterFadeOutTween = _flowHandler.Ladle_InterrupterSpriteRenderer.DOFade(0f, 0.3f);
                }

                _keepStopStateTime += UnityEngine.Time.deltaTime;
            }
            else
            {
                // Any movement shows the icon, reverses the fade and resets the still timer to 0,
                // so the stillness has to be unbroken.
                if (!_flowHandler.Ladle_StopStirringIcon.activeSelf)
                {
                    _flowHandler.Ladle_StopStirringIcon.SetActive(true);
                }

                if (_interrupterFadeOutTween != null)
                {
                    _interrupterFadeOutTween.Kill();
                    _interrupterFadeOutTween = null;
                }

                if (_interrupterFadeInTween == null)
                {
                    _interrupterFadeInTween = _flowHandler.Ladle_InterrupterSpriteRenderer.DOFade(1f, 0.3f);
                }

                _keepStopStateTime = 0;
            }

            // The gauge fill is still time divided by the required time; for example, 0.75 s of a
            // 1.5 s requirement gives 0.5. The fill can go past 1 while Duration has not yet
            // passed.
            _flowHandler.Ladle_StopStirringGaugeUIView.PrimaryAmount = _keepStopStateTime / KeepStopStateDuration;

            // Both comparisons are strict and must hold in the same frame. With Duration 3 and
            // KeepStopStateDuration 1, the player needs more than 3 s since Update began counting
            // and more than 1 s of unbroken stillness.
            if (_baseTime > Duration && _keepStopStateTime > KeepStopStateDuration)
            {
                _isSuccess = true;
            }
        }

        public override IEnumerator End()
        {
            _flowHandler.SetInvincibleMode(true);
            _flowHandler.Animator.Play("Bubble_End", _animationLayer);
            _flowHandler.Ladle_LadleInterrupterAnimator.Play("End");
            // Only the interrupter animator's End state on layer 0 is awaited. Bubble_End is
            // started but not waited for.
            yield return _flowHandler.Ladle_LadleInterrupterAnimator.WaitForCompletion("End", 0);
            // Cleanup itself calls SetInvincibleMode(false), so invincibility is already off
            // before the next line runs.
            Cleanup();
            
            _flowHandler.SetInvincibleMode(false);
        }

        public override void Cleanup()
        {
            if (_flowHandler.Ladle_StopStirringIcon.activeSelf)
            {
                _flowHandler.Ladle_StopStirringIcon.SetActive(false);
            }

            if (_interrupterFadeInTween != null)
            {
                _interrupterFadeInTween.Kill();
                _interrupterFadeInTween = null;
            }

            // A fade-out starts only if none exists yet, so the sprite ends faded whether the
            // ladle was moving or still.
            if (_interrupterFadeOutTween == null)
            {
                _interrupterFadeOutTween = _flowHandler.Ladle_InterrupterSpriteRenderer.DOFade(0f, 0.3f);
            }
            
            _flowHandler.Ladle_StopStirringGaugeUIView.gameObject.SetActive(false);
            _flowHandler.Ladle_StopStirringGaugeUIView.PrimaryAmount = 0;

            _flowHandler.Ladle_SetInterrupterBodyImageVisibility(false);
            
            _flowHandler.SetInvincibleMode(false);
            
            // Playing Idle on the Water layer replaces the bubble animation immediately, whether
            // or not Bubble_End has finished.
            _flowHandler.Animator.Play("Idle", _animationLayer);
            _processor.StopStirring = false;
            
            _startProcess = false;
        }

        public override bool IsFinished() => _isSuccess;
    }
}
