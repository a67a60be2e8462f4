using DG.Tweening;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The dark that closes in on the player when she falls asleep where she stands. It runs on unscaled time
    /// (the game is frozen meanwhile) and stays dark until ClearFadeOut.
    /// </summary>
    public class ForceSleepFader : MonoBehaviour
    {
        private static readonly int CenterProperty = Shader.PropertyToID("_Center");

        [SerializeField] private SpriteRenderer _renderer;

        private Tween _tween;
        private Transform _target;
        private Vector3 _offset;

        private void Awake()
        {
            if (_renderer == null)
                _renderer = GetComponentInChildren<SpriteRenderer>(true);

            SetAlpha(0f);
        }

        public void SetSortingOrder(int sortingOrder)
        {
            if (_renderer != null)
                _renderer.sortingOrder = sortingOrder;
        }

        public void StartFadeOut(Transform target, Vector3 offset, Ease ease, float duration)
        {
            _target = target;
            _offset = offset;
            _tween?.Kill();
            gameObject.SetActive(true);
            SetAlpha(0f);
            _tween = DOTween.To(() => _renderer != null ? _renderer.color.a : 0f, SetAlpha, 1f, duration)
                .SetEase(ease)
                .SetUpdate(true);
        }

        public void ClearFadeOut()
        {
            _tween?.Kill();
            _tween = null;
            _target = null;
            SetAlpha(0f);
        }

        private void LateUpdate()
        {
            // A material with a hole (_Center) keeps the player visible while the rest darkens.
            if (_target != null && _renderer != null && _renderer.sharedMaterial != null && _renderer.sharedMaterial.HasProperty(CenterProperty))
                _renderer.material.SetVector(CenterProperty, _target.position + _offset);
        }

        private void SetAlpha(float alpha)
        {
            if (_renderer == null)
                return;

            var color = _renderer.color;
            color.a = alpha;
            _renderer.color = color;
        }
    }
}
