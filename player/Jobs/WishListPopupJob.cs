// The brewing result's wish-list half (ApplyBrewingResultToWishListPopup through the wish list's handler): a brewed
// potion that is on the wish list pauses the game and shows how many are wanted and how many are still wanted after
// this one (or that the wish is complete); the popup's apply event (wired to the handler, as the brewing UI wires it)
// sets the wanted amount or takes the entry off; closing the popup reports the potion and resumes the game.
using System.IO;
using System.Linq;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.WishList;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Player
{
    public static class WishListPopupJob
    {
        /// <summary>
        /// Shared by Setup, State and Brew: Setup must run first, or Handler is null.
        /// </summary>
        public static ApplyBrewingResultToWishListHandler Handler;
        /// <summary>
        /// Keys of every closed popup, each with a trailing space; Run clears it between brews so
        /// each line reports only its own close.
        /// </summary>
        public static string Closed = "";

        public static void Setup()
        {
            TalviNex.Player.Setup.Prefab("PopupCanvas/PopupCanvas", go => go.AddComponent<ViewportBorder>());
            var prefab = TalviNex.Player.Setup.Prefab("DefaultPopupPrefabs/ApplyBrewingResultToWishListPopup", go =>
            {
                var animator = go.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                // Unscaled time keeps the popup's animator running whatever Time.timeScale is set
                // to while the game is paused.
                animator.updateMode = AnimatorUpdateMode.UnscaledTime;
                TMP_Text Text(string name) => UIJobs.Child(go, name).AddComponent<TextMeshProUGUI>();
                // The popup's text, slot and canvas group fields are filled with named children,
                // and State later finds "Wanted", "Left" and "Complete" by those same names.
                UIJobs.Add<ApplyBrewingResultToWishListPopup>(go, "_id", "ApplyBrewingResultToWishListPopup", "_windowAnimator", animator, "_onCloseStarted", new UnityEvent(),
                    "_onCompletelyClosed", new UnityEvent(), "_currentWishListItemBoxItemSlotView", TalviNex.Player.Setup.Add<ItemSlotUIView>(go.transform, "WantedSlot"),
                    "_currentWishListItemBoxItemNameTextView", Text("WantedName"), "_currentWishListItemBoxQuantityTextView", Text("Wanted"),
                    "_appliedWishListItemBoxItemSlotView", TalviNex.Player.Setup.Add<ItemSlotUIView>(go.transform, "LeftSlot"),
                    "_appliedWishListItemBoxItemNameTextView", Text("LeftName"), "_appliedWishListItemBoxQuantityTextView", Text("Left"),
                    "_appliedWishListItemCanvasGroupView", UIJobs.Child(go, "LeftBox").AddComponent<CanvasGroup>(),
                    "_completeTextCanvasGroupView", UIJobs.Child(go, "Complete").AddComponent<CanvasGroup>(), "_onChangeWishListDataAmount", new UnityEvent<string, int>());
            });
            Boot.Start("Workshop", _ => { });
            UIJobs.InputMaps("Gameplay", "UI");
            InventorySystemManager.RegisterItemDefinition(ItemDefinition.Create("SleepPotion", ItemCategory.Create("Potion")));
            var go = new GameObject("BrewingResult");
            go.SetActive(false);
            // The handler is added while its object is inactive, and its close listener is
            // attached before activation so no close is missed.
            Handler = UIJobs.Add<ApplyBrewingResultToWishListHandler>(go);
            Closed = "";
            ((UnityEvent<string>)TalviNex.Player.Setup.Get(Handler, "_onWishListPopupClosed")).AddListener(key => Closed += key + " ");
            go.SetActive(true);
            // The popup's apply event calls the handler's SetWishListDataAmount, as the brewing UI wires it.
            ((UnityEvent<string, int>)TalviNex.Player.Setup.Get(prefab.GetComponent<ApplyBrewingResultToWishListPopup>(), "_onChangeWishListDataAmount"))
                .AddPersistentListener(Handler, nameof(ApplyBrewingResultToWishListHandler.SetWishListDataAmount));
        }

        public static string State()
        {
            // With no popup on screen the text reads "no popup", and only the pause flag, the
            // stored amount and the close list are reported.
            var popup = Object.FindObjectOfType<ApplyBrewingResultToWishListPopup>();
            var data = Manager.Get<WishListRegisterManager>().GetWishListData("SleepPotion");
            // The Complete group's alpha picks the branch: above zero it reads "complete",
            // otherwise the Left text is shown as the amount still wanted.
            var shown = popup == null ? "no popup" : $"wanted {popup.transform.Find("Wanted").GetComponent<TMP_Text>().text}, " +
                (popup.transform.Find("Complete").GetComponent<CanvasGroup>().alpha > 0 ? "complete" : "still wanted " + popup.transform.Find("Left").GetComponent<TMP_Text>().text);
            return $"{shown}; paused {PauseController.IsGameTimePaused}; wish list {data?.Amount.ToString() ?? "none"}; closed for [{Closed.Trim()}]";
        }

        /// <summary>
        /// Only a positive count registers, so a call with zero brews against whatever amount the
        /// previous apply left, or against no entry at all.
        /// </summary>
        public static string Brew(int wanted)
        {
            if (wanted > 0) Manager.Get<WishListRegisterManager>().Register("SleepPotion", WishListRegisterManager.WishListType.CraftingRecipe, wanted);
            Handler.TryShowApplyBrewingResultToWishListPopup("SleepPotion");
            // Run for 1.5 seconds so the popup's opening animation is over before its texts are
            // read.
            PlayerLoopRunner.RunSeconds(1.5f);
            var shown = State();
            // Apply and Close both use the null-conditional, so when no popup was shown both calls
            // do nothing.
            Object.FindObjectOfType<ApplyBrewingResultToWishListPopup>()?.ChangeWishListDataAmount();
            Object.FindObjectOfType<ApplyBrewingResultToWishListPopup>()?.Close();
            // Another 1.5 seconds lets the close finish, report its key and resume the game before
            // the state is read again.
            PlayerLoopRunner.RunSeconds(1.5f);
            return $"{shown} -> applied and closed: {State()}";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            // The amounts chain: 3 wanted leaves 2, the next brew leaves 1, the third completes
            // the wish and removes the entry, and the last brew finds nothing wanted.
            output.WriteLine("3 wanted, 1 brewed: " + Brew(3));
            Closed = "";
            output.WriteLine("2 wanted, 1 brewed: " + Brew(0));
            Closed = "";
            output.WriteLine("1 wanted, 1 brewed: " + Brew(0));
            Closed = "";
            output.WriteLine("not wanted: " + Brew(0));
            return 0;
        }
    }
}
