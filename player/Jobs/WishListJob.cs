// A recipe goes on the wish list; its marker shows it; brewing results set the wanted amount or take it off.
using System.IO;
using System.Linq;
using System.Reflection;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.UI.WishList.ViewModels;
using TalviNex.WishList;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Each result below is printed as a line of text, so any change in registration, marker or
    /// amount handling shows up as a changed line.
    /// </summary>
    public static class WishListJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // The empty callback adds nothing to the started scene; the job builds its own marker
            // object below.
            Boot.Start("Workshop", _ => { });
            ItemDefinition.Create("Chair", ItemCategory.Create("Furniture"));
            var manager = Manager.Get<WishListRegisterManager>();
            var markerRoot = new GameObject("ChairSlot");
            // The slot is built inactive so every serialized field is in place before Unity runs
            // Awake and OnEnable on the components added to it; reactivating it at the end of
            // setup runs them.
            markerRoot.SetActive(false);
            var dot = UIJobs.Child(markerRoot, "WishMarker");
            var group = dot.AddComponent<CanvasGroup>();
            // The marker is bound to the CraftingRecipe list type, the same type the registrations
            // below use, so it reacts to "Chair" entries.
            var marker = UIJobs.Add<WishListMarkerUIViewModel>(markerRoot, "_isRegisteredMarkerContainerView", dot, "_markerCanvasGroup", group,
                "_wishListType", WishListRegisterManager.WishListType.CraftingRecipe);
            var handler = UIJobs.Add<ApplyBrewingResultToWishListHandler>(markerRoot);
            markerRoot.SetActive(true);
            var closed = "";
            // The handler's close event is a private field, so it is read by reflection; the field
            // name must stay in step with the handler class or GetField returns null and the cast
            // fails.
            var onClosed = (UnityEngine.Events.UnityEvent<string>)typeof(ApplyBrewingResultToWishListHandler).GetField("_onWishListPopupClosed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handler);
            // Each closed key is appended with a trailing space, so two closes give "Lamp Lamp "
            // and Trim at the print removes the last space.
            onClosed.AddListener(key => closed += key + " ");
            // UpdateMarker runs first so the canvas group's alpha reflects the current
            // registration before it is read; a missing entry prints "none" through the
            // null-conditional.
            string State(string key)
            {
                marker.UpdateMarker(key);
                var data = manager.GetWishListData(key);
                return $"marker {group.alpha}, wanted {data?.Amount.ToString() ?? "none"}, changed {manager.ChangedWishListDataList.Contains(key)}";
            }
            output.WriteLine($"before: {State("Chair")}");
            output.WriteLine($"registered x3: {manager.Register("Chair", WishListRegisterManager.WishListType.CraftingRecipe, 3)}, {State("Chair")}");
            // A second Register for the same key with a different amount (5 against the 3 already
            // held) prints its own return value and the state, so the duplicate rule shows in the
            // output.
            output.WriteLine($"registered again: {manager.Register("Chair", WishListRegisterManager.WishListType.CraftingRecipe, 5)}, {State("Chair")}");
            // Setting the amount to 1 from 3 stands for brewing two.
            handler.SetWishListDataAmount("Chair", 1);
            output.WriteLine($"brewed 2, 1 still wanted: {State("Chair")}");
            // An amount above any normal wish is passed straight in, so whatever limit the handler
            // keeps shows in the next line.
            handler.SetWishListDataAmount("Chair", 150);
            output.WriteLine($"asked for 150: {State("Chair")}");
            // "Lamp" is never registered, so this call goes through the path for a potion that is
            // not on the wish list.
            handler.TryShowApplyBrewingResultToWishListPopup("Lamp");
            output.WriteLine($"brewed an unwished Lamp: popup closed at once for {closed.Trim()}");
            // Zero wanted is the case the trailing entry count checks: it shows whether the entry
            // is still in WishListDataList.
            handler.SetWishListDataAmount("Chair", 0);
            output.WriteLine($"none left wanted: {State("Chair")}, entries {manager.WishListDataList.Count}");
            return 0;
        }
    }
}
