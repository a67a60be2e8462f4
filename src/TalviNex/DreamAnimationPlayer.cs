using System.Collections;
using System.Collections.Generic;
using TalviNex.Core.Animation;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Plays tonight's dream on the sleep screen: the special dream a dialogue picked for today
    /// (SpecialAnimationName, used once), otherwise one of the ordinary dreams at random.
    /// </summary>
    public class DreamAnimationPlayer : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private List<string> _dreamAnimationNames = new List<string>();
        [SerializeField] private string _idleStateName = "Empty";

        public string SpecialAnimationName { get; set; }

        public IEnumerator PlayDreamAnimation()
        {
            if (_animator == null)
                yield break;

            string stateName = !string.IsNullOrEmpty(SpecialAnimationName)
                ? SpecialAnimationName
                : _dreamAnimationNames.Count > 0 ? _dreamAnimationNames[Random.Range(0, _dreamAnimationNames.Count)] : null;
            SpecialAnimationName = null;

            if (string.IsNullOrEmpty(stateName))
                yield break;

            _animator.gameObject.SetActive(true);
            _animator.Play(stateName, 0, 0f);
            yield return _animator.WaitForCompletion(stateName);

            if (!string.IsNullOrEmpty(_idleStateName))
                _animator.Play(_idleStateName, 0, 0f);
        }
    }
}
