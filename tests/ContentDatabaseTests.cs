/*
 * Checks the content database end to end. Most facts run a named job through the Run helper and
 * search its printed report for expected lines. A few call a job's Setup first and then reach
 * private static methods by reflection, or drive the job's shared static state (Graph, Searcher,
 * Found) directly. The report lines cover table lookup by type, name and key; localized item
 * strings; price, currency and trading rules; reform variants; workbench stats and random box
 * weights; weighted cat actions and paths; prop loading; key bindings; and target search.
 */
using System.IO;
using System.Reflection;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Player;
using UnityEngine.Localization.Settings;
using Xunit;

namespace TalviNex.Tests
{
    public class ContentDatabaseTests
    {
        /// <summary>
        /// Runs the job with an empty argument array and an empty input reader. It fails the
        /// calling fact unless the job returns 0, then returns everything the job wrote, so each
        /// fact only searches for substrings.
        /// </summary>
        static string Run(string job)
        {
            var output = new StringWriter();
            Assert.Equal(0, Jobs.Run(job, new string[0], new StringReader(""), output));
            return output.ToString();
        }

        [Fact]
        public void ContentTablesAreFoundByTypeAndNameAndRowsByKey()
        {
            var text = Run("contenttables");
            // The trailing newline pins the end of the line. Without it, a type lookup that
            // wrongly returned the _Event table would still match, because that name starts with
            // the plain asset name.
            Assert.Contains("GetTable<ShopSellMultiplierTableAsset>(): ShopSellMultiplierTableAsset\n", text);
            Assert.Contains("(\"ShopSellMultiplierTableAsset_Event\"): ShopSellMultiplierTableAsset_Event", text);
            Assert.Contains("QueryUniqueKeyTable<ShopSellMultiplierRecord>: Anna, Bob", text);
            // A key with no row prints none instead of making the job fail, since Run would reject
            // a non-zero exit.
            Assert.Contains("Gem: 800, Iron: none", text);
            Assert.Contains("storage for Chest_Large: 24, for WoodenChest: 12", text);
            // The evaluator line must agree with the prices job, where Herb is bought for 50 and
            // scores 7 per item.
            Assert.Contains("IntrinsicValueEvaluator Herb: 40", text);
        }

        [Fact]
        public void GetTableByTypeSearchesTheAssetName()
        {
            ContentTablesJob.Setup();
            // GetTable is non-public and static, so it is fetched by reflection. The exact (Type,
            // string) parameter list selects this overload from any others with the same name.
            var getTable = typeof(ContentDatabaseHandler).GetMethod("GetTable", BindingFlags.Static | BindingFlags.NonPublic, new[] { typeof(System.Type), typeof(string) });
            // Asking by type plus a name returns the asset whose name matches, here the _Event
            // variant rather than the plain table of that type.
            var table = (ContentTableBase)getTable.Invoke(null, new object[] { typeof(ShopSellMultiplierTableAsset), "ShopSellMultiplierTableAsset_Event" });
            Assert.Equal("ShopSellMultiplierTableAsset_Event", table.name);
            // An unknown name yields null rather than falling back to the first table of the type.
            Assert.Null(getTable.Invoke(null, new object[] { typeof(ShopSellMultiplierTableAsset), "Missing" }));
        }

        [Fact]
        public void ItemNameAndDescriptionReadTheirOwnEntries()
        {
            // Both entries are added to the item string table before the lookups, keyed by the
            // item key with a _Name or _Description suffix.
            LocalizationSettings.StringDatabase.AddEntry(StringTableResources.TABLE_ITEM, "Gem_Name", "Gem");
            LocalizationSettings.StringDatabase.AddEntry(StringTableResources.TABLE_ITEM, "Gem_Description", "A shining stone");
            // The local helper invokes the named non-public static method with the key "Gem" and
            // null as its second argument, then casts the result to string.
            string Call(string name) => (string)typeof(StringTableResources).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { "Gem", null });
            // The two methods must each read their own suffix; if they were swapped, each assert
            // would get the other text.
            Assert.Equal("Gem", Call("GetItemName"));
            Assert.Equal("A shining stone", Call("GetItemDescription"));
        }

        [Fact]
        public void PricesMultipliersAndTradingScoresFollowTheirRules()
        {
            var text = Run("prices");
            // Sell prices are the buy price times the seller's multiplier: Gem 1000 × 0.8 = 800,
            // and Herb 50 × 0.6 = 30. Bob's lower multiplier of 0.5 is printed but not applied
            // here.
            Assert.Contains("Gem: buy 1000, Anna's sell multiplier 0.8, sell 800, Bob's multiplier 0.5", text);
            Assert.Contains("Herb: buy 50, Anna's sell multiplier 0.6, sell 30,", text);
            // Only the buy price of Shell is pinned; the rest of its line is left free.
            Assert.Contains("Shell: buy 25,", text);
            Assert.Contains("Anna's currency: WitchMoney; Gem costs 800 Money, Herb sells to Anna for 6 WitchMoney, Shell costs 4 Ritoring and sells for 15 WitchMoney", text);
            // Shell scores 0 because it has no intrinsic value, while Herb and Gem score 7 and 10
            // per item toward Anna's 100-point offer.
            Assert.Contains("Anna offers Gem for 100 points; each Herb gives 7, Gem 10, Shell (no intrinsic value) 0", text);
        }

        [Fact]
        public void ReformTablesLeadVariantsToTheirSourceRow()
        {
            var text = Run("reform");
            // Key 999 is absent from the table, so it must print registered False. Key 101 is a
            // source row, and 102 is a variant that leads back to one.
            Assert.Contains("colour: ingredient Dye for Furniture; 101 source True, 102 source False, 999 registered False", text);
            Assert.Contains("colour 102: source Chair needs 2, variations 102 Red, 103 Blue", text);
            Assert.Contains("broomstick: ingredient Feather for Broomstick; keys 201, 202; 202 source Oak Broom, variations 202 Speedy", text);
        }

        [Fact]
        public void WorkbenchStatsAndRandomBoxWeights()
        {
            var text = Run("workbench");
            Assert.Contains("JuicerProp: 착즙기 level 2, quantity 3, speed 1.5, high speed True, extra operation True, accelerator 3", text);
            Assert.Contains("PotProp: 마녀 솥 level 1, quantity 5, speed 1, high speed False, extra operation False, accelerator none", text);
            Assert.Contains("BrokenProp: no workbench stats", text);
            // The random box is sampled, so the Rare lamp count is checked as a range from 80 to
            // 119 rather than as an exact number.
            Assert.Matches(@"Lamp \(Rare\) (8\d|9\d|10\d|11\d),", text);
        }

        [Fact]
        public void CatActionsFollowMergedWeightsAndPathsRunThroughTheGraph()
        {
            var text = Run("catdata");
            // A thousand weighted picks vary from run to run, so regex ranges are used. After Up,
            // each A action must land in 100–199 and each B action in 300–399, close to a 1:3
            // split.
            Assert.Matches(@"after Up, 1000 picks: Lie_A 1\d\d, Lie_B 3\d\d, Walk_A 1\d\d, Walk_B 3\d\d\n", text);
            // After Lie, the merged weights add Sleep actions whose counts are left free. Walk_A
            // stays in 100–199, and Walk_B rises to 400–499.
            Assert.Matches(@"after Lie, 1000 picks: Lie_A \d+, Lie_B \d+, Sleep_A \d+, Sleep_B \d+, Walk_A 1\d\d, Walk_B 4\d\d\n", text);
            // A path lists every action from start to end, so going from Sleep to Rest passes
            // through Lie, Up and Down.
            Assert.Contains("path Sleep -> Rest: Sleep > Lie > Up > Down > Rest; Run -> Sleep: Up > Lie > Sleep", text);
            Assert.Contains("unlocked cats: Milo, Nabi", text);
            Assert.Contains("zone B unlocked, cats: Milo, Coco, Nabi", text);
        }

        [Fact]
        public void CatPathBetweenUnconnectedActionsIsEmpty()
        {
            CatDataJob.Setup();
            // Casting 99 to CatAction gives a value that is not in the graph, so the path must
            // come back empty.
            Assert.Empty(CatDataJob.Graph.GetPath(Cat.CatActionDataAsset.CatAction.Sleep, (Cat.CatActionDataAsset.CatAction)99));
        }

        [Fact]
        public void PropDatabaseLoadsTheLabelledAssetsAndFindsThemByIdOrItem()
        {
            var text = Run("props");
            // Three labelled assets load, and the report lists them apart: two props and one space
            // material.
            Assert.Contains("loaded: 3 assets, props Chair01, Stool01, space materials Floor01", text);
            Assert.Contains("Chair01: main category furniture, theme forest rarity ratio 0.25, after Left comes Back, before Front Back", text);
            // A second fetch of the same sprite must give the same object, and a space material
            // asked for as PropData must not be found.
            Assert.Contains("Chair01 Left sprite: loaded, same on the next fetch: True, Floor01 as PropData: False", text);
            Assert.Contains("item with PropID Stool01: Stool01; item without: False", text);
        }

        [Fact]
        public void KeyBindingAndPresetTablesListTheirEntries()
        {
            var text = Run("keybinding");
            Assert.Contains("allowed controls: <Keyboard>/*, <Gamepad>/*; common groups: 1", text);
            Assert.Contains("common: Rebind (setting False) Interact on <Keyboard>/e -> Interact, Talk", text);
            // The newline after Pause means ReadOnly's binding leads to that one action only.
            Assert.Contains("group: ReadOnly (setting False) Menu on <Keyboard>/escape -> Pause\n", text);
            Assert.Contains("group: InputPreset (setting True)", text);
            Assert.Contains("preset: Interact -> default", text);
        }

        [Fact]
        public void TargetSearchFindsTargetsInTheConeOrCloseByAndInLineOfSight()
        {
            var text = Run("targetsearch");
            // The newline closes the list, so no third target may be found while the wall blocks
            // the view.
            Assert.Contains("in sight: Slime (Small, Basic), Fox (Medium, Unique)\n", text);
            Assert.Contains("wall gone, searcher moved up: Slime (Small, Basic), Golem (Large, Basic), Bird (Small, Basic)\n", text);
            // After the search stops, no targets remain found.
            Assert.Contains("stopped: 0 targets", text);
        }

        [Fact]
        public void ASearchStartedByHandStartsAgainAfterTheSearcherIsDeactivatedAndReactivated()
        {
            TargetSearchJob.Setup();
            var searcher = TargetSearchJob.Searcher;
            // Turns off the automatic start on enable, so after the reactivation below only the
            // explicit StartSearching call can restart the search.
            Rows.Set(searcher, "_isStartSearchingOnEnable", false);
            searcher.StopSearching();
            searcher.StartSearching();
            // The deactivate and reactivate cycle sits between a manual start and a second manual
            // start; the fact checks that the second start still works.
            searcher.gameObject.SetActive(false);
            searcher.gameObject.SetActive(true);
            // Clears anything left from earlier searches, so only what the restarted search finds
            // is compared.
            TargetSearchJob.Found.Clear();
            searcher.StartSearching();
            // Advances the player loop by half a second so the restarted search has time to run
            // before Found is read.
            UnityEngine.PlayerLoopRunner.RunSeconds(0.5f);
            // The expected order matches the in-sight line of the targetsearch job before the wall
            // is removed.
            Assert.Equal(new[] { "Slime (Small, Basic)", "Fox (Medium, Unique)" }, TargetSearchJob.Found);
        }

        [Fact]
        public void ItemNamesComeFromTheItemTableByAssetName()
        {
            var text = Run("itemnames");
            // The asset name Gem#2 still reads the entry Gem_Name, so the suffix after # is not
            // part of the key.
            Assert.Contains("Gem#2: entry Gem_Name, name 'Gem', description 'A shining stone'", text);
            Assert.Contains("Shell: 'SeaShell'; Missing: none", text);
        }
    }
}
