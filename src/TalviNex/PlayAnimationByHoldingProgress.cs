/*
 * Scrubs an Animator by hold progress. When a hold starts, the progress state is played, and from
 * then on each frame copies Holdable.Progress into a float parameter. Failure stops those updates,
 * and completion plays a separate state. Missing references are looked up in child objects in
 * Start, and the listeners added there are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class PlayAnimationByHoldingProgress : MonoBehaviour
    {
        private string ANIMATION_MOTIONTIME = "ProgressAnimationMotionTime";
        public Animator _animator;
        
        [SerializeField] private Holdable _holdable;
        [SerializeField] private string _progressAnimationStateName;
        [SerializeField] private string _onCompleteAnimationStateName;

        private bool _playProgressAnimation;

        private void Start()
        {
            if(_animator == null)
            {
                _animator = GetComponentInChildren<Animator>();
            }
            
            if(_holdable == null)
            {
                _holdable = GetComponentInChildren<Holdable>();
            }

            // Listeners are added only after the lookups above, so a Holdable must have been
            // assigned or found among the children by this point.
            _holdable.OnHoldingCompleted.AddListener(this.PlayOnCompleteAnimation);
            _holdable.OnHoldingStart.AddListener(this.StartPlayInProgressAnimation);
            _holdable.OnHoldingFailure.AddListener(this.StopPlayInProgressAnimation);
        }
        
        private void OnDestroy()
        {
            _holdable.OnHoldingCompleted.RemoveListener(this.PlayOnCompleteAnimation);
            _holdable.OnHoldingStart.RemoveListener(this.StartPlayInProgressAnimation);
            _holdable.OnHoldingFailure.RemoveListener(this.StopPlayInProgressAnimation);
        }

        private void StartPlayInProgressAnimation()
        {
            PlayInProgressAnimation(true);
        }

        private void StopPlayInProgressAnimation()
        {
            PlayInProgressAnimation(false);
        }

        private void PlayOnCompleteAnimation()
        {
            _animator.Play(_onCompleteAnimationStateName);
        }

        /// <summary>
        /// Passing false only stops the per-frame parameter updates; it leaves whatever Animator
        /// state is current playing.
        /// </summary>
        public void PlayInProgressAnimation(bool isInProgress)
        {
            if (isInProgress)
            {
                _animator.Play(_progressAnimationStateName);
            }

            _playProgressAnimation = isInProgress;
        }

        private void Update()
        {
            // The flag is set by hold start and cleared by failure, so the parameter follows
            // Progress only between those events.
            if (_playProgressAnimation)
            {
                var progress = _holdable.Progress;
                if (progress > 0f || progress < 1f)
                {
                    _animator.SetFloat(ANIMATION_MOTIONTIME, progress);
                }
            }
        }
    }
}
