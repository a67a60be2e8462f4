// The brewing page's last step: the brewing confirm popup the recipe information page shows before brewing starts.
// It names the kind (auto or manual brewing, in that kind's colour) and the quantity and shows the failure warning
// when failure is possible; submitting the left button closes it and then starts the brew, any other button only
// closes it. (The recipe list and information pages around it are page UI not built here.)
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class BrewingStartJob
    {
        public static readonly List<string> Events = new List<string>();

        public static void Setup()
        {
            Popup();
            Boot.Start("Village", _ => new GameObject("Pot").AddComponent<UnityEngine.UI.Button>());
            UIJobs.InputMaps("Gameplay", "UI");
            Events.Clear();
        }

        /// <summary>The popup's prefab (its texts, warning box and two buttons) and its strings.</summary>
        public static void Popup()
        {
            Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            Player.Setup.Prefab("DefaultPopupPrefabs/BrewingStartPopup", go =>
            {
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                var left = UIJobs.Child(go, "Brew").AddComponent<SelectableUiElement>();
                var right = UIJobs.Child(go, "Back").AddComponent<SelectableUiElement>();
                UIJobs.Add<BrewingStartPopup>(go, "_id", "BrewingStartPopup", "_windowAnimator", animator, "_firstSelection", left,
                    "_manualBrewingText", new LocalizedString("UI", "Brewing.Manual"), "_manualBrewingTextColor", Color.white,
                    "_autoBrewingText", new LocalizedString("UI", "Brewing.Auto"), "_autoBrewingTextColor", Color.yellow,
                    "_quantityText", new LocalizedString("UI", "Brewing.Quantity"), "_contentText", new LocalizedString("UI", "Brewing.Content"),
                    "_brewingKindTextView", Text(go, "Kind"), "_brewingQuantityTextView", Text(go, "Quantity"), "_brewingContentTextView", Text(go, "Content"),
                    "_warningTextBox", UIJobs.Child(go, "Warning"), "_leftButton", left, "_rightButton", right);
            });
            LocalizationSettings.RegisterString("UI", "Brewing.Manual", "Brew by hand");
            LocalizationSettings.RegisterString("UI", "Brewing.Auto", "Auto brew");
            LocalizationSettings.RegisterString("UI", "Brewing.Quantity", "{0} potions");
            LocalizationSettings.RegisterString("UI", "Brewing.Content", "Start brewing?");
        }

        static TextMeshProUGUI Text(GameObject parent, string name) => UIJobs.Child(parent, name).AddComponent<TextMeshProUGUI>();

        /// <summary>Shows the popup as the information page does, presses <paramref name="button"/> and returns what was shown and what ran.</summary>
        public static string Confirm(bool isAutoBrewing, int quantity, bool failureProbable, string button)
        {
            Events.Clear();
            BrewingStartPopup.Show(false, isAutoBrewing, quantity, failureProbable, () => Events.Add("brew"),
                () => Events.Add("page dimmed"), () => Events.Add("page undimmed"));
            PlayerLoopRunner.RunSeconds(1.5f);
            var popup = Object.FindObjectOfType<BrewingStartPopup>();
            var kind = popup.transform.Find("Kind").GetComponent<TextMeshProUGUI>();
            var shown = $"'{kind.text}' ({(kind.color == Color.yellow ? "yellow" : "white")}), '{popup.transform.Find("Quantity").GetComponent<TextMeshProUGUI>().text}', " +
                $"warning {popup.transform.Find("Warning").gameObject.activeSelf}";
            var target = popup.transform.Find(button == "cancel" ? "Brew" : button).gameObject;
            if (button == "cancel") ExecuteEvents.Execute(target, new BaseEventData(EventSystem.current), ExecuteEvents.cancelHandler);
            else ExecuteEvents.Execute(target, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunSeconds(1.5f);
            return $"{shown}; {button}: [{string.Join(", ", Events)}], popup gone {Object.FindObjectOfType<BrewingStartPopup>() == null}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("auto, 3, may fail: " + Confirm(true, 3, true, "Brew"));
            output.WriteLine("by hand, 1: " + Confirm(false, 1, false, "Back"));
            output.WriteLine("by hand, 2: " + Confirm(false, 2, false, "cancel"));
            return 0;
        }
    }
}
