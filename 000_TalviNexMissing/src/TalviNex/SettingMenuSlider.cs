using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A settings row with a slider; SettingValue is the value the row resets to.
    /// </summary>
    public class SettingMenuSlider : SettingMenuBase
    {
        [SerializeField] private float _settingValue = 100f;

        public float SettingValue => _settingValue;
    }
}
