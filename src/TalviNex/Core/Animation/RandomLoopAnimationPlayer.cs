/*
 * Plays animator states by name in a loop, each time picking a random name and waiting for it to
 * finish; the loop starts when the component is enabled and stops when it is disabled.
 */
using System.Collections;
using UnityEngine;

namespace TalviNex.Core.Animation
{
    /// <summary>
    /// Keeps an animator playing one of its clips after another, picked at random, while enabled.
    /// </summary>
    public class RandomLoopAnimationPlayer : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private string[] _animationNames = new string[0];

        public Animator Animator => _animator;

        private void OnEnable()
        {
            // Without an animator or with no names nothing starts, and nothing retries until the
            // next OnEnable.
            if (_animator && _animationNames.Length > 0)
            {
                StartCoroutine(PlayLoop());
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        private IEnumerator PlayLoop()
        {
            while (true)
            {
                // Random.Range with ints excludes the upper bound, so the index is always valid,
                // and with one name it is always 0.
                var animationName = _animationNames[Random.Range(0, _animationNames.Length)];
                _animator.Play(animationName);
                yield return _animator.WaitForCompletion(animationName);
                yield return null;
            }
        }
    }
}
