using TalviNex.UI.Core.UVMP.Components;
using UnityEngine.Events;

namespace TalviNex.UI.Encyclopedia
{
    /// <summary>
    /// A reward of a theme's progress gauge: reached at Percentage of the theme, which is Position on the gauge.
    /// The gauge tells it when the progress reaches it or falls back.
    /// </summary>
    public class ThemeProgressRewardUIModel : IGaugeStepModelSchema
    {
        public float Percentage { get; set; }
        public float Position { get; set; }
        public string RewardName { get; set; }

        public event UnityAction OnQualified;
        public event UnityAction OnDisqualified;

        public void BroadcastQualified() => OnQualified?.Invoke();
        public void BroadcastDisqualified() => OnDisqualified?.Invoke();
    }
}
