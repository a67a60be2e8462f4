// Browse the fishing encyclopedia. The fish list area lists the recorded fish of the unlocked themes (the
// "all" category first, locked themes left out of the categories and the lists; a fish of the table never caught is
// listed with no record), one frame after opening; the theme key steps through the categories, and the detail header
// shows the selected fish (a fish never caught shows "???"). Locked themes keep their fish out of the "all" list too.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameplayIngredients;
using TalviNex.LevelTheme;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.FishingEncyclopedia.ViewModels;
using TMPro;
using UnityEngine;
using Category = TalviNex.UI.FishingEncyclopedia.ViewModels.FishCategoryUIViewModel.CategoryItemModel;

namespace TalviNex.Player
{
    /// <summary>
    /// Sets up the fishing scene, gives two fish a theme each, and installs three boolean global
    /// variables for the theme unlocks. It then wires the category, list, header and info view
    /// models under one inactive root before switching it on. Area holds references to the other
    /// three view models and List points back at Area, so both links are set before the root is
    /// activated. Run catches six fish so there are records to show, opens the area, and prints
    /// what the list and header show after frames pass and after each press of the theme key.
    /// </summary>
    public static class FishEncyclopediaJob
    {
        public static FishListAreaUIViewModel Area;
        public static FishListUIViewModel List;
        public static FishCategoryUIViewModel Categories;
        /// <summary>
        /// Global variable ids handed to the area, one per theme, in the same order as the three
        /// booleans in the bundle built in Setup.
        /// </summary>
        public const int GreenForestUnlocked = 1, RainbowForestUnlocked = 2, StarSeaCaveUnlocked = 3;

        public static void Setup()
        {
            FishingJob.Setup();
            // Carp goes to green forest and Eel to rainbow forest, while the old boot keeps the
            // theme its asset starts with.
            Rows.Set(FishingJob.Carp, "_themeType", LevelThemeType.GreenForest);
            Rows.Set(FishingJob.Eel, "_themeType", LevelThemeType.RainbowForest);
            // The theme unlocks: $0001 green forest (unlocked), $0002 rainbow forest (unlocked), $0003 star sea cave (locked).
            if (Manager.TryGet(out GlobalVariableHandler old)) Object.DestroyImmediate(old.gameObject);
            Player.Setup.Prefab("GlobalVariableManager", go => Rows.Set(go.AddComponent<GlobalVariableHandler>(), "_metadata", Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables", "_bundle",
                new[] { GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, true), GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, true), GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false) })));
            GlobalVariable.Reset();

            var root = Player.Setup.Obj("FishList", null);
            // The root is kept inactive while its children and fields are wired, so no component
            // on it wakes with its references still empty. It is switched on only once Area and
            // List are linked.
            root.SetActive(false);
            var category = Player.Setup.Obj("Categories", root.transform);
            var categoryView = category.AddComponent<CategoryUIView>();
            Player.Setup.Fill(categoryView, 2);
            Categories = UIJobs.Add<FishCategoryUIViewModel>(category, "<_view>k__BackingField", categoryView, "_itemViewPrefab", Player.Setup.Prefab("FishCategoryItem", go =>
            {
                var item = (CategoryItemUIView)Player.Setup.Fill(go.AddComponent<CategoryItemUIView>(), 2);
                Player.Setup.Fill(UIJobs.Add<FishCategoryItemUIViewModel>(go, "<_view>k__BackingField", item), 2);
            }).GetComponent<CategoryItemUIView>());
            var list = Player.Setup.Obj("Fish", root.transform);
            var listView = list.AddComponent<FancyScrollUIView>();
            Rows.Set(listView, "_itemPrefab", Player.Setup.Prefab("FishListItem", go =>
            {
                var cell = (FancyScrollItemUIView)Player.Setup.Fill(go.AddComponent<FancyScrollItemUIView>(), 3);
                Player.Setup.Fill(UIJobs.Add<FishListItemUIViewModel>(go, "<_view>k__BackingField", cell), 3);
                var slot = go.GetComponentInChildren<TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem.ItemSlotUIView>(true);
                Rows.Set(slot, "_tooltipParentLayoutView", UIJobs.Child(slot.gameObject, "Tooltip").AddComponent<UnityEngine.UI.VerticalLayoutGroup>());
            }).GetComponent<FancyScrollItemUIView>());
            Player.Setup.Fill(listView, 3);
            List = UIJobs.Add<FishListUIViewModel>(list, "<_view>k__BackingField", listView);
            var header = Player.Setup.Add<FishDetailHeaderUIViewModel>(root.transform, "Header");
            var info = Player.Setup.Add<FishDetailInfoUIViewModel>(root.transform, "Info");
            // Each category model gets a localized popup text keyed by its theme's name, and only
            // the first one, Unknown, is flagged as the all category.
            Category Model(LevelThemeType theme, bool all = false) => new Category { ThemeType = theme, IsAllType = all, PopupText = new UnityEngine.Localization.LocalizedString("UI", theme.ToString()) };
            Area = UIJobs.Add<FishListAreaUIViewModel>(root, "_categoryItemModels", new List<Category> { Model(LevelThemeType.Unknown, true), Model(LevelThemeType.GreenForest),
                    Model(LevelThemeType.RainbowForest), Model(LevelThemeType.StarSeaCave) },
                "_greenForestThemeUnlocked", GreenForestUnlocked, "_rainbowForestThemeUnlocked", RainbowForestUnlocked, "_starSeaCaveThemeUnlocked", StarSeaCaveUnlocked,
                "_categoryView", categoryView, "_fishCategoryViewModel", Categories, "_fishListView", listView, "_fishListViewModel", List,
                "_fishDetailHeaderViewModel", header, "_fishDetailInfoViewModel", info);
            // This back-reference is set only after the area exists, because the area is itself
            // built holding List.
            Rows.Set(List, "_fishListAreaUIViewModel", Area);
            root.SetActive(true);
            PlayerLoopRunner.RunFrames(2);
        }

        /// <summary>
        /// Reports the selected category model and its all flag, the number of category models, the
        /// list's row count, and the text of the first TextMeshPro label under Header.
        /// </summary>
        public static string Shown() =>
            $"category {Categories.Models[Categories.Index].ThemeType}{(Categories.Models[Categories.Index].IsAllType ? " (all)" : "")} of {Categories.Models.Count}, " +
            $"{List.ItemCount} rows, detail {Area.transform.Find("Header").GetComponentInChildren<TextMeshProUGUI>().text}";

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            TalviNex.Time.TimeManager.SetCurrentHourAndMinute(12, 0);
            // Six casts without bait at noon record catches, which the list then draws its rows
            // from.
            output.WriteLine("caught at noon: " + string.Join(", ", Enumerable.Range(0, 6).Select(_ => FishingJob.Cast(Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo.None))));
            Area.OnOpen();
            // This is printed before any frame runs, to show that OnOpen alone does not fill the
            // rows.
            output.WriteLine($"opened, same frame: {List.ItemCount} rows");
            PlayerLoopRunner.RunFrames(2);
            output.WriteLine("next frame: " + Shown());
            for (int i = 0; i < 3; i++)
            {
                // The input context is null, and two frames follow so the list has refilled before
                // it is read.
                Area.ChangeThemeCategoryInputPerformed(null);
                PlayerLoopRunner.RunFrames(2);
                output.WriteLine("theme key: " + Shown());
            }
            return 0;
        }
    }
}
