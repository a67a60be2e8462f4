// The wish list's ingredient pages (IngredientPresentBridge, ManufacturedItemPresentBridge): the wished
// outputs' direct ingredients summed by wanted quantity (the crafted-items page), or with crafted ingredients expanded
// into their materials and materials already held as crafted items taken off (the materials page); each sorted by name
// or by level theme (an item's LevelTheme attribute, else its own crafting recipe's theme).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.LevelTheme;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.WishItemIngredient.ViewModels;
using TalviNex.UI.WishList;
using TalviNex.UI.WishList.ViewModels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds the wish list's two ingredient pages over a small recipe set, feeds them two wishes,
    /// and prints each page's row count, rows and sort orders. Item registers material definitions
    /// with an optional LevelTheme attribute, Recipe registers one-output recipes with a theme, and
    /// Bridge wires a list container, a row template and localized messages into a bridge. Run
    /// needs Boot.Start and PlayerBag first, because held crafted items are counted from
    /// InventoryUtility.PlayerInventory. At the end more flour is added and the materials page is
    /// reconnected to show how the held surplus changes its rows.
    /// </summary>
    public static class WishListIngredientsJob
    {
        static ItemDefinition Item(string name, LevelThemeType theme = LevelThemeType.None)
        {
            var definition = ItemDefinition.Create(name, ItemCategory.Create("Material"));
            // The attribute is set only for a real theme. Salt and Flour get none, so their theme
            // comes from their own recipe.
            if (theme != LevelThemeType.None) definition.SetAttribute(new Attribute<LevelThemeType>("LevelTheme", theme));
            InventorySystemManager.RegisterItemDefinition(definition);
            return definition;
        }

        static ItemDefinitionAmount[] Needs(params (ItemDefinition item, int amount)[] needs) => needs.Select(n => new ItemDefinitionAmount(n.item, n.amount)).ToArray();

        static CraftingRecipe Recipe(ItemDefinition output, LevelThemeType theme, params (ItemDefinition, int)[] needs)
        {
            var recipe = CraftingRecipe.Create(output.name, new CraftingIngredients(new ItemDefinitionAmounts(Needs(needs))),
                new CraftingOutput(new ItemAmounts(new[] { new ItemAmount(output, 1) })));
            // The recipe stores its theme as an int, cast from the enum.
            recipe.Theme = (int)theme;
            InventorySystemManager.RegisterCraftingRecipe(recipe);
            return recipe;
        }

        public static GameObject Row() => Player.Setup.Prefab("UI/WishIngredientRow", go =>
        {
            var slotObject = UIJobs.Child(go, "Slot");
            var slot = (ItemSlotUIView)Player.Setup.Fill(UIJobs.Add<ItemSlotUIView>(slotObject, "_tooltipParentLayoutView", UIJobs.Child(slotObject, "Tooltip").AddComponent<VerticalLayoutGroup>()), 2);
            Player.Setup.Fill(UIJobs.Add<WishItemIngredientListContainerItemUIViewModel>(go, "_itemSlotUIView", slot), 2);
        });

        /// <summary>An ingredient page's bridge on <paramref name="host"/>, its list of ingredient rows under <paramref name="page"/>.</summary>
        public static (MonoBehaviour, GameObject) Bridge<T>(GameObject page, GameObject host, string name) where T : MonoBehaviour
        {
            var list = UIJobs.Child(page, name);
            list.AddComponent<Image>();
            var view = UIJobs.Add<ListContainerUIView>(list, "_listContainerItemTemplate", Row());
            var container = Player.Setup.Fill(UIJobs.Add<WishItemIngredientListContainerUIViewModel>(list, "<_view>k__BackingField", view), 1);
            var bridge = UIJobs.Add<T>(host, "_wishItemIngredientListContainerUIViewModel", container);
            // Each message is a LocalizedString in the WishList table, keyed by its field name
            // without the leading underscore, e.g. "sortThemAscendingMessage".
            foreach (var field in new[] { "_wishListIngredientTypeTitle", "_sortThemAscendingMessage", "_sortThemeDescendingMessage", "_sortItemNameAscendingMessage", "_sortItemNameDescendingMessage" })
                Rows.Set(bridge, field, new LocalizedString("WishList", field.TrimStart('_')));
            Player.Setup.Fill(bridge, 1);
            return (bridge, list);
        }

        /// <summary>The player's inventory (the one InventoryUtility.PlayerInventory finds), empty.</summary>
        public static void PlayerBag()
        {
            var player = new GameObject("Player");
            // The collection list is set while the object is inactive, so the Inventory sees the
            // Bag when activated; Initialize(true) then runs on the active object.
            player.SetActive(false);
            Rows.Set(player.AddComponent<Inventory>(), "m_ItemCollections", new List<ItemCollection> { new ItemCollection { Name = "Bag", Purpose = ItemCollectionPurpose.Main } });
            player.AddComponent<InventoryIdentifier>();
            player.SetActive(true);
            player.GetComponent<Inventory>().Initialize(true);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Boot.Start(null, null);
            PlayerBag();

            // Flour is milled from wheat and salt; salt is boiled from sea water, but the page expands one level only.
            var wheat = Item("Wheat", LevelThemeType.GreenForest);
            var egg = Item("Egg", LevelThemeType.RainbowForest);
            var salt = Item("Salt");
            var sugar = Item("Sugar", LevelThemeType.WitchJellyLake);
            var flour = Item("Flour");
            // Flour takes 3 wheat and 1 salt, and Salt takes 2 SeaWater. Salt is therefore crafted
            // too, yet it stays a material row.
            Recipe(flour, LevelThemeType.GreenForest, (wheat, 3), (salt, 1));
            Recipe(salt, LevelThemeType.StarSeaCave, (Item("SeaWater"), 2));
            // One flour is held, which the materials page takes off before expanding.
            InventoryUtility.PlayerInventory.AddItem(flour, 1);

            EventSystem.current = new GameObject("EventSystem").AddComponent<EventSystem>();
            var page = new GameObject("WishListIngredientPage", typeof(RectTransform));
            page.SetActive(false);
            // Both bridges sit on the same page object, and each owns its own list child named
            // Materials or CraftedItems.
            var pages = new[] { Bridge<IngredientPresentBridge>(page, page, "Materials"), Bridge<ManufacturedItemPresentBridge>(page, page, "CraftedItems") };
            page.SetActive(true);

            WishListItemData Wish(string name, int quantity, params (ItemDefinition, int)[] needs) => new WishListItemData
                { OutputItemKey = name, OutputName = name, OutputItemQuantity = quantity, Type = WishListRegisterManager.WishListType.Potion, Original_IngredientDefinitionAmounts = Needs(needs) };
            // Summed by wanted quantity, Cake x2 (2 flour, 1 egg) and Cookie x1 (1 flour, 1 sugar)
            // ask for 5 flour, 2 eggs and 1 sugar on the crafted-items page.
            var wishes = new WishListUIData(new[] { Wish("Cake", 2, (flour, 2), (egg, 1)), Wish("Cookie", 1, (flour, 1), (sugar, 1)) });
            // Inside Run this local function hides the Rows helper class. It prints each row's
            // name without the "_Name" suffix, followed by current and total quantity.
            string Rows(GameObject list) => string.Join(", ", list.GetComponentsInChildren<WishItemIngredientListContainerItemUIViewModel>(true)
                .Select(r => $"{r.Name.Replace("_Name", "")} {r.CurrentQuantity}/{r.TotalQuantity}"));
            foreach (var (component, list) in pages)
            {
                var bridge = (IWishListUIBridge)component;
                string Rows_() => Rows(list);
                // The row-count text is read from the bridge's field, so it shows what the bridge
                // itself displays.
                var count = (TMPro.TextMeshProUGUI)Player.Setup.Get(component, "_requiredIngredientQuantityTextView");
                bridge.OnConnected(wishes);
                bridge.UpdateContent(WishListIngredientViewType.Original);
                output.WriteLine($"{bridge.PresentType}, cake x2 + cookie x1, 1 flour held ({count.text} rows): {Rows_()}");
                // Each call moves to the next sort mode and returns its message, and UpdateContent
                // redraws the rows in the new order.
                for (int i = 0; i < 2; i++)
                {
                    bridge.ChangeToNextSortMode(out var message);
                    bridge.UpdateContent(WishListIngredientViewType.Original);
                    output.WriteLine($"sort {message}: {Rows_()}");
                }
            }
            // More flour held than the wishes need: its materials are wanted no more, none below zero.
            InventoryUtility.PlayerInventory.AddItem(flour, 10);
            var materials = (IWishListUIBridge)pages[0].Item1;
            // The materials page is disconnected and connected again before updating, so it is
            // rebuilt after the flour count changed.
            materials.OnDisconnected();
            materials.OnConnected(wishes);
            materials.UpdateContent(WishListIngredientViewType.Original);
            output.WriteLine($"11 flour held: {Rows(pages[0].Item2)}");
            return 0;
        }
    }
}
