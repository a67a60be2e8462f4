// Store hooks: the store UI controller on the default root UI finds Anna's merchant object through
// her story data ("StoryData_Anna") and the player's through the Player tag; the refresh-catalogue action (one merchant
// by actor name) and the refresh-store action (every merchant) restock her goods when her restock condition holds; the
// dialogue's Lua GetAllItemCountByMerchant counts her goods and RefreshCatalogStock restocks her "Goods" selector.
using System.IO;
using System.Linq;
using GameplayIngredients;
using PixelCrushers.DialogueSystem;
using UnityEngine;

namespace TalviNex.Player
{
    public static class StoreActionsJob
    {
        public static Callable RefreshAnna, RefreshUnknown, RefreshAll;

        /// <summary><paramref name="build"/>: the rest of the store UI's prefab (the store job's screen).</summary>
        public static void Setup(System.Action<GameObject> build = null)
        {
            MerchantJob.Setup();
            var database = ScriptableObject.CreateInstance<DialogueDatabase>();
            database.actors.Add(new Actor(1, "Anna"));
            DialogueManager.databaseManager.defaultDatabase = database;
            DialogueManager.ResetDatabase();
            MerchantJob.Anna.transform.SetParent(new GameObject("StoryData_Anna").transform);
            MerchantJob.Witch.gameObject.tag = "Player";
            var store = TalviNex.Player.Setup.Prefab("StoreUI", go => { UIJobs.Add<StoreUIController>(go, "_canvas", go.AddComponent<Canvas>(), "_currencies", new[] { MerchantJob.WitchMoney }); build?.Invoke(go); });
            var root = new GameObject("DefaultUI");
            root.SetActive(false);
            UIJobs.Add<RootUI>(root, "_id", "DefaultUI", "_uiTemplates", new[] { Rows.Make(Rows.Nested(typeof(RootUI), "UITemplate"), "Id", "Store", "Prefab", store) });
            root.SetActive(true);
            RefreshAnna = EffectActionsJob.Wired<RefreshCatalogAction>("_actorName", "Anna", "_refreshStock", true);
            RefreshUnknown = EffectActionsJob.Wired<RefreshCatalogAction>("_actorName", "Bram", "_refreshStock", true);
            RefreshAll = EffectActionsJob.Wired<RefreshStoreAction>("_refreshStock", true);
            PlayerLoopRunner.RunFrames(1);
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine(MerchantJob.Buy(PricesJob.Herb, 4) + $", {MerchantJob.Buy(PricesJob.Gem, 1)} -> stock {MerchantJob.Stock()}");
            Callable.Call(RefreshUnknown);
            output.WriteLine($"refresh Bram's catalogue (no such actor): stock {MerchantJob.Stock()}");
            DialogueLua.SetVariable("AnnaRestock", false);
            Callable.Call(RefreshAnna);
            output.WriteLine($"refresh Anna's catalogue, restock condition false: stock {MerchantJob.Stock()}");
            DialogueLua.SetVariable("AnnaRestock", true);
            Callable.Call(RefreshAnna);
            output.WriteLine($"refresh Anna's catalogue, restock condition true: stock {MerchantJob.Stock()}");
            output.WriteLine(MerchantJob.Buy(PricesJob.Herb, 5) + $" -> stock {MerchantJob.Stock()}");
            Callable.Call(RefreshAll);
            output.WriteLine($"refresh the whole store: stock {MerchantJob.Stock()}");
            // The dialogue's Lua functions, as the scene's dialogue manager registers them.
            new GameObject("Dialogue Manager").AddComponent<CustomDialogueLuaFunctions>();
            output.WriteLine(MerchantJob.Buy(PricesJob.Herb, 3) + $": Lua GetAllItemCountByMerchant(Anna) {Lua.Run("return GetAllItemCountByMerchant(\"Anna\")").AsInt}");
            Lua.Run("RefreshCatalogStock(\"Anna\", \"Goods\")");
            output.WriteLine($"Lua RefreshCatalogStock(Anna, Goods): stock {MerchantJob.Stock()}, count {Lua.Run("return GetAllItemCountByMerchant(\"Anna\")").AsInt}");
            return 0;
        }
    }
}
