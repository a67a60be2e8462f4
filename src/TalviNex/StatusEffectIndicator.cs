/*
 * Draws one status effect: its definition's icon, its remaining uses as text, and an image fill
 * for its remaining time. The duration at Initialize is kept as the full length, and Update
 * redraws the fill every frame from the effect's current duration. The use count is redrawn only
 * when UpdateUsageCount is called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    /// <summary>
    /// Shows one status effect: its icon, the uses left and how much of its time is left.
    /// </summary>
    public class StatusEffectIndicator : MonoBehaviour
    {
        [SerializeField] private Image _iconImage;
        [SerializeField] private TextMeshProUGUI _usageCountText;
        [SerializeField] private Image _durationFillImage;

        /// <summary>
        /// Taken at Initialize and treated as the full bar, so an effect whose duration later grows
        /// past it still shows full.
        /// </summary>
        private float _initialDuration;

        public StatusEffect StatusEffect { get; private set; }

        public void Initialize(StatusEffect statusEffect)
        {
            StatusEffect = statusEffect;
            _initialDuration = statusEffect.Duration;
            if (_iconImage && statusEffect.Definition)
            {
                _iconImage.sprite = statusEffect.Definition.Icon;
            }

            UpdateUsageCount();
            UpdateDuration();
        }

        /// <summary>
        /// Unlimited uses show no number.
        /// </summary>
        public void UpdateUsageCount()
        {
            if (_usageCountText)
            {
                // A negative count shows nothing; 0 and up are shown as the number.
                _usageCountText.text = StatusEffect == null || StatusEffect.UsageCount < 0 ? string.Empty : StatusEffect.UsageCount.ToString();
            }
        }

        private void Update()
        {
            UpdateDuration();
        }

        private void UpdateDuration()
        {
            if (_durationFillImage && StatusEffect != null)
            {
                // Example: 10 seconds at start with 2.5 left gives a 0.25 fill; a duration that
                // was 0 or negative at start keeps the bar full.
                _durationFillImage.fillAmount = _initialDuration > 0f ? Mathf.Clamp01(StatusEffect.Duration / _initialDuration) : 1f;
            }
        }
    }
}
