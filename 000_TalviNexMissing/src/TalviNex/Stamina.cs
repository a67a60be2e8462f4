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

        public event Action OnMaxStaminaIncreased;

        public float UnitMaxStaminaValue => _unitMaxStaminaValue;
        public bool IsExhausted { get; private set; }

        protected override void OnConsumed(float amount)
        {
            _lastConsumedTime = UnityEngine.Time.time;
            if (CurrentValue <= 0f)
                IsExhausted = true;
        }

        protected virtual void Update()
        {
            EvaluateMaxValue(out var max);
            if (_lastMaxValue >= 0f && max > _lastMaxValue)
                OnMaxStaminaIncreased?.Invoke();
            _lastMaxValue = max;

            if (PauseController.IsGameTimePaused || UnityEngine.Time.time - _lastConsumedTime < _recoverDelay)
                return;

            if (CurrentValue < max)
                Recover(_recoverPerSecond * UnityEngine.Time.deltaTime);
            if (IsExhausted && CurrentValue >= max)
                IsExhausted = false;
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
