// The brewing result popups. Success shows the potion with the bonus, the score and whether it was brewed
// by hand or automatically; failure shows the ingredients put in and what is left of each (used up, part left, none
// left); each waits until the player closes it.
using System.Collections;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.UI.BrewingFlowUI.Views;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class BrewingResultJob
    {
        public static ItemDefinition Potion, Herb, Gem;

        /// <summary>
        /// Adds a popup of type T to the given object and writes its private fields by name. The
        /// localized strings point at the "UI" keys that Setup registers. _firstSelection is read
        /// from _button only after Fill has run on the popup, and the window animator gets an empty
        /// RuntimeAnimatorController.
        /// </summary>
        static T Popup<T>(GameObject go, string id) where T : AnimatedPopup
        {
            var popup = go.AddComponent<T>();
            TalviNex.Player.Setup.Fill(popup, 2);
            foreach (var (field, value) in new (string, object)[] { ("_id", id), ("_onCloseStarted", new UnityEvent()), ("_onCompletelyClosed", new UnityEvent()),
                ("_manualText", new LocalizedString("UI", "Manual")), ("_autoText", new LocalizedString("UI", "Auto")), ("_titleText", new LocalizedString("UI", "Brewed")) })
                Rows.Set(popup, field, value);
            Rows.Set(popup, "_firstSelection", TalviNex.Player.Setup.Get(popup, "_button"));
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController();
            Rows.Set(popup, "_windowAnimator", animator);
            return popup;
        }

        /// <summary>
        /// Run calls this first. It registers the "UI" strings, then the prefab builders, then the
        /// scene and the items, and it assigns Potion, Herb and Gem last. These three fields stay
        /// null until this method has run.
        /// </summary>
        public static void Setup()
        {
            LocalizationSettings.RegisterString("UI", "Manual", "by hand");
            LocalizationSettings.RegisterString("UI", "Auto", "automatically");
            LocalizationSettings.RegisterString("UI", "Brewed", "Brewed {0}");
            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/BrewingSuccessPopup", go => Popup<BrewingSuccessPopup>(go, "BrewingSuccessPopup"));
            TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/BrewingFailurePopup", go =>
            {
                var popup = Popup<BrewingFailurePopup>(go, "BrewingFailurePopup");
                // Builds three slot views named from the prefix and an index, so "PutIn" gives
                // PutIn0, PutIn1 and PutIn2, each parented under the popup's object.
                ItemSlotUIView[] Slots(string name) => Enumerable.Range(0, 3).Select(i => (ItemSlotUIView)TalviNex.Player.Setup.Fill(
                    TalviNex.Player.Setup.Obj(name + i, go.transform).AddComponent<ItemSlotUIView>(), 1)).ToArray();
                Rows.Set(popup, "_originalIngredientSlots", Slots("PutIn"));
                Rows.Set(popup, "_resultIngredientSlots", Slots("Left"));
            });
            // The "Workshop" start creates a selectable "BrewingPot" object, and the next lines
            // find that object by name and make it the EventSystem's current selection.
            Boot.Start("Workshop", _ => new GameObject("BrewingPot").AddComponent<SelectableUiElement>());
            UIJobs.InputMaps("Gameplay", "UI");
            EventSystem.current.SetSelectedGameObject(GameObject.Find("BrewingPot"));
            var category = ItemCategory.Create("Brewing");
            Potion = ItemDefinition.Create("Sleep Potion", category);
            Herb = ItemDefinition.Create("Herb", category);
            Gem = ItemDefinition.Create("Gem", category);
        }

        /// <summary>Runs the popup's coroutine until it shows, prints what it shows, submits, and says whether it ended.</summary>
        public static string Show(IEnumerator show, System.Func<string> describe)
        {
            // The coroutine runs on a fresh host object, wrapped in Run so that done flips only
            // once the popup's enumerator has finished. The method plays 1.5 seconds, reads the
            // text through describe, sends a submit to whatever is then selected, and plays 1.5
            // seconds more. The returned flag is true only if the popup's enumerator ended within
            // that second stretch.
            var host = new GameObject("Brewer").AddComponent<SelectableUiElement>();
            var done = false;
            host.StartCoroutine(Run(show, () => done = true));
            PlayerLoopRunner.RunSeconds(1.5f);
            var shown = describe();
            ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
            PlayerLoopRunner.RunSeconds(1.5f);
            return $"{shown}; closed, brewing goes on {done}";
        }

        /// <summary>
        /// Yielding the nested enumerator makes Unity wait for it to complete before done runs.
        /// </summary>
        static IEnumerator Run(IEnumerator show, System.Action done) { yield return show; done(); }

        /// <summary>
        /// An inactive slot object prints as "hidden"; an active one prints its State.
        /// </summary>
        static string Slot(ItemSlotUIView slot) => slot.gameObject.activeSelf ? slot.State.ToString() : "hidden";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The describe callback joins the text of four named views with " | " and adds whether
            // the bonus group root is active.
            output.WriteLine("success: " + Show(BrewingSuccessPopup.Show(true, Potion, 3, 2, 87, false), () =>
            {
                var popup = Object.FindObjectOfType<BrewingSuccessPopup>();
                var bonus = (GameObject)TalviNex.Player.Setup.Get(popup, "_bonusGroupRoot");
                return string.Join(" | ", new[] { "_titleView", "_itemNameView", "_brewingScoreView", "_bonusQuantityView" }
                    .Select(f => ((TMPro.TMP_Text)TalviNex.Player.Setup.Get(popup, f)).text)) + $", bonus shown {bonus.activeSelf}";
            }));
            // Two ingredient amounts are put in, Herb 5 and Gem 1, and two are given as left, Herb
            // 2 and Gem 1, while the popup has three slots of each kind.
            output.WriteLine("failure: " + Show(BrewingFailurePopup.Show(true, Potion, 0, true,
                new[] { new ItemDefinitionAmount(Herb, 5), new ItemDefinitionAmount(Gem, 1) }, new[] { new ItemDefinitionAmount(Herb, 2), new ItemDefinitionAmount(Gem, 1) }), () =>
            {
                var popup = Object.FindObjectOfType<BrewingFailurePopup>();
                var left = (ItemSlotUIView[])TalviNex.Player.Setup.Get(popup, "_resultIngredientSlots");
                // Prints the title, then each result slot in order as its state or "hidden".
                return ((TMPro.TMP_Text)TalviNex.Player.Setup.Get(popup, "_titleView")).text + ", left: " + string.Join(", ", left.Select(Slot));
            }));
            return 0;
        }
    }
}
