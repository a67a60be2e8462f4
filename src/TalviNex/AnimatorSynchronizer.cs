/*
 * Copies a main animator's parameters onto a list of follower animators. SetMainAnimator picks the
 * source, Synchronize turns copying on and copies once right away, and LateUpdate then copies
 * every frame until Unsynchronize.
 */
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Keeps follower animators (a vehicle's) in step with a main animator (its driver's): while synchronized, the
    /// followers take the main animator's float, int and bool parameters every frame.
    /// </summary>
    public class AnimatorSynchronizer : MonoBehaviour
    {
        [SerializeField] private Animator[] _followers;

        private Animator _mainAnimator;
        private bool _isSynchronized;

        public bool IsSynchronized => _isSynchronized;

        public void SetMainAnimator(GameObject main)
        {
            // Searches this object's children too, inactive ones included, and takes the first
            // animator found; a null object clears the source.
            _mainAnimator = main != null ? main.GetComponentInChildren<Animator>(true) : null;
        }

        public void SetMainAnimator(Animator main)
        {
            _mainAnimator = main;
        }

        public void Synchronize()
        {
            // Stays off when no main animator is set, so calling Synchronize before
            // SetMainAnimator copies nothing.
            _isSynchronized = _mainAnimator != null;
            CopyParameters();
        }

        public void Unsynchronize()
        {
            _isSynchronized = false;
        }

        private void LateUpdate()
        {
            if (_isSynchronized)
                CopyParameters();
        }

        private void CopyParameters()
        {
            if (_mainAnimator == null || _followers == null)
                return;

            foreach (var parameter in _mainAnimator.parameters)
            {
                foreach (var follower in _followers)
                {
                    // Inactive or disabled followers are skipped each frame and pick the values up
                    // again once they are enabled.
                    if (follower == null || !follower.isActiveAndEnabled)
                        continue;

                    // Triggers have no case here, so they are never copied; parameters are matched
                    // by name hash, so a follower needs parameters with the same names.
                    switch (parameter.type)
                    {
                        case AnimatorControllerParameterType.Float:
                            follower.SetFloat(parameter.nameHash, _mainAnimator.GetFloat(parameter.nameHash));
                            break;
                        case AnimatorControllerParameterType.Int:
                            follower.SetInteger(parameter.nameHash, _mainAnimator.GetInteger(parameter.nameHash));
                            break;
                        case AnimatorControllerParameterType.Bool:
                            follower.SetBool(parameter.nameHash, _mainAnimator.GetBool(parameter.nameHash));
                            break;
                    }
                }
            }
        }
    }
}
