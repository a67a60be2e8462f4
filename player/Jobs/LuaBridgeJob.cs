// The dialogue's Lua bridge. CustomDialogueLuaFunctions registers every [LuaMethod] of the game with
// the Dialogue System's Lua as it wakes, then dialogue-side Lua calls the *LuaFunctions: stats and achievements, the equipped vehicle,
// the last delivery's result, dropping allowed (a quest's notice board check is registered too; job noticeboard calls it).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameplayIngredients;
using PixelCrushers.DialogueSystem;
using TalviNex.StatsAndAchievement;
using UnityEngine;

namespace TalviNex.Player
{
    public static class LuaBridgeJob
    {
        public static List<string> Run()
        {
            ItemsJob.Setup();
            PlayerPrefs.DeleteAll();
            new GameObject("Dialogue Manager").AddComponent<CustomDialogueLuaFunctions>();
            var functions = LuaUtility.FindAllLuaFunction(false);
            var lines = new List<string> { $"registered {functions.Count} Lua functions, among them {string.Join(", ", new[] { "AdjustUserIntStat", "IsAnyVehicleEquipped", "DeliveryResult", "SetDropAllowed", "CheckQuestIsPosted" }.Where(k => functions.Any(f => f.key == k)))}" };
            string Run(string code) => Lua.Run(code).AsString;
            string Ask(string call) => Run($"return tostring({call})");
            lines.Add($"stat: {Run("AdjustUserIntStat(\"STAT_CANDY_DELIVERY_COUNT\", 2); AdjustUserIntStat(\"STAT_CANDY_DELIVERY_COUNT\", 3); return GetUserIntStat(\"STAT_CANDY_DELIVERY_COUNT\")")} " +
                $"(manager {Manager.Get<StatsAndAchievementManager>().GetIntStat("STAT_CANDY_DELIVERY_COUNT")})");
            lines.Add($"achievement before {Ask("CheckUserAchievementAchieved(\"ACH_FIRST_DELIVERY\")")}, after {Run("UnlockUserAchievement(\"ACH_FIRST_DELIVERY\")") + Ask("CheckUserAchievementAchieved(\"ACH_FIRST_DELIVERY\")")}");
            lines.Add($"vehicle equipped {Ask("IsAnyVehicleEquipped()")}");
            DeliveryManager.PreviousDeliveryResult = true;
            lines.Add($"last delivery succeeded {Ask("DeliveryResult()")}");
            Run("SetDropAllowed(false)");
            lines.Add($"drop allowed after SetDropAllowed(false): {PlayerItemDropUtility.AllowDropInInventoryItem}");
            Run("SetDropAllowed(true)");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
