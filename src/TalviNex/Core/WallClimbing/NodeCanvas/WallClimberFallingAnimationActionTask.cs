/*
 * Plays a climber's landing animation after a fall as a NodeCanvas action. OnExecute picks the
 * landing clip and target duration by height level, derives a playback speed and the moment to
 * switch to the finish clip, then starts the landing state frozen at speed zero. OnUpdate keeps
 * that freeze while the climber slips, ends early if it climbs again, and otherwise plays the
 * landing, switches to the finish clip on time and ends once the duration has passed.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace TalviNex.Core.WallClimbing.NodeCanvas
{
    [Category("✫ TalviNex/WallClimbing")]
    [Description("TODO : 설명 쓰기")]
    public class WallClimberFallingAnimationActionTask : ActionTask
    {
        public BBParameter<ClimberFallingHeightLevel> FallingHeightLevel;
        public BBParameter<NewWallClimber> WallClimber;
        public BBParameter<Animator> Animator;

        public BBParameter<AnimationClip> LowLandingClip;
        public BBParameter<AnimationClip> MediumLandingClip;
        public BBParameter<AnimationClip> HighLandingClip;
        public BBParameter<AnimationClip> LandingFinishClip;

        /// <summary>
        /// Target landing length in seconds, read from the climber for the chosen height level.
        /// </summary>
        private float _duration;
        private float _lastElapsedTime;
        /// <summary>
        /// Landing time accumulated only on ticks where the climber is neither slipping nor
        /// climbing.
        /// </summary>
        private float _landingElapsedTime;
        private float _landingPlaybackSpeed;
        private float _finishSequenceStartTime;

        private bool _landingSequenceStarted;
        private bool _finishSequenceStarted;

        #region Properties

        private ClimberFallingHeightLevel _fallingHeightLevel => FallingHeightLevel.value;
        private NewWallClimber _wallClimber => WallClimber.value;
        private Animator _animator => Animator.value;

        private AnimationClip _lowLandingClip => LowLandingClip.value;
        private AnimationClip _mediumLandingClip => MediumLandingClip.value;
        private AnimationClip _highLandingClip => HighLandingClip.value;
        private AnimationClip _finishClip => LandingFinishClip.value;
        
        /// <summary>
        /// True only when every blackboard parameter is bound; both overrides check it before
        /// reading values.
        /// </summary>
        private bool _isSetupValid =>
                !FallingHeightLevel.isNoneOrNull &&
                !WallClimber.isNoneOrNull &&
                !Animator.isNoneOrNull &&
                !LowLandingClip.isNoneOrNull &&
                !MediumLandingClip.isNoneOrNull &&
                !HighLandingClip.isNoneOrNull &&
                !LandingFinishClip.isNoneOrNull;

        #endregion
        
        #region Overrides

        protected override void OnExecute()
        {
            if (!_isSetupValid)
            {
                EndAction(false);
                return;
            }

            AnimationClip landingClip = null;

            switch (_fallingHeightLevel)
            {
                case ClimberFallingHeightLevel.Low:
                    landingClip = _lowLandingClip;
                    _duration = _wallClimber.LandingDurationFromLow;
                    break;
                case ClimberFallingHeightLevel.Medium:
                    landingClip = _mediumLandingClip;
                    _duration = _wallClimber.LandingDurationFromMedium;
                    break;
                case ClimberFallingHeightLevel.High:
                    landingClip = _highLandingClip;
                    _duration = _wallClimber.LandingDurationFromHigh;
                    break;
            }

            float finishDuration = _finishClip.length;
            float totalAnimationDuration = landingClip.length + finishDuration;
            
            // Speeds playback up so both clips fit the duration, never below normal speed.
            // Example: clips of 1.0 and 0.5 seconds with duration 1.0 give 1.5; with duration 3.0
            // the ratio 0.5 is raised to 1.
            _landingPlaybackSpeed = Mathf.Max(totalAnimationDuration / _duration, 1f);
            // The finish clip starts so that it ends exactly at the duration: with speed 1.5,
            // finish 0.5 and duration 1.0 this is 1.0 - 0.333 = 0.667 seconds.
            _finishSequenceStartTime = _duration - finishDuration / _landingPlaybackSpeed;

            _landingSequenceStarted = false;
            _finishSequenceStarted = false;
            
            _landingElapsedTime = 0f;
            _lastElapsedTime = 0f;

            // Freezes the landing state until OnUpdate sees a tick where the climber is not
            // slipping.
            _animator.speed = 0;
            _animator.Play(GetStateName(landingClip));
        }

        protected override void OnUpdate()
        {
            if (!_isSetupValid)
            {
                return;
            }

            // The delta is taken before the state check, so time spent slipping is dropped instead
            // of added later.
            float deltaTime = elapsedTime - _lastElapsedTime;
            _lastElapsedTime = elapsedTime;

            switch (_wallClimber.State)
            {
                // Climbing again cancels the landing, restores normal speed and ends the action
                // with success.
                case ClimberState.Climbing:
                    _animator.speed = 1;
                    EndAction();
                    return;
                case ClimberState.Slipping:
                    return;
            }

            if (!_landingSequenceStarted)
            {
                _animator.speed = _landingPlaybackSpeed;
                _landingSequenceStarted = true;
            }

            _landingElapsedTime += deltaTime;

            if (!_finishSequenceStarted && _landingElapsedTime >= _finishSequenceStartTime)
            {
                _finishSequenceStarted = true;
                _animator.Play(GetStateName(_finishClip));
            }

            // Speed is reset so the sped-up rate does not outlast the task.
            if (_landingElapsedTime >= _duration)
            {
                _animator.speed = 1f;
                EndAction();
            }
        }
        
        #endregion

        #region Methods

        private string GetStateName(AnimationClip clip)
        {
            // Keeps the text after the last underscore, so a clip named X_High maps to
            // ClimbingFalling_High; a name without an underscore is kept whole.
            string result = "ClimbingFalling_" + clip.name.Substring(clip.name.LastIndexOf('_') + 1);

            Debug.Log($"[WallClimberFallingAnimationActionTask] {result} 재생 요청");
            
            return result;
        }
        #endregion
    }
}
