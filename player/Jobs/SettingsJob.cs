// The settings menu, as the title and the game open it (one builder: Build). Opening hides the HUD's texts
// and selects the Sound tab's first row; the player's keys from stdin work it (dump prints the screen): left/right on a
// row switch tabs (wrapping); enter on a slider or choice row targets it, then left/right change its value (music: the
// music volume; effects: ambience and effects; screen mode: the window mode; monitor: the display, its resolution set
// again) until enter or esc; enter on Resolution shows its list (up/down, enter chooses the resolution, esc keeps it; the
// row is selected again); enter on VSync switches it; enter on Terms opens the terms popup; esc closes the menu,
// saves and shows the HUD. After each key the job prints the tab, page, selection, targeted row and the values the
// game's setters hold; then the next start loads the saved volume, and the music row's reset goes back to its default.
using System.IO;
using System.Linq;
using TalviNex.UI.Settings.ViewModels;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class SettingsJob
    {
        public static SettingUI Menu;
        public static BackgroundMusicVolumeSetter MusicSetter;

        static GameObject Row(GameObject content, string name)
        {
            var go = TalviNex.Player.Setup.Obj(name, content.transform);
            go.AddComponent<SelectableUiElementWithMove>();
            TalviNex.Player.Setup.Add<TextMeshProUGUI>(go.transform, "Label").text = name;
            return go;
        }

        static Slider Slider(GameObject row)
        {
            var slider = TalviNex.Player.Setup.Add<Slider>(row.transform, "Slider");
            slider.maxValue = 100;
            slider.navigation = new Navigation { mode = Navigation.Mode.None };
            UIJobs.Add<SettingMenuSlider>(row, "_slider", slider, "_label", TalviNex.Player.Setup.Add<TextMeshProUGUI>(row.transform, "Value"));
            return slider;
        }

        static SettingMenuHorizontal Choice(GameObject row, params string[] options) =>
            UIJobs.Add<SettingMenuHorizontal>(row, "_options", options, "_label", TalviNex.Player.Setup.Add<TextMeshProUGUI>(row.transform, "Value"));

        static GameObject KeyGuide(GameObject visual, string name, string keys)
        {
            var group = TalviNex.Player.Setup.Obj(name, visual.transform);
            TalviNex.Player.Setup.Add<TextMeshProUGUI>(group.transform, "Guide").text = keys;
            return group;
        }

        static GameObject Page(GameObject pages, string name)
        {
            var page = TalviNex.Player.Setup.Obj(name, pages.transform);
            var content = TalviNex.Player.Setup.Obj("Content", page.transform);
            var scroll = page.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)content.transform;
            UIJobs.Add<SettingPage>(page, "_scrollRect", scroll, "_autoScroll", UIJobs.Add<ScrollRectEnsureVisible>(page, "_scrollRect", scroll),
                "_autoConfigure", UIJobs.Add<VerticalNavigationAutoConfigure>(page, "_verticalLayoutGroup", content.AddComponent<VerticalLayoutGroup>()));
            return content;
        }

        /// <summary>The settings menu as its prefab holds it, under <paramref name="parent"/>: the Sound tab (music, effects)
        /// and the Display tab (screen mode, monitor, resolution, VSync, terms); while open it hides <paramref name="hidden"/>'s texts
        /// and images (and, outside the title, the HUD). Cancel on a row closes it.</summary>
        public static SettingUI Build(Transform parent, bool isTitleScene, params GameObject[] hidden)
        {
            var root = TalviNex.Player.Setup.Obj("SettingUI", parent);
            var visual = TalviNex.Player.Setup.Obj("Visual", root.transform);
            var tabs = TalviNex.Player.Setup.Obj("Tabs", visual.transform);
            foreach (var name in new[] { "Sound", "Display" })
            {
                var tab = TalviNex.Player.Setup.Obj(name + "Tab", tabs.transform);
                var highlight = TalviNex.Player.Setup.Obj("Highlight", tab.transform);
                TalviNex.Player.Setup.Add<TextMeshProUGUI>(tab.transform, "Label").text = name;
                TalviNex.Player.Setup.Add<TextMeshProUGUI>(highlight.transform, "Mark").text = "(current tab)";
                UIJobs.Add<SettingTab>(tab, "_highlight", highlight);
            }
            var pages = TalviNex.Player.Setup.Obj("Pages", visual.transform);

            var sound = Page(pages, "SoundPage");
            var music = Row(sound, "Music");
            var musicSlider = Slider(music);
            MusicSetter = UIJobs.Add<BackgroundMusicVolumeSetter>(music, "_slider", musicSlider, "_settingMenuSlider", music.GetComponent<SettingMenuSlider>());
            musicSlider.onValueChanged.AddListener(_ => MusicSetter.ApplyBackgroundMusicVolume());
            var effects = Row(sound, "Effects");
            var effectsSlider = Slider(effects);
            var effectsSetter = UIJobs.Add<AmbienceAndSfxVolumeSetter>(effects, "_slider", effectsSlider, "_settingMenuSlider", effects.GetComponent<SettingMenuSlider>());
            effectsSlider.onValueChanged.AddListener(_ => effectsSetter.ApplyAmbienceAndSfxVolume());

            var display = Page(pages, "DisplayPage");
            var screenMode = Row(display, "ScreenMode");
            var modeSetter = UIJobs.Add<ScreenModeSetter>(screenMode, "_settingMenuHorizontal", Choice(screenMode, "Borderless", "Windowed"));
            ((UnityEngine.Events.UnityEvent<int>)TalviNex.Player.Setup.Get(screenMode.GetComponent<SettingMenuHorizontal>(), "_onValueChanged")).AddListener(_ => modeSetter.ApplyWindowMode());
            var monitor = Row(display, "Monitor");
            var monitorSetter = UIJobs.Add<DisplayMonitorSetter>(monitor, "_settingMenuHorizontal", Choice(monitor, "Monitor 1"));
            ((UnityEngine.Events.UnityEvent<int>)TalviNex.Player.Setup.Get(monitor.GetComponent<SettingMenuHorizontal>(), "_onValueChanged")).AddListener(_ => monitorSetter.ApplyDisplayMonitor());
            var resolution = Row(display, "Resolution");
            var dropdown = TalviNex.Player.Setup.Obj("Dropdown", resolution.transform).AddComponent<TMP_DropdownWithNoCancel>();
            dropdown.captionText = TalviNex.Player.Setup.Add<TextMeshProUGUI>(dropdown.transform, "Caption");
            dropdown.AddOptions(ScreenSetter.Resolutions.Select(r => $"{r.width} x {r.height}").ToList());
            dropdown.onValueChanged.AddListener(i => ScreenSetter.SetResolution(ScreenSetter.Resolutions[i]));
            resolution.GetComponent<SelectableUiElementWithMove>().SubmitEvent.AddPersistentListener(dropdown, "Show");
            var vsync = TalviNex.Player.Setup.Obj("VSync", display.transform);
            TalviNex.Player.Setup.Add<TextMeshProUGUI>(vsync.transform, "Label").text = "VSync";
            var toggle = vsync.AddComponent<Toggle>();
            var toggleItem = vsync.AddComponent<ToggleItem>();
            toggle.onValueChanged.AddListener(toggleItem.OnToggleValueChanged);
            ((UnityEngine.Events.UnityEvent)TalviNex.Player.Setup.Get(toggleItem, "_onSelected")).AddListener(() => ScreenSetter.SetVSyncEnabled(true));
            ((UnityEngine.Events.UnityEvent)TalviNex.Player.Setup.Get(toggleItem, "_onDeselected")).AddListener(() => ScreenSetter.SetVSyncEnabled(false));
            var terms = Row(display, "Terms");
            var checkbox = UIJobs.Add<SettingMenuCheckbox>(terms, "_checkMark", TalviNex.Player.Setup.Obj("Checked", terms.transform));
            UIJobs.Add<TermsConsentSetter>(terms, "_settingMenuCheckbox", checkbox, "_selectableUiElement", terms.GetComponent<SelectableUiElementWithMove>());

            var controller = UIJobs.Add<SettingTabController>(root, "_tabParent", tabs, "_pageParent", pages);
            var menu = UIJobs.Add<SettingUI>(root, "_settingTabController", controller, "_visual", visual,
                "_targetedKeyGuideGroup", KeyGuide(visual, "TargetedKeys", "Left/Right: Change  Enter/Esc: Done"),
                "_untargetedKeyGuideGroup", KeyGuide(visual, "UntargetedKeys", "Left/Right: Tab  Enter: Change  Esc: Close"));
            visual.transform.Find("TargetedKeys").gameObject.SetActive(false);
            ((UnityEngine.Events.UnityEvent)TalviNex.Player.Setup.Get(controller, "_onCancelEvent")).AddPersistentListener(menu, "Close");
            ((UnityEngine.Events.UnityEvent)TalviNex.Player.Setup.Get(toggleItem, "_onCancel")).AddPersistentListener(menu, "Close");
            var visibility = UIJobs.Add<VisibilityUIViewModel>(root, "_isTitleScene", isTitleScene, "_targetViews", hidden);
            ((UnityEngine.Events.UnityEvent)TalviNex.Player.Setup.Get(menu, "_onOpen")).AddPersistentListener(visibility, "Hide");
            ((UnityEngine.Events.UnityEvent)TalviNex.Player.Setup.Get(menu, "_onOpen")).AddListener(() =>
            {
                toggle.SetIsOnWithoutNotify(ScreenSetter.CurrentVSyncEnabled);
                dropdown.SetValueWithoutNotify(ScreenSetter.Resolutions.FindIndex(r => r.width == ScreenSetter.CurrentResolution.width && r.height == ScreenSetter.CurrentResolution.height));
            });
            ((UnityEngine.Events.UnityEvent)TalviNex.Player.Setup.Get(menu, "_onClose")).AddPersistentListener(visibility, "Show");
            return menu;
        }

        public static void Setup()
        {
            TitleScene.Assets();
            Boot.Start("Title", _ =>
            {
                var hud = TalviNex.Player.Setup.Obj("HUD", null);
                TalviNex.Player.Setup.Add<TextMeshProUGUI>(hud.transform, "Clock").text = "Day 1 10:00";
                Menu = Build(null, false, hud);
            });
            UIJobs.InputMaps("Gameplay", "UI");
            PlayerLoopRunner.RunFrames(2);
        }

        public static string State()
        {
            var visual = Menu.transform.Find("Visual");
            var tab = visual.Find("Tabs").Cast<Transform>().FirstOrDefault(t => t.Find("Highlight").gameObject.activeSelf)?.name ?? "none";
            var page = visual.Find("Pages").Cast<Transform>().FirstOrDefault(t => t.gameObject.activeSelf)?.name ?? "none";
            var targeted = Menu.GetComponentsInChildren<SettingMenuBase>(true).FirstOrDefault(row => row.IsTargeted)?.name ?? "none";
            return $"open {visual.gameObject.activeSelf}, tab {tab}, page {page}, selected {EventSystem.current.currentSelectedGameObject?.name ?? "none"}, " +
                $"targeted {targeted}, map {GameInputManager.PlayerInput.currentActionMap.name}";
        }

        static string Volume() => $"music {AudioSetter.MusicVolume:0.##} (category {(global::AudioController.GetCategoryVolume("Music")):0.##})";

        public static string Values() => $"{Volume()}, effects {AudioSetter.AmbienceVolume:0.##}/{AudioSetter.SfxVolume:0.##}, screen mode {(ScreenSetter.ScreenMode)ScreenSetter.CurrentScreenMode} " +
            $"({Screen.width}x{Screen.height} {Screen.fullScreenMode}), " +
            $"vsync {ScreenSetter.CurrentVSyncEnabled}, data consent {ConsentManager.IsGranted}, HUD hidden {HUDVisibilityController.VisibilityCount.Max()}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Menu.Open();
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine($"opened: {State()}; {Values()}");
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Program.Play(new StringReader(line), output);
                if (line.Trim() != "dump") output.WriteLine($"{line.Trim()}: {State()}; {Values()}");
            }
            Setup();
            output.WriteLine("next start: " + Volume());
            MusicSetter.ResetBackgroundMusicVolume();
            output.WriteLine("reset: " + Volume());
            return 0;
        }
    }
}
