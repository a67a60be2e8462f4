using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Sets triggers on an animator, clearing the other triggers it was given before so that an old one does not
    /// fire late.
    /// </summary>
    public class AnimatorTriggerSetter : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private string[] _exclusiveTriggers = { "Focus", "Unfocus" };

        private void Awake()
        {
            if (_animator == null)
                _animator = GetComponent<Animator>();
        }

        public void SetTrigger(string triggerName)
        {
            if (_animator == null || !_animator.isActiveAndEnabled)
                return;

            foreach (var trigger in _exclusiveTriggers)
            {
                if (trigger != triggerName)
                    _animator.ResetTrigger(trigger);
            }

            _animator.SetTrigger(triggerName);
        }
    }
}
