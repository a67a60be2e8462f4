// Cap how much a merchant buys. Anna's purchase limit level comes from the dialogue's Lua
// (SetPurchaseLimitLevel, AddPurchaseLimitLevel, ResetPurchaseLimit, found through the store UI controller by her actor
// name); at level 1 her remaining WitchMoney cap refuses a sale past it, and the sales menu's indicator shows what is
// left whenever a sales slot takes the focus; her limit saver keeps the level and the remaining cap under her
// inventory saver's key and loads both back.
using System.Collections.Generic;
using System.IO;
using PixelCrushers.DialogueSystem;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Player
{
    public static class PurchaseLimitJob
    {
        public static PurchaseLimiterSaver Saver;
        public static SamplePurchaseLimitIndicatorView Indicator;
        public static ItemSalesPanel Sales;

        public static void Setup()
        {
            StoreActionsJob.Setup();
            SaveFunction.ResetAllCaches();
            // The store opened with Anna: the player's catalogue prices what he sells to her.
            MerchantJob.Witch.SetStoreMerchantName("Anna");
            // The dialogue manager's Lua functions (the game's [LuaMethod]s), as the scene's dialogue manager registers them.
            new GameObject("Dialogue Manager").AddComponent<CustomDialogueLuaFunctions>();
            var anna = MerchantJob.Anna.gameObject;
            var key = UIJobs.Add<Opsive.UltimateInventorySystem.SaveSystem.InventorySaver>(UIJobs.Child(anna, "Saver"), "m_Key", "Anna_Inventory");
            Saver = UIJobs.Add<PurchaseLimiterSaver>(anna, "_limiter", MerchantJob.Anna.PurchaseLimiter, "_saverForSaveKey", key);
            // The store's sales menu (its panel kept closed here) and the limit indicator beside it.
            var sales = new GameObject("Sales");
            sales.SetActive(false);
            Sales = sales.AddComponent<ItemSalesPanel>();
            Indicator = UIJobs.Add<SamplePurchaseLimitIndicatorView>(new GameObject("PurchaseLimit"), "_purchaseLimitText", new GameObject("Text").AddComponent<TMPro.TextMeshProUGUI>());
            Indicator.SetUp(Store.Menu.Sales, MerchantJob.Anna.Merchant, Sales);
        }

        public static string Shown()
        {
            Sales.OnSlotFocused.Invoke(null);
            return ((TMPro.TMP_Text)TalviNex.Player.Setup.Get(Indicator, "_purchaseLimitText")).text;
        }

        public static List<string> Run()
        {
            Setup();
            var limiter = MerchantJob.Anna.PurchaseLimiter;
            var lines = new List<string> { $"{MerchantJob.Buy(PricesJob.Herb, 5)}; start: level {limiter.LimitLevel}, shown '{Shown()}'" };
            Lua.Run("SetPurchaseLimitLevel(\"Anna\", 1)");
            lines.Add($"Lua SetPurchaseLimitLevel(Anna, 1): level {limiter.LimitLevel}, shown '{Shown()}'");
            lines.Add($"{MerchantJob.Sell(PricesJob.Herb, 2)}: shown '{Shown()}'");
            lines.Add($"{MerchantJob.Sell(PricesJob.Herb, 3)}: shown '{Shown()}'");
            GlobalVariablesJob.Run(Saver.Save());
            Lua.Run("ResetPurchaseLimit(\"Anna\")");
            lines.Add($"saved, Lua ResetPurchaseLimit(Anna): level {limiter.LimitLevel}, shown '{Shown()}'");
            GlobalVariablesJob.Run(Saver.Load());
            lines.Add($"loaded: level {limiter.LimitLevel}, shown '{Shown()}'");
            Lua.Run("AddPurchaseLimitLevel(\"Anna\")");
            lines.Add($"Lua AddPurchaseLimitLevel(Anna) past the last level: level {limiter.LimitLevel}");
            return lines;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            foreach (var line in Run()) output.WriteLine(line);
            return 0;
        }
    }
}
