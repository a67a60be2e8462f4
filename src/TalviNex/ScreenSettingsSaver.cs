/*
 * Saves and loads ScreenSetter's Current* fields in PlayerPrefs under keys that share one prefix.
 * Both methods are hooked to SettingsManager's save and load events before the first scene loads.
 * Load only fills the static fields; nothing reaches the screen until SettingsManager.Apply raises
 * the apply event. Missing keys fall back to defaults. The resolution defaults to the monitor's
 * resolution, or to 960x540 on Steam Deck. VSync defaults to on and the frame mode to index 3. The
 * window mode, brightness and stretch default to zero.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    public class ScreenSettingsSaver : MonoBehaviour
    {
        private static readonly string _prefKey = $"{"System_Settings_Screen_"}";
        private static readonly string _resolutionWidthKey = $"{_prefKey}ResolutionWidth";
        private static readonly string _resolutionHeightKey = $"{_prefKey}ResolutionHeight";
        private static readonly string _windowModeKey = $"{_prefKey}WindowMode";
        private static readonly string _brightnessKey = $"{_prefKey}Brightness";
        private static readonly string _stretchKey = $"{_prefKey}Stretch";
        private static readonly string _vSyncEnabledKey = $"{_prefKey}VSyncEnabled";
        private static readonly string _frameModeKey = $"{_prefKey}FrameMode";

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void InitializeScreenSettingsSaveLoadEvent()
        {
            SettingsManager.OnSaveSettings += Save;
            SettingsManager.OnLoadSettings += Load;
        }

        public static void Save()
        {
            PlayerPrefs.SetInt(_resolutionWidthKey, ScreenSetter.CurrentResolution.width);
            PlayerPrefs.SetInt(_resolutionHeightKey, ScreenSetter.CurrentResolution.height);
            PlayerPrefs.SetInt(_windowModeKey, ScreenSetter.CurrentScreenMode);
            PlayerPrefs.SetFloat(_brightnessKey, ScreenSetter.CurrentBrightness);
            PlayerPrefs.SetInt(_stretchKey, ScreenSetter.CurrentScreenStretch);
            // Bools are stored as 1 or 0 because PlayerPrefs has no bool type.
            PlayerPrefs.SetInt(_vSyncEnabledKey, Convert.ToInt16(ScreenSetter.CurrentVSyncEnabled));
            PlayerPrefs.SetInt(_frameModeKey, ScreenSetter.CurrentFrameMode);
        }

        public static void Load()
        {
            // These defaults apply only when no width or height has been saved, and
            // SetResolutionToCurrent may still replace them with the largest listed size.
            int defaultWidth = Screen.currentResolution.width;
            int defaultHeight = Screen.currentResolution.height;
            if (SteamManager.IsRunningOnSteamDeck)
            {
                defaultWidth = 960;
                defaultHeight = 540;
                Debug.Log($"[{nameof(ScreenSettingsSaver)}] SteamDeck에서 실행 확인 됨, 해상도 기본값을 960x540으로 변경함.");
            }
            
            ScreenSetter.CurrentResolution.width = PlayerPrefs.GetInt(_resolutionWidthKey, defaultWidth);
            ScreenSetter.CurrentResolution.height = PlayerPrefs.GetInt(_resolutionHeightKey, defaultHeight);
            // With no saved value this gives 0, which is ScreenMode.FullScreen.
            ScreenSetter.CurrentScreenMode = PlayerPrefs.GetInt(_windowModeKey);
            ScreenSetter.CurrentBrightness = PlayerPrefs.GetFloat(_brightnessKey);
            // A missing key gives 0, which turns stretch off.
            ScreenSetter.CurrentScreenStretch = PlayerPrefs.GetInt(_stretchKey);
            ScreenSetter.CurrentVSyncEnabled = Convert.ToBoolean(PlayerPrefs.GetInt(_vSyncEnabledKey, defaultValue: 1));
            // Index 3 in ScreenSetter's FRAMES table is 120 fps.
            ScreenSetter.CurrentFrameMode = PlayerPrefs.GetInt(_frameModeKey, defaultValue: 3);
        }
    }
}
