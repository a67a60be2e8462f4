/*
 * Syncs a percent slider with the music volume, stored as a fraction, and applies either the
 * slider value or the menu's reset value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
    public class BackgroundMusicVolumeSetter : MonoBehaviour
    {
        [SerializeField] private Slider _slider;
        [SerializeField] private SettingMenuSlider _settingMenuSlider;

        private void OnEnable()
        {
            // The slider runs in percent, so a 0.8 volume shows as 80.
            _slider.value = AudioSetter.MusicVolume * 100;
        }

        public void ApplyBackgroundMusicVolume()
        {
            AudioSetter.MusicVolume = _slider.value / 100;
            AudioSetter.ApplyMusicVolume();
        }

        public void ResetBackgroundMusicVolume()
        {
            AudioSetter.MusicVolume = _settingMenuSlider.SettingValue / 100f;
            AudioSetter.ApplyMusicVolume();
        }
    }
}
