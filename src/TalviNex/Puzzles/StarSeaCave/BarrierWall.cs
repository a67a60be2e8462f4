/*
 * Opens a barrier effect by tweening its Height to zero, then turns off the wall's colliders. Open
 * animates over _barrierOpenDuration and fires _onOpenCompleted afterwards. OpenImmediately
 * applies the same end state at once and does not fire that event.
 */
using DG.Tweening;
using TalviNex.EntityEnvironmentVFX;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class BarrierWall : MonoBehaviour
    {
        [SerializeField]
        [Label("결계")]
        [Required]
        private EnvironmentVFXController_WitchBarrier _witchBarrier;

        [SerializeField, Label("결계가 열리는 데 걸리는 시간")]
        private float _barrierOpenDuration = 3f;

        [SerializeField]
        [Label("완전히 열렸을 때")]
        private UnityEvent _onOpenCompleted;

        [SerializeField]
        private Collider2D[] _collider2Ds;
        /// <summary>
        /// Handle of the running open coroutine, kept so OnDisable can stop it.
        /// </summary>
        private Coroutine _openCoroutine;

        private void OnDisable()
        {
            if (_openCoroutine != null)
            {
                StopCoroutine(_openCoroutine);
                _openCoroutine = null;
            }
        }

        [Button]
        public void Open()
        {
            _openCoroutine = StartCoroutine(OpenInternal());
        }

        /// <summary>
        /// Applies the opened state with no fade. Listeners on _onOpenCompleted are not invoked on
        /// this path.
        /// </summary>
        public void OpenImmediately()
        {
            _witchBarrier.Height = 0f;
            foreach (var collider2D in _collider2Ds)
            {
                collider2D.enabled = false;
            }
        }

        private IEnumerator OpenInternal()
        {
            // Waits until the tween completes; the colliders stay solid for the
            // whole fade.
            yield return DOTween.To(() => _witchBarrier.Height, (value) => _witchBarrier.Height = value, 0f, _barrierOpenDuration).WaitForCompletion();

            // Runs only after the height tween has completed.
            foreach (var collider2D in _collider2Ds)
            {
                collider2D.enabled = false;
            }

            _onOpenCompleted?.Invoke();
        }
    }
}
