// A modal popup (here the one-button popup) shown by PopupFactory under the popup canvas takes the
// selection and the "UI" map, hides the rest behind its background, and on submit plays its hide animation, runs the
// callback and gives selection and map back. The popup canvas (sorting order 100) is marked as the root canvas; its
// dimmer's nested canvas orders itself behind it on Awake (CanvasOrderInheritor, -1), and the popup's window canvas
// finds the root above it when enabled (+1; a prefab cannot name the scene's canvas): the job prints the three orders.
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class PopupJob
    {
        public static Button Play;

        public static void Setup()
        {
            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go =>
            {
                go.AddComponent<ViewportBorder>();
                var canvas = go.AddComponent<Canvas>();
                canvas.sortingOrder = 100;
                UIJobs.Add<TalviNex.UI.RootCanvasMarker>(go, "<Canvas>k__BackingField", canvas);
                var dimmer = TalviNex.Player.Setup.Obj("Dimmer", go.transform, typeof(Canvas));
                UIJobs.Add<TalviNex.UI.CanvasOrderInheritor>(dimmer, "_rootCanvas", canvas, "_canvas", dimmer.GetComponent<Canvas>(), "_additionalOrder", -1);
            });
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/OneButtonPopup", go =>
            {
                UIJobs.Child(go, "Background");
                var window = TalviNex.Player.Setup.Obj("Window", go.transform, typeof(Canvas));
                UIJobs.Add<TalviNex.UI.CanvasOrderInheritor>(window, "_setOrderOnAwake", false, "_canvas", window.GetComponent<Canvas>(), "_additionalOrder", 1);
                var ok = UIJobs.Child(go, "OK").AddComponent<SelectableUiElement>();
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                UIJobs.Add<OneButtonPopup>(go, "_id", "OneButtonPopup", "_windowAnimator", animator, "_popupTitleText", Text(go, "Title"),
                    "_contentsText", Text(go, "Contents"), "_buttonText", Text(ok.gameObject, "Label"), "_button", ok, "_firstSelection", ok);
            });
            LocalizationSettings.RegisterString("UI", "SaveFailed.Title", "Notice");
            LocalizationSettings.RegisterString("UI", "SaveFailed", "Could not save.");
            LocalizationSettings.RegisterString("UI", "OK", "OK");
            Boot.Start("Village", _ => Play = new GameObject("Play").AddComponent<Button>());
            UIJobs.InputMaps("Gameplay", "UI");
            EventSystem.current.SetSelectedGameObject(Play.gameObject);
        }

        static LocalizeStringEvent Text(GameObject parent, string name)
        {
            var go = UIJobs.Child(parent, name);
            go.AddComponent<TextMeshProUGUI>();
            return go.AddComponent<LocalizeStringEvent>();
        }

        static string State() => $"selected {EventSystem.current.currentSelectedGameObject?.name ?? "none"}, map {GameInputManager.PlayerInput.currentActionMap.name}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine($"before: {State()}");
            var confirmed = false;
            var popup = OneButtonPopup.Show(true, new LocalizedString("UI", "SaveFailed"), new LocalizedString("UI", "OK"), () => confirmed = true,
                new LocalizedString("UI", "SaveFailed.Title"));
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine($"shown: {State()}, background {popup.transform.Find("Background").gameObject.activeSelf}, texts {string.Join(" | ", Program.ScreenTexts())}");
            var root = popup.GetComponentInParent<TalviNex.UI.RootCanvasMarker>().Canvas;
            Canvas Order(string name) => System.Array.Find(root.GetComponentsInChildren<Canvas>(true), c => c.name == name);
            output.WriteLine($"sorting orders: popup canvas {root.sortingOrder}, its dimmer {Order("Dimmer").sortingOrder} (override {Order("Dimmer").overrideSorting}), " +
                $"the popup's window {Order("Window").sortingOrder} (override {Order("Window").overrideSorting})");
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunSeconds(1.5f);
            output.WriteLine($"submitted: callback {confirmed}, popup gone {popup == null}, {State()}");
            return 0;
        }
    }
}
