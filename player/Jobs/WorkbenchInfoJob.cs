// The workbench item's detail (WorkbenchItemInfoUIView beside ItemInfoUIView): showing an item opens
// the additional views that accept its category; a workbench item shows its prop's theme and category and its level and
// trait options from the workbench table, and the view hides again for an item of another category.
using System.IO;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Workbench;
using TalviNex.GridBuildingSystem;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class WorkbenchInfoJob
    {
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // Clearing first keeps props registered by earlier jobs out of this one.
            Addressables.Clear();
            // The prop's SubCategoryGUID "kneaders" and ThemeGuid "bakery" must match GUIDs in the
            // grid building table below, or its category and theme have no localized names.
            Addressables.Register("Kneader", Rows.Asset<PropData>("Kneader", "ID", "Kneader", "SubCategoryGUID", "kneaders", "ThemeGuid", "bakery", "Tiles", new object[0]),
                PropDatabase.PROP_ADDRESSABLE_LABEL_NAME);
            // These strings back the LocalizedString keys given in the grid building table.
            LocalizationSettings.RegisterString("GridBuilding", "Theme.Bakery", "Bakery");
            LocalizationSettings.RegisterString("GridBuilding", "Kneaders", "Kneaders");
            Rows.Database(
                Rows.Asset<GridBuildingInfoTableAsset>("GridBuildingInfoTableAsset",
                    "_mainCategoryFields", new object[] { Rows.Make<GridBuildingMainCategoryInfo>("GUID", "crafters") },
                    "_subCategoryFields", new object[] { Rows.Make<GridBuildingSubCategoryInfo>("GUID", "kneaders", "MainCategoryGUID", "crafters", "<LocalizedName>k__BackingField", new LocalizedString("GridBuilding", "Kneaders")) },
                    "_themeFields", new SerializableDictionary<string, GridBuildingThemeInfo>(),
                    "_newThemeFields", new object[] { Rows.Make<GridBuildingThemeInfo>("GUID", "bakery", "<LocalizedName>k__BackingField", new LocalizedString("GridBuilding", "Theme.Bakery")) }),
                Rows.Asset<WorkbenchTableAsset>("WorkbenchTableAsset", "_keys", new object[] { "Kneader" }, "_values", new object[] {
                    Rows.Make<WorkbenchTableAsset.Column>("Key", "Kneader", "StatsKey", "Kneader_Lv3") }),
                Rows.Asset<WorkbenchStatsTableAsset>("WorkbenchStatsTableAsset", "_values", new object[] {
                    Rows.Make<WorkbenchStatsTableAsset.Column>("Key", "Kneader_Lv3", "Metadata", Rows.Make<WorkbenchStatsMetadata>("DisplayLevel", 3, "Type", WorkbenchStatsMetadata.TraitType.HighSpeed),
                        "Data", Rows.Make<KneaderWorkbenchStatsData>("MaxCraftingQuantity", 4)) }),
                Rows.Asset<WorkbenchAcceleratorTableAsset>("WorkbenchAcceleratorTableAsset", "_values", new object[0]));

            var workbenches = ItemCategory.Create("Workbench");
            var kneader = ItemDefinition.Create("Kneader", workbenches);
            // The PropID attribute ties the item to the "Kneader" prop registered above, which is
            // how the view finds its theme, category and stats.
            kneader.SetAttribute(new Attribute<string>("PropID", "Kneader"));
            // Rye is in Food, a category the workbench view does not allow, so it checks the hide
            // path.
            var bread = ItemDefinition.Create("Rye", ItemCategory.Create("Food"));

            var panel = new GameObject("ItemDetail", typeof(RectTransform));
            panel.SetActive(false);
            var info = (ItemInfoUIView)Player.Setup.Fill(UIJobs.Child(panel, "ItemInfo").AddComponent<ItemInfoUIView>(), 2);
            // Only the Workbench category is allowed, so the view should open for the kneader and
            // stay hidden for Rye.
            var workbench = (WorkbenchItemInfoUIView)Player.Setup.Fill(UIJobs.Add<WorkbenchItemInfoUIView>(UIJobs.Child(panel, "WorkbenchInfo"), "_allowItemCategories", new[] { workbenches }), 1);
            panel.SetActive(true);
            // One frame lets the newly active views run Start before any content is set.
            PlayerLoopRunner.RunFrames(1);

            string Text(string field) => ((TextMeshProUGUI)Player.Setup.Get(workbench, field)).text;
            bool On(string field) => ((GameObject)Player.Setup.Get(workbench, field)).activeSelf;
            // When the view's object is inactive, only "no workbench info" is printed and its text
            // fields are not read.
            string Detail() => workbench.gameObject.activeSelf
                ? $"workbench info: {Text("_themeTextView")} / {Text("_categoryTextView")}, {Text("_levelTextView")}, high speed {On("_highSpeedOptionView")}, more per batch {On("_highQuantityOptionView")}, no options {On("_noOptionsView")}"
                : "no workbench info";
            // Setting content on the item info view is what drives the additional workbench view;
            // the workbench view is never called directly here.
            info.SetContent(kneader);
            output.WriteLine($"Kneader: {Detail()}");
            info.SetContent(bread);
            output.WriteLine($"Rye: {Detail()}");
            return 0;
        }
    }
}
