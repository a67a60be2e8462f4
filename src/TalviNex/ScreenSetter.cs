/*
 * Holds the desired screen settings as static Current* fields and pushes them to Unity's Screen,
 * QualitySettings and Application, to the pixel-perfect camera and to gamma listeners. The Set*
 * methods change a value and apply it at once. The *ToCurrent methods re-apply whatever is stored,
 * and ApplyScreenSettings runs all of them when SettingsManager raises its apply event.
 * ScreenSettingsSaver fills the Current* fields from PlayerPrefs and saves them back. Resolution
 * requests are checked against a cached list of unique sizes, and the largest size is used when a
 * request is not in that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

namespace TalviNex
{
    public static class ScreenSetter
    {
        private static List<Resolution> _resolutions = null;
        // 최종적으로 사용할 해상도 리스트
        public static List<Resolution> Resolutions
        {
            get
            {
                // Built on first access and cached for the rest of the session, so later changes
                // to Screen.resolutions are not seen.
                if (_resolutions == null)
                {
                    IEnumerable<Resolution> possibleResolutions = Screen.resolutions;
                    List<Resolution> sortedResolutions = possibleResolutions.ToList();

                    // 해상도를 기준으로 정렬 해주는 과정
                    sortedResolutions.Sort((a, b) => a.width == b.width ? a.height.CompareTo(b.height) : a.width.CompareTo(b.width));

                    // Anonymous types compare by value, so entries that differ only in refresh
                    // rate collapse into one. For example, 1920x1080 at 60 Hz and at 144 Hz become
                    // a single entry.
                    var distinctResolutions = sortedResolutions.Select(resolution => new { resolution.width, resolution.height }).Distinct().ToArray();
                    _resolutions = new List<Resolution>();

                    for (int i = 0; i < distinctResolutions.Length; i++)
                    {
                        if (i > 0)
                        {
                            if (distinctResolutions[i].width < distinctResolutions[i - 1].width)
                                continue;
                        }

                        // Only width and height are copied; every other field keeps its default.
                        Resolution resializedResolution = new Resolution();
                        resializedResolution.width = distinctResolutions[i].width;
                        resializedResolution.height = distinctResolutions[i].height;
                        _resolutions.Add(resializedResolution);
                    }
                }

                return _resolutions;
            }
        }

        /// <summary>
        /// Static initializers run in textual order, so _resolutions is already null when this
        /// calls the getter. The last entry of the sorted list is the widest size, and the tallest
        /// at that width.
        /// </summary>
        private static Resolution _maxResolution = Resolutions[Resolutions.Count - 1];
        /// <summary>
        /// Indexed by CurrentFrameMode. An entry of -1 hands the frame rate back to the platform
        /// default.
        /// </summary>
        private readonly static int[] FRAMES = new int[5]{30, 60, 90, 120, -1};

        /// <summary>
        /// Written by the Set* methods and by ScreenSettingsSaver.Load, then read by the *ToCurrent
        /// methods and by ScreenSettingsSaver.Save.
        /// </summary>
        public static Resolution CurrentResolution;
        public static int CurrentScreenMode; 
        public static int CurrentScreenStretch;
        public static float CurrentBrightness;
        public static bool CurrentVSyncEnabled;
        public static int CurrentFrameMode;
        public static int CurrentDisplayMonitor;
        
        [DllImport("user32.dll")]
        static extern bool SetWindowPos(IntPtr hwnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string className, string windowName);
        
        [Serializable]
        public enum ScreenMode
        {
            FullScreen,
            BorderlessWindowed,
            Windowed
        }

        /// <summary>
        /// BeforeSceneLoad runs ahead of SettingsManager.ApplyOnLoad, which is AfterSceneLoad, so
        /// this handler is already subscribed when the loaded settings are first applied.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void InitializeScreenSettingsApplyEvent()
        {
            SettingsManager.OnApplySettings += ApplyScreenSettings;
        }
        
        public static void ApplyScreenSettings()
        {
            // The screen mode goes first because SetResolutionToCurrent passes
            // Screen.fullScreenMode along, so the resolution is set in the new mode.
            SetScreenModeToCurrent();
            SetStretchToCurrent();
            SetResolutionToCurrent();
            SetGammaToCurrent();
            SetVSyncEnabledToCurrent();
            SetFrameModeToCurrent();
        }

        #region 해상도
        /// <summary>
        /// Stores the size first, so SetResolutionToCurrent can check it against Resolutions and
        /// fall back to the largest size.
        /// </summary>
        public static void SetResolution(int width, int height)
        {
            SetCurrentResolution(width, height);
            SetResolutionToCurrent();
            if(Cursor.lockState == CursorLockMode.Locked)
            {
                CursorController.HideCursor();
            }
        }

        /// <summary>
        /// Does not check against Resolutions, so CurrentResolution takes any size it is given.
        /// </summary>
        public static void SetResolution(Resolution newResolution)
        {
            // Passes Screen.fullScreenMode, which keeps the specific FullScreenMode in use.
            Screen.SetResolution(newResolution.width, newResolution.height, Screen.fullScreenMode);
            SetCurrentResolution(newResolution.width, newResolution.height);
            if (Cursor.lockState == CursorLockMode.Locked)
            {
                CursorController.HideCursor();
            }
            CameraManager.Instance.RefreshUIRect();
        }

        /// <summary>
        /// Example: a stored 960x540 that is not in Resolutions makes the screen, and
        /// CurrentResolution, switch to _maxResolution. A listed size is applied as it is.
        /// </summary>
        public static void SetResolutionToCurrent()
        {
            bool floatingResolution = false;
            foreach (Resolution possibleResolution in Resolutions)
            {
                if (possibleResolution.width == CurrentResolution.width && possibleResolution.height == CurrentResolution.height)
                {
                    floatingResolution = true;
                    break;
                }
            }

            if(floatingResolution)
            {
                Screen.SetResolution(CurrentResolution.width, CurrentResolution.height, Screen.fullScreenMode);
            }
            else
            {
                Screen.SetResolution(_maxResolution.width, _maxResolution.height, Screen.fullScreenMode);
                // Overwrites the stored size, so a later Save writes the size actually in use.
                SetCurrentResolution(_maxResolution.width, _maxResolution.height);
            }

            if (Cursor.lockState == CursorLockMode.Locked)
            {
                CursorController.HideCursor();
            }
            CameraManager.Instance.RefreshUIRect();
        }

        public static void SetCurrentResolution(int width, int height)
        {
            CurrentResolution.width = width; CurrentResolution.height = height;
        }
        
        public static bool IsCurrentResolution(Resolution resolution)
        {
            return IsCurrentResolution(resolution.width, resolution.height);
        }

        public static bool IsCurrentResolution(int x, int y)
        {
            // Reads the monitor's current resolution, not the stored CurrentResolution.
            return x == Screen.currentResolution.width && y == Screen.currentResolution.height;
        }
        #endregion

        #region Stretch
        // 해상도를 기준으로 16:9 비율로 유지 할 것인지 아닌지 정하는 것
        // Stretch를 false로 하면 검은 여백이 생기게 된다. 16:9 비율로 창을 늘려보면 이해가 잘 간다
        // 이경우 주사율이 16:9 비율은 깨지지만 게임 자체는 검은 여백없이 실행됨
        public static void SetStretch(bool stretch)
        {
            CameraManager.Instance.PixelPerfectCamera.stretchFill = stretch;
            CameraManager.Instance.Refresh();

            // Stored as 1 or 0 so ScreenSettingsSaver can write it as an int.
            CurrentScreenStretch = stretch ? 1 : 0;
        }
        public static void SetStretchToCurrent()
        {
            // Only exactly 1 enables stretch; any other stored value disables it.
            CameraManager.Instance.PixelPerfectCamera.stretchFill = CurrentScreenStretch == 1;
            CameraManager.Instance.Refresh();
        }
        #endregion
        #region ScreenMode
        public static void SetScreenMode(int screenMode)
        {
            SetScreenMode((ScreenMode)screenMode);
        }
        public static void SetScreenMode(ScreenMode screenMode)
        {
            // The raw value is stored before mapping, so an out-of-range int is kept here while
            // the default branch shows it as borderless.
            CurrentScreenMode = (int)screenMode;
            switch (screenMode)
            {
                case ScreenMode.FullScreen:
                    Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
                    break;
                case ScreenMode.BorderlessWindowed:
                // Any value outside the enum, such as a cast int of 3, is treated as borderless
                // windowed.
                default:
                    Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
                    break;
                case ScreenMode.Windowed:
                    Screen.fullScreenMode = FullScreenMode.Windowed;
                    break;
            }
            CameraManager.Instance.RefreshUIRect();
        }

        public static void SetScreenModeToCurrent()
        {
            SetScreenMode(CurrentScreenMode);
        }
        #endregion

        #region Gamma
        public static event Action<float> OnGammaChanged;

        /// <summary>
        /// Only records the value and raises OnGammaChanged; the listeners carry out the actual
        /// brightness change.
        /// </summary>
        public static void SetGamma(float brightness)
        {
            CurrentBrightness = brightness;
            OnGammaChanged?.Invoke(CurrentBrightness);
        }

        public static void SetGammaToCurrent()
        {
            SetGamma(CurrentBrightness);
        }
        #endregion
        #region VSync
        public static void SetVSyncEnabled(bool vSyncEnabled)
        {
            CurrentVSyncEnabled = vSyncEnabled;
            // Convert.ToInt16 maps true to 1 and false to 0, so vsync is either off or on every
            // vertical blank.
            QualitySettings.vSyncCount = Convert.ToInt16(vSyncEnabled);
        }
        public static void SetVSyncEnabledToCurrent()
        {
            SetVSyncEnabled(CurrentVSyncEnabled);
        }
        #endregion
        #region Frame
        public static void SetFrameMode(int frameMode)
        {
            CurrentFrameMode = frameMode;
            SetFrameModeToCurrent();
        }

        public static void SetFrameModeToCurrent()
        {
            // CurrentFrameMode must be 0 to 4; any other value makes the FRAMES lookup throw. The
            // default of 3 loaded by ScreenSettingsSaver gives 120.
            Application.targetFrameRate = FRAMES[CurrentFrameMode];
        }
        #endregion

        #region 창 위치 설정
        public static void SetWindowPosition(int x, int y, string procName, int resX = 0, int resY = 0)
        {
            // A null class name makes FindWindow match by window title alone.
            IntPtr hwnd = FindWindow(null, procName);
            // A flag of 1 is SWP_NOSIZE, so a zero resX or resY moves the window without resizing
            // it. An insert-after value of 0 is HWND_TOP.
            SetWindowPos(hwnd, 0, x, y, resX, resY, resX * resY == 0 ? 1 : 0);
        }
        #endregion

        public static void SetDisplayMonitor(int index)
        {
        }
        public static void SetDisplayMonitorToCurrent()
        {
            SetDisplayMonitor(CurrentDisplayMonitor);
        }
    }
}
