using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace TalviNex
{
    /// <summary>
    /// A point light carried by a character (e.g. the luminous potion): On grows it to the given radius and
    /// colour, Off fades it out and leaves the object in place.
    /// </summary>
    public class Illuminant : MonoBehaviour
    {
        [SerializeField] private Light2D _light2D;
        [SerializeField, Min(0f)] private float _fadeDuration = 0.5f;
        [SerializeField, Range(0f, 1f)] private float _innerRadiusRatio = 0.3f;

        private Tween _tween;
        private float _targetIntensity = 1f;

        private void Awake()
        {
            if (_light2D == null)
                _light2D = GetComponentInChildren<Light2D>(true);

            if (_light2D != null)
            {
                _targetIntensity = _light2D.intensity > 0f ? _light2D.intensity : 1f;
                _light2D.intensity = 0f;
            }
        }

        public void On(float radius, Color color)
        {
            if (_light2D == null)
                return;

            gameObject.SetActive(true);
            _light2D.color = color;
            _light2D.pointLightOuterRadius = radius;
            _light2D.pointLightInnerRadius = radius * _innerRadiusRatio;
            FadeTo(_targetIntensity);
        }

        public void Off()
        {
            if (_light2D == null)
                return;

            FadeTo(0f);
        }

        private void FadeTo(float intensity)
        {
            _tween?.Kill();
            _tween = DOTween.To(() => _light2D.intensity, x => _light2D.intensity = x, intensity, _fadeDuration);
        }

        private void OnDestroy()
        {
            _tween?.Kill();
        }
    }
}
