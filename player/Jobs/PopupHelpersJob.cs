// The popup helpers that a scene's events call, and the popups they open. Each line
// `show text|two|tips|keyword` runs that helper's Show as its event would: the text-only helper opens the default
// TextOnlyPopup with its message, the two-button helper the default TwoButtonPopup with its question, the static helper
// its PageSliderPopup (three tip pages and their three dots: left/right turn the page, enter closes it only on the last page), the keyword
// helper the default KeywordPopup with the keyword's name; the other lines are the player's keys, `wait` or `dump`.
// The job prints each button callback that a helper's event ran.
using System.Collections.Generic;
using System.IO;
using PixelCrushers.DialogueSystem;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class PopupHelpersJob
    {
        public static readonly Dictionary<string, System.Action> Helpers = new Dictionary<string, System.Action>();

        static LocalizedString S(string key, string text)
        {
            LocalizationSettings.RegisterString("UI", key, text);
            return new LocalizedString("UI", key);
        }

        static UnityEvent Clicked(Component helper, string field, TextWriter output, string said)
        {
            var clicked = (UnityEvent)Player.Setup.Get(helper, field);
            clicked.AddListener(() => output.WriteLine(said));
            return clicked;
        }

        static PassiveInputProcessor Processor(InputAction action, PassiveInputType type, Object target, string method)
        {
            var processor = PassiveInputProcessor.Create(InputActionReference.Create(action), type);
            ((UnityEvent<PassiveInputProcessor>)Player.Setup.Get(processor, "_onProcessed")).AddPersistentListener(target, method);
            return processor;
        }

        /// <summary>The tips popup (a PageSliderPopup): three pages, arrows, the close key guide, its input context on the "UI" map.</summary>
        static PageSliderPopup Tips()
        {
            var ui = GameInputManager.PlayerInput.actions.FindActionMap("UI");
            var move = ui.AddAction("TipsMove", InputActionType.Value);
            move.AddCompositeBinding("2DVector").With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
            var close = ui.AddAction("TipsClose", InputActionType.Button, "<Keyboard>/enter");
            return Player.Setup.Prefab("UI/TipsPopup", go =>
            {
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                var ok = UIJobs.Child(go, "OK").AddComponent<SelectableUiElement>();
                var slider = UIJobs.Child(go, "Pages");
                var contents = UIJobs.Child(slider, "Contents");
                foreach (var page in new[] { "Tip 1: brew at the pot", "Tip 2: sell at the store", "Tip 3: sleep to save" })
                    UIJobs.Child(contents, page).AddComponent<TextMeshProUGUI>().text = page;
                // The page dots: the hidden template and one dot a page, placed in the prefab.
                var dots = UIJobs.Child(slider, "Dots");
                foreach (var dot in new[] { "Template", "Dot1", "Dot2", "Dot3" })
                    Player.Setup.Add<UnityEngine.UI.Image>(dots.transform, dot);
                Sprite Sprite(string name) { var sprite = UnityEngine.Sprite.Create(Texture2D.whiteTexture, new Rect(0, 0, 16, 16), Vector2.zero); sprite.name = name; return sprite; }
                var view = UIJobs.Add<PageSliderUIView>(slider, "_contentsParent", contents.transform,
                    "_leftArrowImageView", Player.Setup.Add<UnityEngine.UI.Image>(slider.transform, "Left"), "_rightArrowImageView", Player.Setup.Add<UnityEngine.UI.Image>(slider.transform, "Right"),
                    "_dotIndicatorUIView", UIJobs.Add<DotIndicatorUIView>(dots, "_dotTemplate", dots.transform.GetChild(0).gameObject, "_selectedDotSprite", Sprite("Selected"), "_deselectedDotSprite", Sprite("Dot")));
                var guide = UIJobs.Child(go, "CloseGuide");
                guide.AddComponent<TextMeshProUGUI>().text = "[Enter] Close";
                var popup = UIJobs.Add<PageSliderPopup>(go, "_id", "TipsPopup", "_windowAnimator", animator, "_button", ok, "_firstSelection", ok, "_view", view, "_keyGuideObject", guide);
                Rows.Set(popup, "_passiveInputContextView", UIJobs.Add<PassiveInputContextUIView>(go, "_inputProcessors", new List<PassiveInputProcessor> {
                    Processor(move, PassiveInputType.NavigateDoubleAxis, popup, nameof(popup.PassiveInputContextView_MovePerformed)),
                    Processor(close, PassiveInputType.PressButton, popup, nameof(popup.PassiveInputContextView_ClosePerformed)) }));
            }).GetComponent<PageSliderPopup>();
        }

        public static void Setup(TextWriter output)
        {
            SequencerJobs.PopupPrefab<TextOnlyPopup>(null);
            SequencerJobs.PopupPrefab<KeywordPopup>(null);
            KeywordJob.Data(7, "Starmoss", KeywordCategory.Keyword);
            PopupsJob.Setup();
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            database.keywords.Add(new Keyword(7, "Starmoss"));
            DialogueManager.databaseManager.defaultDatabase = database;
            DialogueManager.ResetDatabase();
            GameplayIngredients.Manager.Get<KeywordManager>().InitializeKeywordMetadata();

            var scene = new GameObject("Helpers");
            scene.SetActive(false);
            var text = UIJobs.Add<TextOnlyPopupHelper>(scene, "_contentsText", S("Locked", "The door is locked."));
            Clicked(text, "_onButtonClicked", output, "text-only popup: OK");
            var two = UIJobs.Add<TwoButtonPopupHelper>(scene, "_contentsText", S("Rest", "Rest until morning?"), "_useCustomLeftButtonText", true, "_leftButtonText", S("Sleep", "Sleep"),
                "_useCustomRightBttonText", true, "_rightButtonText", S("Stay", "Stay up"));
            Clicked(two, "_onLeftButtonClicked", output, "two-button popup: left (Sleep)");
            Clicked(two, "_onRightButtonClicked", output, "two-button popup: right (Stay up)");
            var tips = UIJobs.Add<StaticPopupHelper>(scene, "_popupPrefab", Tips());
            var keyword = UIJobs.Add<KeywordPopupHelper>(scene, "_keywordID", "Starmoss");
            Clicked(keyword, "_onButtonClicked", output, "keyword popup: OK");
            scene.SetActive(true);
            Helpers.Clear();
            Helpers["text"] = text.Show;
            Helpers["two"] = two.Show;
            Helpers["tips"] = tips.Show;
            Helpers["keyword"] = keyword.Show;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup(output);
            Program.Play(input, output, line => line.StartsWith("show ") && Helpers.TryGetValue(line.Substring(5), out var show) && Run(show));
            return 0;
        }

        static bool Run(System.Action show)
        {
            show();
            return true;
        }
    }
}
