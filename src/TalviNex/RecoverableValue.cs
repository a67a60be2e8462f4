using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A value that is spent and recovered between 0 and its maximum (stamina, fatigue). Status effects on the
    /// same character that apply to it (IRecoverableValueModifier) change what is spent, what is recovered and
    /// the maximum, lowest priority first, until they are disposed. While invincible, nothing is spent.
    /// </summary>
    public abstract class RecoverableValue : MonoBehaviour, IStatusEffectAppliable
    {
        [SerializeField] private float _maxValue = 100f;
        [SerializeField] private float _currentValue = 100f;

        private readonly List<(IStatusEffectAppliableModifier Modifier, Func<bool> IsExpired)> _modifiers =
            new List<(IStatusEffectAppliableModifier, Func<bool>)>();
        private StatusEffectHandler _statusEffectHandler;

        private bool _isInvincible;

        public bool IsInvincible
        {
            get => _isInvincible;
            set
            {
                if (_isInvincible == value)
                    return;
                _isInvincible = value;
                OnInvincibilityChanged(value);
            }
        }

        /// <summary>
        /// The maximum before modifiers.
        /// </summary>
        public float MaxValue
        {
            get => _maxValue;
            set => _maxValue = Mathf.Max(0f, value);
        }

        public float CurrentValue
        {
            get => _currentValue;
            set
            {
                EvaluateMaxValue(out var max);
                _currentValue = Mathf.Clamp(value, 0f, max);
            }
        }

        public void SetInvincibility(bool enable) => IsInvincible = enable;

        protected virtual void OnEnable()
        {
            _statusEffectHandler = StatusEffectUtility.GetStatusEffectHandler(gameObject);
            if (!_statusEffectHandler)
                return;

            _statusEffectHandler.OnApply += OnStatusEffectApplied;
            foreach (var statusEffect in _statusEffectHandler.StatusEffects)
                OnStatusEffectApplied(statusEffect);
        }

        protected virtual void OnDisable()
        {
            if (_statusEffectHandler)
                _statusEffectHandler.OnApply -= OnStatusEffectApplied;
        }

        private void OnStatusEffectApplied(StatusEffect statusEffect)
        {
            if (statusEffect is IStatusEffectAppliableModifier modifier && modifier.PredicateApplyTarget(this))
                RegisterModifier(modifier, () => modifier.IsDisposed);
        }

        public void RegisterModifier(IStatusEffectAppliableModifier modifier, Func<bool> predicateExpireMethod)
        {
            if (modifier == null || _modifiers.Any(x => x.Modifier == modifier))
                return;

            _modifiers.Add((modifier, predicateExpireMethod));
        }

        public void UnregisterModifier(IStatusEffectAppliableModifier modifier)
        {
            _modifiers.RemoveAll(x => x.Modifier == modifier);
        }

        /// <summary>
        /// The live modifiers of type T, lowest priority first; expired and disposed ones are dropped.
        /// </summary>
        protected IEnumerable<T> GetModifiers<T>() where T : class
        {
            _modifiers.RemoveAll(x => x.Modifier.IsDisposed || (x.IsExpired?.Invoke() ?? false));
            return _modifiers.Select(x => x.Modifier).OrderBy(x => x.Priority).OfType<T>();
        }

        /// <summary>
        /// The maximum with what the modifiers add.
        /// </summary>
        public void EvaluateMaxValue(out float maxValue)
        {
            float additional = 0f;
            foreach (var modifier in GetModifiers<IRecoverableValueModifier>())
                modifier.ModifyAdditionalMaxValue(this, ref additional);
            maxValue = Mathf.Max(0f, _maxValue + additional);
        }

        protected float EvaluateConsume(float value)
        {
            foreach (var modifier in GetModifiers<IRecoverableValueModifier>())
                modifier.ModifyConsume(this, ref value);
            return Mathf.Max(0f, value);
        }

        protected float EvaluateRecover(float value)
        {
            foreach (var modifier in GetModifiers<IRecoverableValueModifier>())
                modifier.ModifyRecover(this, ref value);
            return Mathf.Max(0f, value);
        }

        public bool CanConsume(float value) => IsInvincible || EvaluateConsume(value) <= _currentValue;

        /// <summary>
        /// Spends the value (as modified). Without force nothing is spent when there is not enough; with force the
        /// value goes down to 0 at most.
        /// </summary>
        public virtual bool Consume(float value, bool force)
        {
            if (value < 0f || IsInvincible)
                return value >= 0f;

            var amount = EvaluateConsume(value);
            if (!force && amount > _currentValue)
                return false;

            _currentValue = Mathf.Max(0f, _currentValue - amount);
            return true;
        }

        public virtual void Recover(float value)
        {
            if (value <= 0f)
                return;

            CurrentValue = _currentValue + EvaluateRecover(value);
        }

        protected virtual void OnInvincibilityChanged(bool isInvincible)
        {
        }
    }
}
