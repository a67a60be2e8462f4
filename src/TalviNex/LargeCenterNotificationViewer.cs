/*
 * Plays a centre-screen notification by scrubbing its animation by hand. The Animator is frozen at
 * speed 0, and each Progress call poses the named state at the elapsed time divided by _endTime.
 * While a screen transition runs, time stops advancing inside a window marked by the clip's first
 * two animation events. Progress returns true once _endTime is reached, and OnFinish runs once
 * until Reset clears the flag.
 */
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(Animator))]
    public class LargeCenterNotificationViewer : MonoBehaviour
    {
        private readonly struct TransitionHoldingPosition
        {
            private readonly float _startPosition;
            private readonly float _endPosition;

            public TransitionHoldingPosition(Animator animator)
            {
                // A zero-length update makes the clip info reflect the state that Play just set.
                animator.Update(0);
                var clip = animator.GetCurrentAnimatorClipInfo(0)[0].clip;
                var events = clip.events;

                // With fewer than two events the window is -1..-1, which a clamped 0..1 position
                // never falls in, so nothing holds.
                if (events.Length > 1)
                {
                    // For example, events at 0.5s and 1.5s in a 2s clip give a window of 0.25 to
                    // 0.75.
                    _startPosition = events[0].time / clip.length;
                    _endPosition = events[1].time / clip.length;
                }
                else
                {
                    _startPosition = -1;
                    _endPosition = -1;
                }
            }

            public bool IsHolding(float position)
            {
                return position >= _startPosition && position <= _endPosition;
            }
        }

        // Properties

        public INotificationArgument Data;
        protected virtual float _endTime { get; }
        protected virtual string _animatorStateName { get; }

        // Fields
        private bool _isInvokeFinishCallback;
        private Animator _animator;
        private float _elapsedTime;
        private TransitionHoldingPosition? _transitionPausePosition;

        // Methods

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public virtual void Initialize(INotificationArgument data)
        {
            Data = data;
            _transitionPausePosition = null;
        }

        public virtual bool Progress(float dt)
        {
            // The position is taken before dt is added, so with _endTime 2 and 1s elapsed the pose
            // shown is 0.5 even after this step adds dt.
            var p = Mathf.InverseLerp(0, _endTime, _elapsedTime);
            if (!ScreenTransition.IsTransitioning || _transitionPausePosition == null ||
                !_transitionPausePosition.Value.IsHolding(p))
            {
                _elapsedTime += dt;
            }

            if (_elapsedTime >= _endTime)
            {
                if (!_isInvokeFinishCallback)
                {
                    OnFinish();
                    _isInvokeFinishCallback = true;
                }

                return true;
            }

            if (_animator.isActiveAndEnabled)
            {
                _animator.speed = 0;
                _animator.Play(_animatorStateName, -1, p);
                // It is built only after the first Play, and Initialize or Reset clears it.
                _transitionPausePosition ??= new TransitionHoldingPosition(_animator);
            }

            return false;
        }

        public virtual void Reset()
        {
            _transitionPausePosition = null;
            _isInvokeFinishCallback = false;
            _elapsedTime = 0f;
            // A zero step poses the animator at its first frame.
            Progress(0f);
        }

        public virtual void ForceEnd()
        {
            var remain = _endTime - _elapsedTime;
            // The remaining time is added in one step so that elapsed time reaches _endTime.
            if (remain > 0)
                Progress(remain);
        }

        protected virtual void OnFinish()
        {
            // do nothing
        }
    }
}
