using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Plays one animator state on demand (from a graph or an event), without waiting for it.
    /// </summary>
    public class SimpleAnimationPlayer : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private string _stateName;
        [SerializeField] private int _layer;
        [SerializeField] private bool _restart = true;

        private void Awake()
        {
            if (_animator == null)
                _animator = GetComponentInChildren<Animator>(true);
        }

        public void Play()
        {
            if (_animator == null || string.IsNullOrEmpty(_stateName))
                return;

            if (!_animator.gameObject.activeSelf)
                _animator.gameObject.SetActive(true);

            if (_restart)
                _animator.Play(_stateName, _layer, 0f);
            else
                _animator.Play(_stateName, _layer);
        }
    }
}
