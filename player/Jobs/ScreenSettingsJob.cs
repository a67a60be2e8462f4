// Job (096): screen settings changed through ScreenSetter, kept by SettingsManager.Save (ScreenSettingsSaver's
// PlayerPrefs) and applied again at the next start; a resolution the screen does not offer falls back to the largest.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TalviNex.Player
{
    public static class ScreenSettingsJob
    {
        static string Current() => $"{Screen.width}x{Screen.height} {Screen.fullScreenMode}, brightness {ScreenSetter.CurrentBrightness}, " +
            $"stretch {ScreenSetter.CurrentScreenStretch}, vsync {QualitySettings.vSyncCount}, {Application.targetFrameRate} fps";

        /// <summary>Sets and saves <paramref name="width"/>x<paramref name="height"/> windowed (and the rest), changes the
        /// screen again without saving, then starts anew.</summary>
        public static List<string> Run(int width, int height)
        {
            TitleScene.Start();
            ScreenSetter.SetResolution(width, height);
            ScreenSetter.SetScreenMode(ScreenSetter.ScreenMode.Windowed);
            ScreenSetter.SetGamma(0.25f);
            ScreenSetter.SetStretch(true);
            ScreenSetter.SetVSyncEnabled(false);
            ScreenSetter.SetFrameMode(1);
            var lines = new List<string> { "set and saved: " + Current() };
            SettingsManager.Save();
            ScreenSetter.SetResolution(1600, 900);
            ScreenSetter.SetScreenMode(ScreenSetter.ScreenMode.FullScreen);
            lines.Add("changed, not saved: " + Current());
            TitleScene.Start();
            lines.Add("next start: " + Current());
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var (width, height) = args.Length > 1 ? (int.Parse(args[0]), int.Parse(args[1])) : (1280, 720);
            foreach (var line in Run(width, height)) output.WriteLine(line);
            return 0;
        }
    }
}
