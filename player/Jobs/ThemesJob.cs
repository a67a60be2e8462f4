// Level themes and their progress rewards. Each theme asset lists rewards by category and percentage;
// a candy sells for its theme's candy multiplier (never under 1) once the theme's "<theme>-candy-60" reward is reached
// through the candy pages' task ranks, and the reward's received state is a bool variable the Lua commands set.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Exchange;
using PixelCrushers.DialogueSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.LevelTheme;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Static harness: Setup builds the inventory, price rules, global and static variables, candy
    /// pages, themes and Lua functions in one pass; Run raises task scores in order and prints
    /// prices, progress and reward states.
    /// </summary>
    public static class ThemesJob
    {
        /// <summary>
        /// Filled by Setup and keyed by candy name; Run raises scores through it, and those scores
        /// drive reward progress.
        /// </summary>
        public static readonly Dictionary<string, EncyclopediaTask> Tasks = new Dictionary<string, EncyclopediaTask>();

        /// <summary>
        /// The category is stored as an int, and receivedVariable is the number of the global
        /// variable that holds the reward's received flag.
        /// </summary>
        static LevelThemeReward Reward(string id, Encyclopedia.DataType category, float percentage, int receivedVariable) =>
            Rows.Make<LevelThemeReward>("ID", id, "CategoryType", (int)category, "Percentage", percentage, "ReceivedStateVariable", receivedVariable,
                "NameString", new UnityEngine.Localization.LocalizedString());

        /// <summary>Two candies (Green Forest, Rainbow Forest), each with a candy page whose task has four tiers; Green Forest sells
        /// candy at x1.5 and Rainbow Forest at x0.5 once their candy-60 rewards are reached (received states in $0004, $0005, task scores in $0006, $0007).</summary>
        public static void Setup()
        {
            // The manager is cleared first, so calling Setup again does not register the category
            // or items twice.
            InventorySystemManager.Clear();
            var candy = ItemCategory.Create("Candy");
            // Each currency is named after its alias and numbered by the alias's value.
            object Info(CurrencyAlias alias) => Rows.Make<CurrencyInfo>("Currency", Currency.Create(alias.ToString(), (uint)alias));
            // The candy rule acts only on the Candy category, and the table lists it ahead of the
            // intrinsic value rule.
            var rule = new CandySalePriceRule();
            Rows.Set(rule, "_filteredCategory", candy);
            Rows.Database(
                Rows.Asset<ItemPriceRuleTableAsset>("ItemPriceRuleTableAsset", "_itemPriceRules", new object[] { rule, new IntrinsicValuePriceRule() }),
                Rows.Asset<ItemPriceTableAsset>("ItemPriceTableAsset", "_priceInfos", new object[0]),
                Rows.Asset<IntrinsicValueDataTable>("IntrinsicValueDataTable", "ValuableItemCategory", candy, "_records", new object[] {
                    Rows.Make<IntrinsicValueDataRecord>("ID", "BerryCandy", "Value", 100), Rows.Make<IntrinsicValueDataRecord>("ID", "RainbowCandy", "Value", 100) }),
                Rows.Asset<CurrencyInfoTableAsset>("CurrencyInfoTableAsset", "_fields", new[] { Info(CurrencyAlias.WitchMoney), Info(CurrencyAlias.Money) }));
            // The variables exist before the assets and tasks that refer to them by number.
            GlobalVariablesJob.Setup(GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false), GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false),
                GlobalVariablesJob.Variable(GlobalVariableData.Type.Int, 0), GlobalVariablesJob.Variable(GlobalVariableData.Type.Int, 0),
                GlobalVariablesJob.Variable(GlobalVariableData.Type.String, ""), GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false));

            // The asset type is looked up by name in the game assembly through Boot.Game.
            var statics = ScriptableObject.CreateInstance(Boot.Game.GetType("TalviNex.StaticVariableAsset"));
            // The first S rank is kept in $0008, the S-rank tutorial's flag in $0009.
            Rows.Set(statics, "_savedFirstSRankVariableID", 8);
            Rows.Set(statics, "_alreadyPlaySRankTutorialVariableID", 9);
            Resources.Unregister("StaticVariables");
            Resources.Register("StaticVariables", statics);
            // The static _instance field is reset, so a cached instance from an earlier run is not
            // kept over the one just registered.
            Rows.Set(statics.GetType(), "_instance", null);
            TalviNex.Player.Setup.Notifications();

            var pages = new List<Object>();
            // Each tuple holds an item name, its theme and the global variable that stores its
            // task score.
            foreach (var (name, theme, scoreVariable) in new[] { ("BerryCandy", LevelThemeType.GreenForest, 6), ("RainbowCandy", LevelThemeType.RainbowForest, 7) })
            {
                var item = ItemDefinition.Create(name, candy);
                item.Attributes.SetAttribute(new Attribute<string>("IntrinsicValueKey", name));
                // The LevelTheme attribute ties each candy to a theme, and through it to that
                // theme's multiplier.
                item.Attributes.SetAttribute(new Attribute<LevelThemeType>("LevelTheme", theme));
                InventorySystemManager.RegisterItemDefinition(item);
                var page = Rows.Asset<RecipeInfo>(name, "_levelThemeType", theme, "_taskContainer", new TaskContainer<EncyclopediaTask>());
                // The goals 1 to 4 make four tiers; a score of 2, for example, meets the first
                // two.
                Tasks[name] = Rows.Asset<EncyclopediaTask>(name + "Task", "_parent", page, "_variableID", scoreVariable, "_goalScoresForEachTiers", new[] { 1, 2, 3, 4 });
                page.Container.Tasks.Add(Tasks[name]);
                pages.Add(page);
            }
            // Green Forest is first in this array, which is why Run reads LevelThemes[0] as Green
            // Forest.
            var themes = new object[]
            {
                Rows.Asset<LevelThemeAsset>("GreenForest", "_themeType", LevelThemeType.GreenForest, "_salesCandyValueMultiplier", 1.5f, "_rewards", new object[] {
                    Reward("greenforest-candy-60", Encyclopedia.DataType.Candy, 60f, 4), Reward("greenforest-candy-100", Encyclopedia.DataType.Candy, 100f, 0),
                    Reward("greenforest-creature-60", Encyclopedia.DataType.Creature, 60f, 0) }),
                Rows.Asset<LevelThemeAsset>("RainbowForest", "_themeType", LevelThemeType.RainbowForest, "_salesCandyValueMultiplier", 0.5f, "_rewards", new object[] {
                    Reward("rainbowforest-candy-60", Encyclopedia.DataType.Candy, 60f, 5) }),
            };
            // Only a Candy category is given, holding both pages.
            var content = Rows.Asset<EncyclopediaContentData>("Encyclopedia Content Data", "_contents", new[] {
                Rows.Make<EncyclopediaContentData.Category>("DataType", Encyclopedia.DataType.Candy, "Pages", pages.ToArray()) }, "_levelThemes", themes);
            Resources.Unregister("Encyclopedia Content Data");
            Resources.Register("Encyclopedia Content Data", content);
            // Reset runs after the new content is registered, so the encyclopedia reloads it, and
            // both pages are unlocked so they count toward progress.
            Encyclopedia.Reset();
            Encyclopedia.Unlock("BerryCandy");
            Encyclopedia.Unlock("RainbowCandy");
            // Every found Lua function whose key has the reward prefix is registered by that key
            // with a null target.
            foreach (var f in LuaUtility.FindAllLuaFunction(false).Where(f => f.key.StartsWith(LevelTheme.DialogueSystem.LevelThemeLuaCommands.LUA_REWARD_METHOD_PREFIX)))
                Lua.RegisterFunction(f.key, null, f.value);
        }

        /// <summary>
        /// The steps build on each other: scores only grow, and marking a reward received lasts for
        /// the rest of the run.
        /// </summary>
        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            // The rule table comes from the content database, and it prices both candies.
            var prices = ContentDatabaseHandler.GetTable<ItemPriceRuleTableAsset>(null);
            var green = Encyclopedia.ContentData.LevelThemes[0];
            // Gives the sale price of one unit in WitchMoney with a factor of 1.
            string Sell(string name) => $"{name} sells for {prices.GetSalePrice(InventorySystemManager.GetItemDefinition(name), CurrencyAlias.WitchMoney, 1f).Amount}";
            string Progress(LevelThemeType theme) => $"{Encyclopedia.GetThemeProgress(theme, Encyclopedia.DataType.Candy)}/{Encyclopedia.GetThemeProgressTotal(theme, Encyclopedia.DataType.Candy)}";
            lines.Add($"Green Forest candy rewards: {string.Join(", ", green.GetRewardsByCategory((int)Encyclopedia.DataType.Candy).Select(r => $"{r.ID} at {r.Percentage}%"))}; " +
                $"multipliers: Green Forest {green.SalesCandyValueMultiplier}, Rainbow Forest {Encyclopedia.ContentData.LevelThemes[1].SalesCandyValueMultiplier}");
            lines.Add($"no candy research: {Sell("BerryCandy")}, {Sell("RainbowCandy")}");
            // Berry goes to 2, then 3 after the next +1; Rainbow jumps straight to 4, its last
            // tier.
            Tasks["BerryCandy"].AddScore(2);
            lines.Add($"berry candy task tier 2 ({Progress(LevelThemeType.GreenForest)}): reached {Encyclopedia.IsThemeRewardReachedByID("greenforest-candy-60")}; {Sell("BerryCandy")}");
            Tasks["BerryCandy"].AddScore(1);
            Tasks["RainbowCandy"].AddScore(4);
            lines.Add($"tiers 3 and 4 ({Progress(LevelThemeType.GreenForest)}, {Progress(LevelThemeType.RainbowForest)}): reached {Encyclopedia.IsThemeRewardReachedByID("greenforest-candy-60")}, " +
                $"{Encyclopedia.IsThemeRewardReachedByID("rainbowforest-candy-60")}; {Sell("BerryCandy")}, {Sell("RainbowCandy")}");
            // The three Lua.Run calls run left to right: received before marking, then mark and
            // read back in one chunk, then the Rainbow Forest reward, which is never marked.
            lines.Add($"Lua: received {Lua.Run("return LevelThemeReward_IsReceived(\"greenforest-candy-60\")").AsBool}; marked, received " +
                $"{Lua.Run("LevelThemeReward_MarkReceived(\"greenforest-candy-60\"); return LevelThemeReward_IsReceived(\"greenforest-candy-60\")").AsBool}; " +
                $"rainbow received {Lua.Run("return LevelThemeReward_IsReceived(\"rainbowforest-candy-60\")").AsBool}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
