using System;
using UnityEngine;

namespace TalviNex
{
    // Stamina with its two kinds, MainStamina and ExtraStamina, in one file.

    /// <summary>
    /// Stamina: recovers by itself a moment after it was last spent. Running dry exhausts it until it is full
    /// again. The gauge shows it in units of UnitMaxStaminaValue.
    /// </summary>
    public abstract class Stamina : RecoverableValue
    {
        [SerializeField] private float _unitMaxStaminaValue = 100f;
        [SerializeField] private float _recoverPerSecond = 20f;
        [SerializeField] private float _recoverDelay = 1f;

        private float _lastConsumedTime = float.NegativeInfinity;
        private float _lastMaxValue = -1f;
        private bool _isConsuming;

        public event Action<float, float> OnValueChanged;
        public event Action<float, float> OnMaxValueChanged;
        public event Action<float> OnConsumed;
        public event Action<bool> OnConsumeFinished;
        public event Action OnExhausted;
        public event Action<float> OnRecovered;
        public event Action OnMaxStaminaIncreased;
        public event Action OnFullyRecovered;
        public event Action<bool> OnInvincible;

        public float UnitMaxStaminaValue => _unitMaxStaminaValue;
        public bool IsExhausted { get; private set; }

        /// <summary>
        /// Spends as RecoverableValue does; while invincible nothing is spent but the spending is still told.
        /// </summary>
        public override bool Consume(float value, bool force)
        {
            var before = CurrentValue;
            if (!base.Consume(value, force))
                return false;

            _lastConsumedTime = UnityEngine.Time.time;
            _isConsuming = true;
            OnConsumed?.Invoke(before - CurrentValue);
            if (CurrentValue != before)
            {
                EvaluateMaxValue(out var max);
                OnValueChanged?.Invoke(CurrentValue, max);
            }
            if (!IsExhausted && CurrentValue <= 0f)
            {
                IsExhausted = true;
                OnExhausted?.Invoke();
            }
            return true;
        }

        public override void Recover(float value)
        {
            var before = CurrentValue;
            base.Recover(value);
            if (CurrentValue == before)
                return;

            EvaluateMaxValue(out var max);
            OnRecovered?.Invoke(CurrentValue - before);
            OnValueChanged?.Invoke(CurrentValue, max);
            if (CurrentValue >= max)
            {
                IsExhausted = false;
                OnFullyRecovered?.Invoke();
            }
        }

        protected override void OnInvincibilityChanged(bool isInvincible) => OnInvincible?.Invoke(isInvincible);

        protected virtual void Update()
        {
            EvaluateMaxValue(out var max);
            if (_lastMaxValue >= 0f && max != _lastMaxValue)
            {
                OnMaxValueChanged?.Invoke(CurrentValue, max);
                if (max > _lastMaxValue)
                    OnMaxStaminaIncreased?.Invoke();
            }
            _lastMaxValue = max;

            // Spending ends on the first frame without any.
            if (_isConsuming && UnityEngine.Time.time > _lastConsumedTime)
            {
                _isConsuming = false;
                OnConsumeFinished?.Invoke(IsExhausted);
            }

            if (PauseController.IsGameTimePaused || UnityEngine.Time.time - _lastConsumedTime < _recoverDelay)
                return;

            if (CurrentValue < max)
                Recover(_recoverPerSecond * UnityEngine.Time.deltaTime);
        }
    }

    /// <summary>
    /// The stamina actions spend first.
    /// </summary>
    public class MainStamina : Stamina
    {
    }

    /// <summary>
    /// Stamina beyond the main gauge, grown by status effects that raise the maximum.
    /// </summary>
    public class ExtraStamina : Stamina
    {
    }
}
