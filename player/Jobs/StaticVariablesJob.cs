// StaticVariable hands out the settings asset's values (notification texts, coin icons) and reads and writes
// the global variables the asset names (the first S rank's ID, whether its tutorial ran).
using System.Collections.Generic;
using System.IO;
using GameplayIngredients;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex.Player
{
    public static class StaticVariablesJob
    {
        /// <summary>
        /// Builds the settings asset, registers it under Resources as "StaticVariables", boots with
        /// no scene, gives the global-variable handler two variables, and returns the lines read
        /// back through StaticVariable.
        /// </summary>
        public static List<string> Run()
        {
            // The "RankUp" entry in the "Notifications" table is registered before the asset's
            // LocalizedString points at it, so GetLocalizedString below returns "Rank up!".
            LocalizationSettings.RegisterString("Notifications", "RankUp", "Rank up!");
            // The asset's type is looked up by name in Boot.Game's assembly.
            var asset = ScriptableObject.CreateInstance(Boot.Game.GetType("TalviNex.StaticVariableAsset"));
            asset.name = "StaticVariables";
            Rows.Set(asset, "_rankUpNotificationSuperscript", new LocalizedString("Notifications", "RankUp"));
            Rows.Set(asset, "_normalCoinIcon", Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero));
            // These IDs follow the metadata list set at 127 in order: ID 1 is the Boolean entry,
            // used for the tutorial flag, and ID 2 is the String entry, used for the first S rank.
            Rows.Set(asset, "_savedFirstSRankVariableID", 2);
            Rows.Set(asset, "_alreadyPlaySRankTutorialVariableID", 1);
            // Removing any "StaticVariables" asset registered earlier makes StaticVariable read
            // this new one.
            Resources.Unregister("StaticVariables");
            Resources.Register("StaticVariables", asset);
            Boot.Start(null, null);
            // Wraps an initial value as metadata with Use switched on.
            GlobalVariableMetadata Variable(GlobalVariableData data) => new GlobalVariableMetadata { Use = true, InitialValue = data };
            Rows.Set(Manager.Get<GlobalVariableHandler>(), "_metadata", Rows.Asset<GlobalVariableMetadataBundle>("GlobalVariables", "_bundle", new object[] {
                Variable(new GlobalVariableData { ValueType = GlobalVariableData.Type.Boolean, BoolValue = false }),
                Variable(new GlobalVariableData { ValueType = GlobalVariableData.Type.String, StringValue = "" }) }));
            // Reset runs only once the handler has its two entries, so the values it sets up come
            // from those entries.
            GlobalVariable.Reset();

            // The "before" values come from the initial data: an empty ID and a false flag.
            var lines = new List<string> { $"rank up text: {StaticVariable.RankUpNotificationSuperscript.GetLocalizedString()}; coin icon: {(StaticVariable.NormalCoinIcon ? "set" : "none")}",
                $"before: first S rank '{StaticVariable.FirstSRankID}', tutorial played {StaticVariable.AlreadyPlaySRankTutorial}" };
            StaticVariable.FirstSRankID = "Potion_Sunrise";
            StaticVariable.AlreadyPlaySRankTutorial = true;
            lines.Add($"after: first S rank '{StaticVariable.FirstSRankID}', tutorial played {StaticVariable.AlreadyPlaySRankTutorial}; variables #1 {GlobalVariable.Get(1)}, #2 {GlobalVariable.Get(2)}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
