/*
 * Drives the mashing gauge. On start it resets the value to DefaultValue, each counted press adds
 * PlusValue, and every frame while mashing it drains MinusValue per second. Each change broadcasts
 * the normalized value. CheckResult listens to that same broadcast and ends the session as a
 * success at 1 or a failure at 0.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class ButtonMashingValueController : MonoBehaviour
    {
        [SerializeField]
        private ButtonMashingController _buttonMashingController;

        [SerializeField, FormerlySerializedAs("_plusValue"), Label("입력 당 더할 값"), Tooltip("한 번의 입력마다 더하는 값")]
        public float PlusValue;
        [SerializeField, FormerlySerializedAs("_minusValue"), Label("1초에 줄어들 값"), Tooltip("1초 마다 감소되는 값")]
        public float MinusValue;
        [SerializeField, FormerlySerializedAs("_defaultValue"), Label("연타 시작 값"), Tooltip("연타 시작 시 게이지의 기본값")]
        public float DefaultValue;
        [SerializeField, FormerlySerializedAs("_maxValue"), Label("게이지 최대값"), Tooltip("연타가 종료되는 게이지의 최대값")]
        public float MaxValue;

        [Label("성공 이벤트 방송")]
        public bool UseSuccessEvent = true;
        [Label("실패 이벤트 방송")]
        public bool UseFailureEvent = true;

        [SerializeField, ReadOnly]
        private float _currentValue;

        [SerializeField]
        private UnityEvent<float> _onValueChanged = new UnityEvent<float>();

        public event UnityAction<float> ValueChangeEvent { add { _onValueChanged.AddListener(value); } remove { _onValueChanged.RemoveListener(value); } }

        /// <summary>
        /// The setter clamps to 0..MaxValue, so the normalized value stays within 0..1; e.g. with
        /// MaxValue 10, a value of 9.5 plus PlusValue 1 stores 10, normalized 1.
        /// </summary>
        public float CurrentValue { get { return _currentValue; } set { _currentValue = Mathf.Clamp(value, 0, MaxValue); } }
        public float NormalizedCurrentValue { get => _currentValue / MaxValue; }

        private bool _isMashing => _buttonMashingController.ButtonMashing.IsMashing;

        private void OnEnable()
        {
            _buttonMashingController.MashingStartEvent += Initialize;
            _buttonMashingController.MashingInputEvent += AddValue;
            _onValueChanged.AddListener(CheckResult);
        }

        private void Initialize()
        {
            // Nothing is broadcast here, so listeners see the reset value only on the next Update
            // or press.
            CurrentValue = DefaultValue;
        }

        private void Update()
        {
            if (_isMashing)
            {
                // Scaling by deltaTime makes the drain per second: MinusValue 2 at 50 frames per
                // second takes 0.04 per frame.
                CurrentValue -= MinusValue * UnityEngine.Time.deltaTime;
                _onValueChanged.Invoke(NormalizedCurrentValue);
            }
        }

        private void AddValue()
        {
            CurrentValue += PlusValue;
            _onValueChanged.Invoke(NormalizedCurrentValue);
        }

        private void OnDisable()
        {
            _buttonMashingController.MashingStartEvent -= Initialize;
            _buttonMashingController.MashingInputEvent -= AddValue;
            _onValueChanged.RemoveListener(CheckResult);
        }

        protected virtual void CheckResult(float currentValue)
        {
            // Thresholds apply to the normalized value, so success needs CurrentValue to reach
            // MaxValue and failure needs it drained to 0; either can be switched off with its Use
            // flag.
            if (UseSuccessEvent && currentValue >= 1.0f)
            {
                _buttonMashingController.InvokeMashingSuccessEvent();
            }

            if (UseFailureEvent && currentValue <= 0f)
            {
                _buttonMashingController.InvokeMashingFailureEvent();
            }
        }
    }
}
