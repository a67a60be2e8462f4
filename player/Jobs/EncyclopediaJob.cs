// Fill the encyclopedia. A creature page is unlocked and counted up, its task scored through the tiers to S
// (rank-ups, the first S rank, the S-rank achievement), the Green Forest theme's creature rewards are reached and
// claimed through their Lua commands, recipes are unlocked from Lua (a consumable with its use count), and the pages'
// state is saved and loaded back.
// `encyclopedia srank`: the Slime page reaches the first S rank and the session is saved, then loaded through
// SavedGameLoader; the tutorial level's SRankTutorialPlayChecker (the S rank tutorial not played yet) sends the rank-up
// notice to the large centre, marks the page's tier-up animation and makes it the latest page; then keys or `dump`.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameplayIngredients;
using PixelCrushers.DialogueSystem;
using TalviNex.LevelTheme;
using TalviNex.StatsAndAchievement;
using UnityEngine;

namespace TalviNex.Player
{
    public static class EncyclopediaJob
    {
        public static EncyclopediaTask SlimeTask;

        internal static T Page<T>(string name, LevelThemeType theme, int unlockCountVariable, int maxUnlockCount, params object[] fields) where T : EncyclopediaInfo
        {
            var page = Rows.Asset<T>(name, fields);
            Rows.Set(page, "_levelThemeType", theme);
            Rows.Set(page, "_unlockCountVariableId", unlockCountVariable);
            Rows.Set(page, "_maxUnlockCount", maxUnlockCount);
            Rows.Set(page, "_taskContainer", new TaskContainer<EncyclopediaTask>());
            return page;
        }

        static object Category(Encyclopedia.DataType type, params Object[] pages) =>
            Rows.Make<EncyclopediaContentData.Category>("DataType", type, "Pages", pages);

        static LevelThemeReward Reward(string id, float percentage, int receivedVariable) =>
            Rows.Make<LevelThemeReward>("ID", id, "CategoryType", (int)Encyclopedia.DataType.Creature, "Percentage", percentage,
                "ReceivedStateVariable", receivedVariable, "NameString", new UnityEngine.Localization.LocalizedString());

        /// <summary>Green Forest: the creature Slime (unlock count in $0004, at most 3; one task scored in $0005, goals 1/3/5/8),
        /// the potion recipe HealPotion and the consumable SpeedPotion; Rainbow Forest: the creature Bat and the candy RainbowCandy.
        /// The categories stand in the book's tab order: Creature, Consumable, Candy, and Potion (the tab hidden until a recipe is used) last. The theme's creature
        /// rewards at 60% and 100% keep their received state in $0006 and $0007; the first S rank's ID is $0008, the S rank tutorial played $0009.</summary>
        public static void Setup()
        {
            GlobalVariablesJob.Setup(GlobalVariablesJob.Variable(GlobalVariableData.Type.Int, 0), GlobalVariablesJob.Variable(GlobalVariableData.Type.Int, 0),
                GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false), GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false),
                GlobalVariablesJob.Variable(GlobalVariableData.Type.String, ""), GlobalVariablesJob.Variable(GlobalVariableData.Type.Boolean, false));
            PlayerPrefs.DeleteAll();
            var statics = ScriptableObject.CreateInstance(Boot.Game.GetType("TalviNex.StaticVariableAsset"));
            Rows.Set(statics, "_savedFirstSRankVariableID", 8);
            Rows.Set(statics, "_alreadyPlaySRankTutorialVariableID", 9);
            Resources.Unregister("StaticVariables");
            Resources.Register("StaticVariables", statics);
            Rows.Set(statics.GetType(), "_instance", null);
            TalviNex.Player.Setup.Notifications();

            var slime = Page<CreatureInfo>("Slime", LevelThemeType.GreenForest, 4, 3, "ID", "Slime");
            var bat = Page<CreatureInfo>("Bat", LevelThemeType.RainbowForest, 0, 0, "ID", "Bat");
            var heal = Page<RecipeInfo>("HealPotion", LevelThemeType.GreenForest, 0, 0);
            var speed = Page<ConsumableRecipeInfo>("SpeedPotion", LevelThemeType.GreenForest, 0, 0);
            var candy = Page<RecipeInfo>("RainbowCandy", LevelThemeType.RainbowForest, 0, 0);
            SlimeTask = Rows.Asset<EncyclopediaTask>("CatchSlimes", "_parent", slime, "_variableID", 5, "_goalScoresForEachTiers", new[] { 1, 3, 5, 8 });
            slime.Container.Tasks.Add(SlimeTask);
            var greenForest = Rows.Asset<LevelThemeAsset>("GreenForest", "_themeType", LevelThemeType.GreenForest,
                "_rewards", new object[] { Reward("GF_Creature_60", 60f, 6), Reward("GF_Creature_100", 100f, 7) });
            var content = Rows.Asset<EncyclopediaContentData>("Encyclopedia Content Data", "_contents", new[] {
                Category(Encyclopedia.DataType.Creature, slime, bat), Category(Encyclopedia.DataType.Consumable, speed), Category(Encyclopedia.DataType.Candy, candy),
                Category(Encyclopedia.DataType.Potion, heal) },
                "_levelThemes", new object[] { greenForest });
            Resources.Unregister("Encyclopedia Content Data");
            Resources.Register("Encyclopedia Content Data", content);
            Encyclopedia.Reset();
            foreach (var f in LuaUtility.FindAllLuaFunction(false).Where(f => f.value.DeclaringType.Name == "EncyclopediaLuaMethods" || f.key.StartsWith(LevelTheme.DialogueSystem.LevelThemeLuaCommands.LUA_REWARD_METHOD_PREFIX)))
                Lua.RegisterFunction(f.key, null, f.value);
        }

        internal static string Page(string id)
        {
            var data = Encyclopedia.GetData(id);
            var page = $"{id}: {data.UnlockLevel}, count {data.Info.UnlockCount}, tier {Encyclopedia.GetTaskData(id).GetTierCharacter(Encyclopedia.GetTaskTier(id))}";
            return data.UseCount >= 0 ? page + $", uses {data.UseCount}" : page;
        }

        static string Theme() => $"Green Forest creatures {Encyclopedia.GetThemeProgress(LevelThemeType.GreenForest, Encyclopedia.DataType.Creature)}" +
            $"/{Encyclopedia.GetThemeProgressTotal(LevelThemeType.GreenForest, Encyclopedia.DataType.Creature)}, rewards reached: " +
            string.Join(" ", new[] { "GF_Creature_60", "GF_Creature_100" }.Where(Encyclopedia.IsThemeRewardReachedByID).DefaultIfEmpty("none"));

        public static List<string> Run()
        {
            Setup();
            var lines = new List<string>();
            var achievements = Manager.Get<StatsAndAchievementManager>();
            string Achieved() => string.Join(" ", new[] { "ACH_UNLOCK_ENCYCLOPEDIA_CREATURE_S_GREENFOREST", "ACH_UNLOCK_ALL_ENCYCLOPEDIA_GREENFOREST" }
                .Where(a => achievements.IsAchieved(a) == true).DefaultIfEmpty("none"));

            lines.Add($"unlock Slime: {Encyclopedia.UnlockOrCountUp("Slime")}; again: {Encyclopedia.UnlockOrCountUp("Slime")}; {Page("Slime")}");
            SlimeTask.AddScore(3);
            lines.Add($"Slime task +3: {Page("Slime")}; {Theme()}");
            lines.Add($"Lua: qualified {Lua.Run("return LevelThemeReward_IsQualified(\"GF_Creature_60\")").AsBool}, received {Lua.Run("return LevelThemeReward_IsReceived(\"GF_Creature_60\")").AsBool}; " +
                $"marked, received {Lua.Run("LevelThemeReward_MarkReceived(\"GF_Creature_60\"); return LevelThemeReward_IsReceived(\"GF_Creature_60\")").AsBool}");
            SlimeTask.AddScore(5);
            lines.Add($"Slime task +5: {Page("Slime")}; {Theme()}; first S rank '{StaticVariable.FirstSRankID}'; achievements: {Achieved()}");
            Lua.Run("UnlockRecipe(\"HealPotion\"); UnlockRecipeWithUseCount(\"SpeedPotion\", 3)");
            lines.Add($"recipes from Lua: {Page("HealPotion")}; {Page("SpeedPotion")}; unlocked creatures {Lua.Run("return GetUnlockedCreatureCount()").AsInt}; achievements: {Achieved()}");

            var saver = Object.FindObjectOfType<EncyclopediaSaver>();
            GlobalVariablesJob.Run(saver.Save());
            Encyclopedia.Reset();
            lines.Add($"after a reset: {Page("Slime")}; {Page("SpeedPotion")}");
            GlobalVariablesJob.Run(saver.Load());
            lines.Add($"loaded: {Page("Slime")}; {Page("HealPotion")}; {Page("SpeedPotion")}; {Page("Bat")}");
            return lines;
        }

        /// <summary>`encyclopedia srank`: the Slime page reaches the S rank (the first one) and the session is saved; the saved game
        /// is loaded back through SavedGameLoader, whose tutorial level holds the SRankTutorialPlayChecker; then keys from standard input.</summary>
        static int SRank(TextReader input, TextWriter output)
        {
            TitleScene.Assets();
            Setup();
            NotificationsJob.Presenters(Object.FindObjectOfType<NotificationCenter>());
            EncyclopediaBookJob.RankUpViewers();
            UnityEngine.SceneManagement.SceneManager.RegisterSceneBuilder("Tutorial", _ => new GameObject("SRankTutorial").AddComponent<SRankTutorialPlayChecker>());
            Encyclopedia.UnlockOrCountUp("Slime");
            SlimeTask.AddScore(8);
            PlayerLoopRunner.RunSeconds(8);
            output.WriteLine($"Slime task +8: {Page("Slime")}; first S rank '{StaticVariable.FirstSRankID}', S rank tutorial played {StaticVariable.AlreadyPlaySRankTutorial}");
            SaveJob.Load(SaveJob.SaveSession());
            PlayerLoopRunner.RunFrames(10);
            output.WriteLine($"loaded: Slime's tier-up animation {Encyclopedia.GetData("Slime").PlayTierUpAnimation}, latest page {Encyclopedia.LastUpdatedInfo?.name}");
            Program.Play(input, output);
            return 0;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            if (args.Length > 0 && args[0] == "srank") return SRank(input, output);
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
