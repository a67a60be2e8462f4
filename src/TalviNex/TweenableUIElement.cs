using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Moves its anchored position from a start point to an end point along a curve, driven by its
    /// own Update.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class TweenableUIElement : MonoBehaviour
    {
        [SerializeField] private RectTransform _rectTransform;

        private AnimationCurve _curve;

        private Vector2 _startPoint;
        private Vector2 _endPoint;

        private float _time;
        private float _travelTime = 1f;

        private bool _enableTween = false;

        public RectTransform RectTransfrom => _rectTransform;

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, so the reference
        /// is filled in automatically.
        /// </summary>
        private void Reset()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        private void Update()
        {
            if (_enableTween)
            {
                UpdateTween(UnityEngine.Time.deltaTime);
            }
        }

        /// <summary>
        /// 이동 시뮬레이터의 기초가 되는 정보를 설정합니다.
        /// </summary>
        /// <param name="travelTime">이동 시간입니다. 각 프레임마다의 time은 deltaTime / travelTime으로 산출됩니다.</param>
        /// <param name="curve">이동 시간이 curve를 따라가면서 이동 경로를 설정합니다.</param>
        public void SetUp(float travelTime, AnimationCurve curve)
        {
            _travelTime         = travelTime;
            _curve              = curve;
        }

        /// <summary>
        /// 이동 경로를 설정합니다.
        /// </summary>
        /// <param name="startPoint">경로의 시작 지점입니다.</param>
        /// <param name="endPoint">경로의 종료 지점입니다.</param>
        /// <param name="resetTime">타임을 리셋합니다.</param>
        public void SetRoute(Vector2 startPoint, Vector2 endPoint, bool resetTime)
        {
            if (resetTime)
            {
                _time = 0f;
            }
            _startPoint = startPoint;
            _endPoint   = endPoint;
        }

        public void EnableTween(bool enable)
        {
            _enableTween = enable;
        }

        /// <summary>
        /// 이동합니다.
        /// </summary>
        /// <param name="deltaTime">프레임마다의 시간차입니다.</param>
        private void UpdateTween(float deltaTime)
        {
            if (_time >= _travelTime)
            {
                return;
            }
            
            // _time is stepped by deltaTime and capped at travelTime, then
            // the curve is sampled at _time / travelTime. For example, with a travel time of 2 and
            // a frame of 0.5, _time goes up by 0.5 and the curve is sampled at 0.25.
            _time = Mathf.Min(_time + deltaTime, _travelTime);
            _rectTransform.anchoredPosition = Vector2.Lerp(_startPoint, _endPoint, _curve.Evaluate(_time / _travelTime));
        }

        /// <summary>
        /// 전체를 리셋합니다.
        /// </summary>
        public void ResetAll()
        {
            EnableTween(false);
            _time       = 0f;
            _startPoint = Vector2.zero;
            _endPoint   = Vector2.zero;
        }

    }
}
