// Screen settings changed through ScreenSetter, kept by SettingsManager.Save (ScreenSettingsSaver's
// PlayerPrefs) and applied again at the next start; a resolution the screen does not offer falls back to the largest;
// the gamma set reaches the global volume's lift-gamma-gain through GammaApplier. Then the screen settings panel (rows
// Resolution, ScreenMode, Scaling; SettingsInputController) opens and the player's keys from stdin work it: up/down
// pick a row, left/right change its value (wrapping); after each key the job prints the panel's texts and the screen.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class ScreenSettingsJob
    {
        static Volume Global;

        static string Current() => $"{Screen.width}x{Screen.height} {Screen.fullScreenMode}, brightness {ScreenSetter.CurrentBrightness}, " +
            $"stretch {ScreenSetter.CurrentScreenStretch}, vsync {QualitySettings.vSyncCount}, {Application.targetFrameRate} fps";

        static void Start()
        {
            TitleScene.Start();
            PlayerLoopRunner.Build(GlobalVolume);
        }

        /// <summary>The scene's global volume with its lift-gamma-gain override, which GammaApplier keeps at the brightness.</summary>
        static void GlobalVolume()
        {
            var profile = ScriptableObject.CreateInstance<VolumeProfile>();
            profile.Add<LiftGammaGain>();
            Global = new GameObject("GlobalVolume").AddComponent<Volume>();
            Global.sharedProfile = profile;
            UIJobs.Add<GammaApplier>(Global.gameObject, "_volume", Global);
        }

        static string Gamma() => Global.profile.TryGet(out LiftGammaGain lgg) ? $"gamma {lgg.gamma.value.w}" : "no gamma";

        /// <summary>Sets and saves <paramref name="width"/>x<paramref name="height"/> windowed (and the rest), changes the
        /// screen again without saving, then starts anew.</summary>
        public static List<string> Run(int width, int height)
        {
            Start();
            ScreenSetter.SetResolution(width, height);
            ScreenSetter.SetScreenMode(ScreenSetter.ScreenMode.Windowed);
            ScreenSetter.SetGamma(0.25f);
            ScreenSetter.SetStretch(true);
            ScreenSetter.SetVSyncEnabled(false);
            ScreenSetter.SetFrameMode(1);
            var lines = new List<string> { "set and saved: " + Current() + ", " + Gamma() };
            SettingsManager.Save();
            ScreenSetter.SetResolution(1600, 900);
            ScreenSetter.SetScreenMode(ScreenSetter.ScreenMode.FullScreen);
            lines.Add("changed, not saved: " + Current());
            Start();
            lines.Add("next start: " + Current() + ", " + Gamma());
            return lines;
        }

        static T Row<T>(Transform panel, string name, string info) where T : UIGroup
        {
            var row = Setup.Obj(name, panel, typeof(Selectable));
            var group = (T)Setup.Fill(row.AddComponent<T>(), 1);
            ((TextMeshProUGUI)Setup.Get(group, "_title")).text = name;
            LocalizationSettings.RegisterString("Settings", name, info);
            ((UnityEngine.Localization.Components.LocalizeStringEvent)Setup.Get(group, "_info")).StringReference = new LocalizedString("Settings", name);
            return group;
        }

        static BehaviourItem<T> Item<T>(string name, T value, string info = null) =>
            new BehaviourItem<T> { Name = name, Value = value, Info = info == null ? null : new LocalizedString("Settings", info) };

        /// <summary>The screen settings panel as its scene holds it, opened with its first row selected.</summary>
        public static GameObject Panel()
        {
            GameObject panel = null;
            TitleScene.Assets();
            Boot.Start("ScreenSettings", _ => { GameplayIngredients.Manager.Get<GameInputManager>(); GlobalVolume(); panel = Build(); });
            PlayerLoopRunner.RunFrames(2);
            EventSystem.current.SetSelectedGameObject(panel.transform.GetChild(0).gameObject);
            return panel;
        }

        static GameObject Build()
        {
            var panel = Setup.Obj("ScreenSettingsPanel", null);
            panel.SetActive(false);
            var resolution = Row<ResolutionUIGroup>(panel.transform, "Resolution", "The size of the game's window");
            Rows.Set(resolution, "_changeInfoByElements", false);
            var mode = Row<ScreenModeUIGroup>(panel.transform, "ScreenMode", "How the game fills the screen");
            LocalizationSettings.RegisterString("Settings", "Windowed", "A window on the desktop");
            Rows.Set(mode, "_behaviourItems", new[] { Item("Full screen", ScreenSetter.ScreenMode.FullScreen, "ScreenMode"),
                Item("Borderless", ScreenSetter.ScreenMode.BorderlessWindowed, "ScreenMode"), Item("Windowed", ScreenSetter.ScreenMode.Windowed, "Windowed") });
            var scaling = Row<ScalingModeUIGroup>(panel.transform, "Scaling", "Keep 16:9 or fill the screen");
            Rows.Set(scaling, "_changeInfoByElements", false);
            Rows.Set(scaling, "_behaviourItems", new[] { Item("Keep 16:9", false), Item("Stretch", true) });
            var rows = new Selectable[] { resolution.GetComponent<Selectable>(), mode.GetComponent<Selectable>(), scaling.GetComponent<Selectable>() };
            for (int i = 0; i < rows.Length; i++)
                rows[i].navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = i > 0 ? rows[i - 1] : null, selectOnDown = i < rows.Length - 1 ? rows[i + 1] : null };
            var input = panel.AddComponent<SettingsInputController>();
            input.SettingsPanel = panel;
            panel.SetActive(true);
            return panel;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            var (width, height) = args.Length > 1 ? (int.Parse(args[0]), int.Parse(args[1])) : (1280, 720);
            foreach (var line in Run(width, height)) output.WriteLine(line);
            var panel = Panel();
            output.WriteLine($"panel opened: {Shown()}; screen {Current()}, {Gamma()}");
            string key;
            while ((key = input.ReadLine()) != null)
            {
                Program.Play(new StringReader(key), output);
                if (key.Trim() != "dump") output.WriteLine($"{key.Trim()}: {Shown()}; screen {Current()}");
            }
            return 0;
        }

        /// <summary>The panel's rows as shown ("> " on the selected one): title, value and info.</summary>
        static string Shown() => string.Join(" | ", Object.FindObjectsOfType<UIGroup>().OrderBy(g => g.transform.GetSiblingIndex()).Select(g =>
            (EventSystem.current.currentSelectedGameObject == g.gameObject ? "> " : "") + string.Join(" ", g.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text))));
    }
}
