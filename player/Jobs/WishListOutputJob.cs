// The wish list's output page (OutputItemPresentBridge): the registered recipes' outputs listed in a row
// per entry with the count out of 20, in the page's sort cycle (by wish-list type first, then by registration).
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.WishItemIngredient.ViewModels;
using TalviNex.UI.WishList;
using TalviNex.UI.WishList.ViewModels;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex.Player
{
    public static class WishListOutputJob
    {
        // A wish row: its output, quantity counter and the list of its ingredients (ingredient rows).
        static GameObject Row() => Player.Setup.Prefab("UI/WishItemRow", row =>
        {
            var ingredients = UIJobs.Child(row, "Ingredients");
            // ListContainerUIView clones this template for each ingredient, so the template must
            // already carry the ingredient row components.
            var view = UIJobs.Add<ListContainerUIView>(ingredients, "_listContainerItemTemplate", WishListIngredientsJob.Row());
            var model = UIJobs.Add<WishItemIngredientListContainerUIViewModel>(ingredients, "<_view>k__BackingField", view);
            Player.Setup.Fill(UIJobs.Add<WishItemListContainerItemUIViewModel>(row, "_ingredientListContainerUIViewModel", model), 2);
        });

        /// <summary>The output page's bridge on <paramref name="host"/>, its row list under <paramref name="page"/>.</summary>
        public static (OutputItemPresentBridge, GameObject) Build(GameObject page, GameObject host)
        {
            var list = UIJobs.Child(page, "List");
            var listView = UIJobs.Add<ListContainerUIView>(list, "_listContainerItemTemplate", Row());
            // The row list view is handed to the container view model through its property's
            // backing field name, as the field is not otherwise settable here.
            var container = (WishItemListContainerUIViewModel)Player.Setup.Fill(UIJobs.Add<WishItemListContainerUIViewModel>(list, "<_view>k__BackingField", listView), 1);
            // The bridge sits on the host and reaches the rows only through the container view
            // model, so the page and the host may be different objects.
            var bridge = (OutputItemPresentBridge)Player.Setup.Fill(UIJobs.Add<OutputItemPresentBridge>(host, "_wishListContainerUIViewModel", container,
                "_wishListOutputItemTypeTitle", new LocalizedString("WishList", "Outputs")), 1);
            // Each sort message key comes from its field name with "_sort" and "Message" cut off,
            // so "_sortRegisterAscendingMessage" becomes "RegisterAscending" in the WishList
            // table.
            foreach (var field in new[] { "_sortRegisterAscendingMessage", "_sortRegisterDescendingMessage", "_sortOutputItemTypeAscendingMessage", "_sortOutputItemTypeDescendingMessage" })
                Rows.Set(bridge, field, new LocalizedString("WishList", field.Replace("_sort", "").Replace("Message", "")));
            return (bridge, list);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start(null, null);
            // The page starts inactive so the bridge and list are fully wired before their Awake
            // and OnEnable run on activation.
            var page = new GameObject("WishListOutputPage", typeof(RectTransform));
            page.SetActive(false);
            // Page and host are the same object here, so the bridge and its list share one root.
            var (bridge, list) = Build(page, page);
            page.SetActive(true);

            // Ingredient arrays are empty, so each row shows only its output and count with no
            // ingredient rows.
            WishListItemData Entry(string name, WishListRegisterManager.WishListType type, int quantity) => new WishListItemData
            {
                OutputItemKey = name, OutputName = name, OutputItemQuantity = quantity, Type = type,
                Original_IngredientDefinitionAmounts = new ItemDefinitionAmount[0], Collects_IngredientDefinitionAmounts = new ItemDefinitionAmount[0],
            };
            // Registered in this order: a vase (collectible), a healing potion, a lamp (collectible), a sleep potion.
            bridge.OnConnected(new WishListUIData(new[] {
                Entry("Vase", WishListRegisterManager.WishListType.Collectible, 1), Entry("HealPotion", WishListRegisterManager.WishListType.Potion, 3),
                Entry("Lamp", WishListRegisterManager.WishListType.Collectible, 2), Entry("SleepPotion", WishListRegisterManager.WishListType.Potion, 1) }));
            // This text holds the total count out of 20 that is printed with the first listing.
            var count = (TextMeshProUGUI)Player.Setup.Get(bridge, "_totalItemsQuantityTextView");
            // Inactive children are included, and rows are listed in hierarchy order, which is the
            // order the container laid them out in.
            string Rows_() => string.Join(", ", list.GetComponentsInChildren<WishItemListContainerItemUIViewModel>(true).Select(r => $"{r.OutputName} x{r.ItemQuantity}"));
            // Content is only drawn on UpdateContent, so OnConnected alone leaves the rows
            // unfilled.
            bridge.UpdateContent(WishListIngredientViewType.Original);
            output.WriteLine($"opened ({count.text}): {Rows_()}");
            // Four steps, one for each sort message set in Build, walk the cycle through once.
            for (int i = 0; i < 4; i++)
            {
                // The message is the one set for the mode just switched to; UpdateContent then
                // redraws the rows in that order before they are printed.
                bridge.ChangeToNextSortMode(out var message);
                bridge.UpdateContent(WishListIngredientViewType.Original);
                output.WriteLine($"sort {message}: {Rows_()}");
            }
            return 0;
        }
    }
}

