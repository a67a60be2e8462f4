/*
 * Drives a stamina bar UI from a Stamina stat. Awake forwards the stat's events to inspector
 * UnityEvents and reacts to max-value and invincibility changes. The public Show, Hide and sprite
 * methods change the bar when called from outside. Update animates the fill toward the current
 * value while _isConsuming is set, and pulses the bar's alpha while a MainStamina is exhausted.
 * The frame height scales with max stamina. The bar starts hidden, is shown at full alpha, and is
 * faded out later by coroutines. ForceUpdateGaugeUI resyncs size and fill at Start and after every
 * save load.
 */
using System.Collections;
using GameplayIngredients;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex
{
    public class StaminaGaugeController : MonoBehaviour
    {
        [SerializeField] private Stamina _stamina = null;           // 게이지 설정용 스텟
        [SerializeField] private Image _gaugeFrame = null;          // 게이지 프레임 이미지
        [SerializeField] private Image _gauge = null;               // 게이지 이미지
        [SerializeField] private Sprite _normalIndicator = null;    // 정상 상태 게이지 이미지
        [SerializeField] private Sprite _exhaustedIndicator = null; // Exhaust 상태 게이지 이미지
        [SerializeField] private Sprite _normalGaugeFrame = null;   // 보통 상태 게이지 프레임 이미지
        [SerializeField] private Sprite _lockGaugeFrame = null;     // 무적 상태 게이지 프레임 이미지
        [SerializeField] private CanvasGroup _gaugeCanvasGroup = null; // 캔버스 그룹

        [SerializeField] private float _fadeDelay = 0.0f;   // 페이드 아웃 대기 시간
        [SerializeField] private float _fadeDuration = 0.5f;    // 페이드 아웃 지속시간

        [SerializeField] private float _unitHeight = 0.0f;              // 게이지 사이즈
        [SerializeField] private TalviNex.Utility.RefreshEffector _refreshEffector = null;   // 고장 효과 오브젝트

        [SerializeField] private UnityEvent<float, float> OnValueChanged;       // 값변경시
        [SerializeField] private UnityEvent OnConsumed;                         // 소모 시작
        [SerializeField] private UnityEvent<bool> OnConsumeFinished;            // 소모 끝
        [SerializeField] private UnityEvent OnExhausted;                        // 탈진
        [SerializeField] private UnityEvent OnRecovered;                        // 회복
        [SerializeField] private UnityEvent OnMaxStaminaIncreased;              // 맥스 스테미나 증가
        [SerializeField] private UnityEvent OnFullyRecovered;                   // 완전회복

        private float _previousValue;   // 이전 Fatigue 값
        private float _gaugeAnimationDelta; // 게이지 애니메이션 시간
        private bool _isConsuming;      // 게이지가 소모되는 중인지?
        /// <summary>
        /// Seconds since the last consume while invincible, compared against _fadeDelay in Update.
        /// </summary>
        private float _invincibleConsumeElapsedTime = 0.0f;
        private float _fadeTimeDelta;   // 시간 계산용 변수


        /// <summary>
        /// 게이지 이미지 리사이징 메서드
        /// </summary>
        private void ResizeGauge()
        {
            // MainStamina treats half the stat's unit as one frame unit, so its frame grows twice
            // as fast per unit of max stamina.
            float unitMaxStamina = (_stamina is MainStamina) ? (_stamina.UnitMaxStaminaValue / 2) : _stamina.UnitMaxStaminaValue;
            _stamina.EvaluateMaxValue(out float maxStamina);
            // Example: unit 100, max 300 and _unitHeight 10 give 30 for ordinary stamina and 60
            // for MainStamina (300 / 50 * 10). The frame height then adds 2 to this.
            var estimateLength = (maxStamina / unitMaxStamina * _unitHeight);
            // 본인 키 2씩 증가
            _gaugeFrame.rectTransform.sizeDelta = new Vector2(_gaugeFrame.rectTransform.sizeDelta.x, estimateLength + 2.0f);
        }

        private void Awake()
        {
            _gauge.sprite = _normalIndicator;

            _stamina.OnValueChanged += (current, max) => OnValueChanged?.Invoke(current, max);
            // 최대 게이지가 변경되었을때 게이지 UI 사이즈 조절
            _stamina.OnMaxValueChanged += (current, max) => {
                // A zero or negative max leaves nothing to display, so the bar is hidden at once
                // and not resized.
                if (max <= 0)
                {
                    HideImmediately();
                    return;
                }
                ResizeGauge(); 
            };
            _stamina.OnConsumed += (value) => OnConsumed?.Invoke();
            _stamina.OnConsumeFinished += (isExhausted) => OnConsumeFinished?.Invoke(isExhausted);
            _stamina.OnExhausted += () => OnExhausted?.Invoke();
            _stamina.OnRecovered += (value) => OnRecovered?.Invoke();
            _stamina.OnMaxStaminaIncreased += () => OnMaxStaminaIncreased?.Invoke();
            _stamina.OnFullyRecovered += () => OnFullyRecovered?.Invoke();

            // 무적상태 이벤트 추가
            _stamina.OnInvincible += SetGaugeFrameSpriteDependOnInvincibility;

            // Runs when invincibility turns either on or off, after the frame sprite swap
            // subscribed above. If the stat has a nonzero max, the bar plays the refresh effect
            // and then fades out.
            _stamina.OnInvincible += (b) =>
            {
                _stamina.EvaluateMaxValue(out var staminaValue);
                if (!Mathf.Approximately(staminaValue, 0))
                {
                    // Cancels any fade already in progress so that it does not run alongside the
                    // new one.
                    StopAllCoroutines();
                    Hide();
                }
            };

            _gaugeAnimationDelta = 0.0f;
            _isConsuming = false;
        }

        private void OnEnable()
		{
            var loader = Manager.Get<SavedGameLoader>();
            // The subscription is added on every enable and removed in OnDisable, so a finished
            // load resyncs the bar only while the bar is enabled.
            loader.OnLoadingFinished += ForceUpdateGaugeUI;
            HideImmediately();
        }

		private void OnDisable()
		{
	        var loader = Manager.Get<SavedGameLoader>();
	        loader.OnLoadingFinished -= ForceUpdateGaugeUI;
        }

		private void Start()
        {
            // Start runs once, after the Awake calls of the loaded scene, so this first sync reads
            // the stat after the stat's own Awake.
            ForceUpdateGaugeUI();
        }

        private void ForceUpdateGaugeUI()
        {
            ResizeGauge();
            _stamina.EvaluateMaxValue(out var maxStamina);
            SetGaugeFillAmount(_stamina.CurrentValue, maxStamina);
            // Resetting the remembered value keeps the Update animation from sweeping in from a
            // stale value after a load.
            _previousValue = _stamina.CurrentValue;
            HideImmediately();
        }

        private void Update()
        {
            if (_isConsuming)
            {
                // While invincible, the fill is not animated; the bar waits _fadeDelay after the
                // last consume and then fades. FadeOut adds its own _fadeDelay on top. For
                // example, with _fadeDelay 1 and _fadeDuration 0.5, the alpha starts dropping
                // after about 2 s and reaches 0 at about 2.5 s.
                if (_stamina.IsInvincible)
                {
                    _invincibleConsumeElapsedTime += UnityEngine.Time.deltaTime;
                    if (_invincibleConsumeElapsedTime >= _fadeDelay)
                    {
                        HideWithoutRefreshEffect();
                        _isConsuming = false;
                    }
                }
                else
                {
                     _gaugeAnimationDelta += UnityEngine.Time.deltaTime;
                    // The Lerp factor grows by deltaTime each frame and is applied to the
                    // already-moved value, so the approach speeds up. For example, going from 100
                    // toward 40 at 60 fps, the first frame moves about 1 (factor ≈ 0.017). Once
                    // the factor reaches 1, after about a second, the value lands exactly on the
                    // target.
                    _previousValue = Mathf.Lerp(_previousValue, _stamina.CurrentValue, _gaugeAnimationDelta);
                    _stamina.EvaluateMaxValue(out var maxStamina);
                    SetGaugeFillAmount(_previousValue, maxStamina);
                    // Ends the animation once the displayed fraction approximately matches the
                    // real one, then snaps the stored value to the stat's value.
                    if (Mathf.Approximately(_gauge.fillAmount, _stamina.CurrentValue / maxStamina))
                    {
                        _isConsuming = false;
                        _gaugeAnimationDelta = 0.0f;
                        _previousValue = _stamina.CurrentValue;
                    }
                }
            }
            // Reuses _gaugeAnimationDelta as the clock for a |sin(πt)| alpha pulse with a
            // one-second period: t = 0.5 gives alpha 1 and t = 1 gives 0. The alpha stays wherever
            // the pulse left it until SetGaugeColorToNormal, or a non-exhausted Show, or a Hide
            // sets it back to 1.
            if (_stamina is MainStamina && _stamina.IsExhausted)
            {
                _gaugeAnimationDelta += UnityEngine.Time.deltaTime;
                _gauge.color = new Color(_gauge.color.r, _gauge.color.g, _gauge.color.b, Mathf.Abs(Mathf.Sin(Mathf.PI * _gaugeAnimationDelta)));
            }
        }

        /// <summary>
        /// 게이지 너비 조절 메서드
        /// </summary>
        /// <param name="current"></param>
        /// <param name="max"></param>
        private void SetGaugeFillAmount(float current, float max)
        {
            // fillAmount is the filled fraction of the image; for example, 30 of 120 gives 0.25.
            _gauge.fillAmount = current / max;
        }

        public void SetGaugeColorToExhausted()
        {
            _gauge.sprite = _exhaustedIndicator;
        }

        public void SetGaugeColorToNormal()
        {
            _gauge.sprite = _normalIndicator;
            _gauge.color = new Color(_gauge.color.r, _gauge.color.g, _gauge.color.b, 1f);
        }

        public void SetGaugeFrameSpriteDependOnInvincibility(bool isInvincible) => _gaugeFrame.sprite = isInvincible ? _lockGaugeFrame : _normalGaugeFrame;
        
        /// <summary>
        /// 게이지 바 보이기
        /// </summary>
        public void Show()
        {
            StopAllCoroutines();

            _gaugeCanvasGroup.alpha = 1f;
            // While exhausted, the gauge alpha is left to the pulse in Update.
            if (!_stamina.IsExhausted) _gauge.color = new Color(_gauge.color.r, _gauge.color.g, _gauge.color.b, 1f);
        }

        public void ShowGaugeWhenConsumed()
        {
            _isConsuming = true;
            // The invincible hold timer restarts on every consume, so repeated consumes keep the
            // bar visible.
            if (_stamina.IsInvincible) _invincibleConsumeElapsedTime = 0.0f;
            Show();
        }

        public void ShowGaugeWhenRecovered()
        {
            _isConsuming = false;
            // Recovery skips the animation: the fill and the remembered value jump straight to the
            // current value.
            _previousValue = _stamina.CurrentValue;
            _stamina.EvaluateMaxValue(out var maxStamina);
            SetGaugeFillAmount(_stamina.CurrentValue, maxStamina);
            Show();
        }

        /// <summary>
        /// Does nothing when isExhausted is true, so the bar stays shown.
        /// </summary>
        public void Hide(bool isExhausted)
        {
            if (!isExhausted) HideWithoutRefreshEffect();
        }
        
        /// <summary>
        /// 게이지 바 숨기기
        /// </summary>
        public void Hide()
        {
            // Alpha is set back to 1 so the fade starts from fully visible. Unlike Show, this does
            // not stop coroutines that are already running.
            _gaugeCanvasGroup.alpha = 1f;
            _gauge.color = new Color(_gauge.color.r, _gauge.color.g, _gauge.color.b, 1f);
            StartCoroutine(FadeOutWithRefreshEffect());

        }
        public void HideWithoutRefreshEffect()
        {
            _gaugeCanvasGroup.alpha = 1f;
            _gauge.color = new Color(_gauge.color.r, _gauge.color.g, _gauge.color.b, 1f);
            StartCoroutine(FadeOut());
        }
        
        public void HideImmediately()
        {
            _gaugeCanvasGroup.alpha = 0f;
        }
        
        private IEnumerator FadeOutWithRefreshEffect()
        {
            // Waits for the refresh effect to finish before the usual delayed fade begins.
            yield return _refreshEffector.RefreshEffect(() => { });
            yield return FadeOut();
        }
        
        private IEnumerator FadeOut(System.Action callBack = null)
        {
            yield return new WaitForSeconds(_fadeDelay);
            
            _fadeTimeDelta = 0f;
            // Alpha is set before each frame's time is added, so the first frame shows 1 and the
            // loop finishes with an explicit 0. A _fadeDuration of 0 or less skips the loop
            // entirely.
            while (_fadeTimeDelta < _fadeDuration)
            {
                _gaugeCanvasGroup.alpha = Mathf.Lerp(1f, 0f, _fadeTimeDelta / _fadeDuration);
                yield return null;
                _fadeTimeDelta += UnityEngine.Time.deltaTime;
            }
            _gaugeCanvasGroup.alpha = 0f;
            callBack?.Invoke();
        }
    }
}
