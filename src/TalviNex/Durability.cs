/*
 * Holds a float gauge clamped between zero and a maximum. Consume lowers it, and at zero it sets
 * the exhausted flag and broadcasts a message through Messager. Recover raises it, capped at the
 * maximum, and clears that flag. Every value change goes through the property setters, which
 * notify subscribers.
 */
using TalviNex.Save;
using GameplayIngredients;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class Durability : MonoBehaviour, IGauge
    {
        #region 미리 설정
        readonly string _onExhaustedMessage = "OnBroomstickDurabilityExhausted";
        #endregion
        #region 인스펙터 창
        [SerializeField]
        private float _defaultValue;
        [SerializeField]
        private float _maxValue;

        [SerializeField]
        [Tooltip("내구도의 저장키를 저장키 작성 규칙에 따라 입력하십시오. 최종 저장키는 입력 순서에 따라 \"Element 0_Element 1_ ... _UniqueIdentifier의 Id_Durability\"로 작성됩니다.")]
        private string[] _saveKey;
        #endregion

        #region Getters&Setters
        public string[] SaveKey => _saveKey;
        public bool IsExhausted => _isExhausted;

        public float MaxValue
        {
            get => _maxValue;
            set
            {
                // CurrentValue is not re-clamped here, so lowering the maximum can leave the
                // current value above it until the next Recover.
                _maxValue = value;
                OnMaxDurabilityChanged?.Invoke(_currentValue, _maxValue);
            }
        }
        public float CurrentValue
        {
            get => _currentValue;
            set
            {
                _currentValue = value;
                OnDurabilityChanged?.Invoke(_currentValue, _maxValue);
            }
        }
        #endregion
        #region 변수 선언
        private bool _isExhausted;
        private float _currentValue;
        #endregion
        #region Unity Events
        [Header("Unity Events")]
        public UnityEvent OnRecovered = new UnityEvent();
        public UnityAction<float, float> OnDurabilityChanged;
        public UnityAction<float, float> OnMaxDurabilityChanged;
        #endregion
        private void Awake()
        {
            // Routing through the setter fires OnDurabilityChanged already in Awake, but only
            // listeners subscribed by then will hear it.
            CurrentValue = _defaultValue;
        }
        /// <summary>
        /// 회복시킵니다.
        /// </summary>
        public void Recover(float recoverValue)
        {
            // The sum is capped at the maximum, e.g. current 8, max 10, recover 5 gives 10.
            CurrentValue = CurrentValue + recoverValue > MaxValue ? MaxValue : CurrentValue + recoverValue;
            if (_isExhausted==true)
            {
                _isExhausted = false;
            }
            // Raised on every call, even when recoverValue is zero or the gauge was not exhausted.
            OnRecovered.Invoke();
        }
        /// <summary>
        /// 소비시킵니다.
        /// </summary>
        public void Consume(float consumeValue)
        {
            // Once exhausted, the gauge ignores consumption until Recover clears the flag.
            if (_isExhausted == true)
            {
                return;
            }
            CurrentValue = CurrentValue - consumeValue < 0 ? 0 : CurrentValue - consumeValue;

            // Values below zero are clamped to exactly 0, so this equality catches every
            // overshoot, e.g. 3 minus 5.
            if (CurrentValue == 0)
            {
                _isExhausted = true;
                Messager.Send(_onExhaustedMessage, null);
            }
        }
    }
}
