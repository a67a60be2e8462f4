// Job 14 (141): the settings menu. Opening shows the first tab's page and selects its first row; a slider row sets the
// music volume; moving right from a row switches to the next tab (wrapping at the end); cancel closes the menu and
// saves, so the next start loads the volume again; a row's reset goes back to its default.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class SettingsJob
    {
        public static SettingUI Menu;
        public static Slider Music;
        public static BackgroundMusicVolumeSetter MusicSetter;

        static SettingPage Page(GameObject parent, string name, params string[] rows)
        {
            var page = TalviNex.Player.Setup.Obj(name, parent.transform);
            var content = new GameObject("Content", typeof(RectTransform));
            content.transform.SetParent(page.transform, false);
            foreach (var row in rows)
            {
                var go = new GameObject(row, typeof(RectTransform));
                go.transform.SetParent(content.transform, false);
                go.AddComponent<SelectableUiElementWithMove>();
                if (row == "Music")
                {
                    var slider = UIJobs.Child(go, "Slider").AddComponent<Slider>();
                    slider.maxValue = 100;
                    var menuSlider = go.AddComponent<SettingMenuSlider>();
                    MusicSetter = UIJobs.Add<BackgroundMusicVolumeSetter>(go, "_slider", slider, "_settingMenuSlider", menuSlider);
                    slider.onValueChanged.AddListener(_ => MusicSetter.ApplyBackgroundMusicVolume());
                    Music = slider;
                }
                if (row == "Terms")
                {
                    var checkbox = UIJobs.Add<SettingMenuCheckbox>(go, "_checkMark", UIJobs.Child(go, "Checked"));
                    UIJobs.Add<TalviNex.UI.Settings.ViewModels.TermsConsentSetter>(go, "_settingMenuCheckbox", checkbox,
                        "_selectableUiElement", go.GetComponent<SelectableUiElementWithMove>());
                }
            }
            var scroll = page.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)content.transform;
            UIJobs.Add<SettingPage>(page, "_scrollRect", scroll, "_autoScroll", UIJobs.Add<ScrollRectEnsureVisible>(page, "_scrollRect", scroll),
                "_autoConfigure", UIJobs.Add<VerticalNavigationAutoConfigure>(page, "_verticalLayoutGroup", content.AddComponent<VerticalLayoutGroup>()));
            return page.GetComponent<SettingPage>();
        }

        public static void Setup()
        {
            TitleScene.Assets();
            Boot.Start("Title", _ =>
            {
                var root = new GameObject("Settings");
                var visual = UIJobs.Child(root, "Visual");
                var tabs = UIJobs.Child(visual, "Tabs");
                foreach (var name in new[] { "SoundTab", "DisplayTab" })
                {
                    var tab = UIJobs.Child(tabs, name);
                    UIJobs.Add<SettingTab>(tab, "_highlight", UIJobs.Child(tab, "Highlight"));
                }
                var pages = UIJobs.Child(visual, "Pages");
                Page(pages, "SoundPage", "Music", "Effects");
                Page(pages, "DisplayPage", "ScreenMode", "Terms");
                var controller = UIJobs.Add<SettingTabController>(root, "_tabParent", tabs, "_pageParent", pages);
                Menu = UIJobs.Add<SettingUI>(root, "_settingTabController", controller, "_visual", visual,
                    "_targetedKeyGuideGroup", UIJobs.Child(root, "TargetedKeys"), "_untargetedKeyGuideGroup", UIJobs.Child(root, "UntargetedKeys"));
                ((UnityEngine.Events.UnityEvent)TalviNex.Player.Setup.Get(controller, "_onCancelEvent")).AddListener(Menu.Close);
            });
            UIJobs.InputMaps("Gameplay", "UI");
            PlayerLoopRunner.RunFrames(2);
        }

        static void Send<T>(ExecuteEvents.EventFunction<T> handler, BaseEventData data) where T : IEventSystemHandler =>
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, data, handler);

        public static void Move(MoveDirection direction)
        {
            Send(ExecuteEvents.moveHandler, new AxisEventData(EventSystem.current) { moveDir = direction });
            PlayerLoopRunner.RunFrames(2);
        }

        public static void Cancel()
        {
            Send(ExecuteEvents.cancelHandler, new BaseEventData(EventSystem.current));
            PlayerLoopRunner.RunFrames(2);
        }

        public static string State()
        {
            var visual = Menu.transform.Find("Visual");
            var tab = visual.Find("Tabs").Cast<Transform>().FirstOrDefault(t => t.Find("Highlight").gameObject.activeSelf)?.name ?? "none";
            var page = visual.Find("Pages").Cast<Transform>().FirstOrDefault(t => t.gameObject.activeSelf)?.name ?? "none";
            return $"open {visual.gameObject.activeSelf}, tab {tab}, page {page}, selected {EventSystem.current.currentSelectedGameObject?.name ?? "none"}, " +
                $"map {GameInputManager.PlayerInput.currentActionMap.name}";
        }

        static string Volume() => $"music {AudioSetter.MusicVolume:0.##} (category {(global::AudioController.GetCategoryVolume("Music")):0.##})";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            Menu.Open();
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine("opened: " + State());
            Music.value = 60;
            output.WriteLine("music slider 60: " + Volume());
            Move(MoveDirection.Right);
            output.WriteLine("right: " + State());
            Move(MoveDirection.Right);
            output.WriteLine("right again: " + State());
            Move(MoveDirection.Right);
            ConsentManager.SaveConsent(false);
            var terms = GameObject.Find("Terms");
            output.WriteLine($"data consent {ConsentManager.IsGranted}, checked {terms.transform.Find("Checked").gameObject.activeSelf}");
            EventSystem.current.SetSelectedGameObject(terms);
            Send(ExecuteEvents.submitHandler, new BaseEventData(EventSystem.current));
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine($"terms opened, read to the end: selected {EventSystem.current.currentSelectedGameObject?.name}");
            Send(ExecuteEvents.submitHandler, new BaseEventData(EventSystem.current));
            PlayerLoopRunner.RunSeconds(2);
            output.WriteLine($"agreed: data consent {ConsentManager.IsGranted}, checked {terms.transform.Find("Checked").gameObject.activeSelf}");
            EventSystem.current.SetSelectedGameObject(terms);
            Cancel();
            output.WriteLine("cancel: " + State());
            AudioSetter.MusicVolume = 0.25f;
            output.WriteLine("changed without the menu: " + Volume());
            Setup();
            output.WriteLine("next start: " + Volume());
            MusicSetter.ResetBackgroundMusicVolume();
            output.WriteLine("reset: " + Volume());
            return 0;
        }
    }
}
