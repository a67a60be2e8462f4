/*
 * Keeps one percent slider in step with both the ambience and sfx volumes, which are stored as
 * fractions and set to the same value here.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class AmbienceAndSfxVolumeSetter : MonoBehaviour
    {
        [SerializeField] private Slider _slider;
        [SerializeField] private SettingMenuSlider _settingMenuSlider;

        private void OnEnable()
        {
            // Only the ambience volume seeds the slider, so a 0.5 fraction shows as 50.
            _slider.value = AudioSetter.AmbienceVolume * 100;
        }

        public void ApplyAmbienceAndSfxVolume()
        {
            AudioSetter.AmbienceVolume = _slider.value / 100;
            AudioSetter.SfxVolume = _slider.value / 100;
            AudioSetter.ApplyAmbienceVolume();
            AudioSetter.ApplySfxVolume();
        }

        public void ResetAmbienceAndSfxVolume()
        {
            // Reset reads the menu's setting value rather than the slider position, scaling it
            // down from percent as the slider is.
            AudioSetter.AmbienceVolume = _settingMenuSlider.SettingValue / 100f;
            AudioSetter.SfxVolume = _settingMenuSlider.SettingValue / 100f;
            AudioSetter.ApplyAmbienceVolume();
            AudioSetter.ApplySfxVolume();
        }
    }
}
