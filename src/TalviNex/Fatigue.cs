using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// The day's energy. It is spent by work and does not come back by itself: food and sleep recover it. Its
    /// maximum can drop during the day and is restored by sleep, up to a limit that grows with the "Fatigue"
    /// status level (and fatigue modifiers).
    /// </summary>
    public class Fatigue : RecoverableValue
    {
        public const string STATUS_LEVEL_NAME = "Fatigue";

        [SerializeField] private float _baseLimitMaxValue = 100f;
        [SerializeField] private float _limitMaxValuePerLevel = 20f;

        public void EvaluateLimitMaxFatigue(out float limitMaxFatigue)
        {
            float additional = 0f;
            foreach (var modifier in GetModifiers<IFatigueValueModifier>())
                modifier.ModifyAdditionalLimitMaxValue(this, ref additional);
            limitMaxFatigue = _baseLimitMaxValue + _limitMaxValuePerLevel * StatusLevelController.GetStatusLevel(STATUS_LEVEL_NAME) + additional;
        }

        /// <summary>
        /// Raises the maximum by the amount (relative) or sets it (not relative), within the limit.
        /// </summary>
        public void RecoverMaxFatigue(float amount, bool relative = true)
        {
            EvaluateLimitMaxFatigue(out var limit);
            MaxValue = Mathf.Clamp(relative ? MaxValue + amount : amount, 0f, limit);
        }

        /// <summary>
        /// Raises the maximum by a share of the limit (relative; 1 = back to the limit), or sets it to that share.
        /// </summary>
        public void RecoverMaxFatiguePercent(float percent, bool relative = true)
        {
            EvaluateLimitMaxFatigue(out var limit);
            RecoverMaxFatigue(limit * percent, relative);
        }

        /// <summary>
        /// Recovers a share of the maximum (relative), or sets the value to that share of the maximum (not relative).
        /// </summary>
        public void RecoverFatiguePercent(float percent, bool relative = false)
        {
            EvaluateMaxValue(out var max);
            if (relative)
                Recover(max * percent);
            else
                CurrentValue = Mathf.Max(CurrentValue, max * percent);
        }
    }
}
