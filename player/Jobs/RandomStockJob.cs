// Job 16, random stock (142): Anna's weekly catalogue draws two distinct goods from its pool of three when her dynamic
// catalogues are created (StoreMerchantObject.CreateDynamicCatalog) and fills her "Weekly" collection with them; a
// second creation keeps the session; the session is saved under Anna_Store_Weekly, and after the catalogues are
// destroyed, loading it back lists the same goods again. (The merchant is the merchant job's.)
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using PixelCrushers.QuestMachine;
using UnityEngine;

namespace TalviNex.Player
{
    public static class RandomStockJob
    {
        public static RandomDrawItemCatalogDefinition Weekly;

        public static void Setup()
        {
            MerchantJob.Setup();
            AddWeekly();
        }

        /// <summary>Anna's weekly catalogue, on a merchant job's Anna.</summary>
        public static void AddWeekly()
        {
            var pool = Rows.Asset<ItemCatalogData>("AnnaWeeklyPool", "_salesItemList", new[] {
                Rows.Make(Rows.Nested(typeof(ItemCatalogData), "SalesItemInfo"), "_itemDefinition", PricesJob.Herb, "_itemCount", 4, "_canReplenish", true),
                Rows.Make(Rows.Nested(typeof(ItemCatalogData), "SalesItemInfo"), "_itemDefinition", PricesJob.Gem, "_itemCount", 2, "_canReplenish", true),
                Rows.Make(Rows.Nested(typeof(ItemCatalogData), "SalesItemInfo"), "_itemDefinition", PricesJob.Shell, "_itemCount", 3, "_canReplenish", true) });
            var giver = MerchantJob.Anna.gameObject.AddComponent<QuestGiver>();
            giver.id.value = "Anna";
            var weekly = UIJobs.Child(MerchantJob.Anna.transform.Find("Goods").gameObject, "Weekly");
            weekly.SetActive(false);
            Weekly = UIJobs.Add<RandomDrawItemCatalogDefinition>(weekly, "_questGiver", giver, "_catalogData", pool, "_drawCount", 2,
                "_createCondition", UIJobs.Add<MerchantCatalogCondition>(UIJobs.Child(weekly, "Open"), "_luaCondition", "true"),
                "_itemCollectionName", "Weekly", "_inventoryOfMerchant", MerchantJob.Anna.GetComponent<Inventory>());
            weekly.SetActive(true);
        }

        static string Listed() => string.Join(", ", new[] { PricesJob.Herb, PricesJob.Gem, PricesJob.Shell }
            .Where(d => Weekly.GetCatalog() is ItemCatalog c && c.IsListed(Opsive.UltimateInventorySystem.Core.InventorySystemManager.CreateItem(d))).Select(d => d.name));

        public static string Stock()
        {
            var collection = MerchantJob.Anna.GetComponent<Inventory>().GetItemCollection("Weekly");
            if (collection == null) return $"sells {Weekly.CanSell}, no weekly collection";
            return $"sells {Weekly.CanSell}, weekly [{string.Join(", ", collection.GetAllItemStacks().Where(s => s.Amount > 0).Select(s => $"{s.Item.name} x{s.Amount}").OrderBy(s => s))}], listed [{Listed()}]";
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("before: " + $"sells {Weekly.CanSell}");
            MerchantJob.Anna.CreateDynamicCatalog();
            var drawn = Stock();
            output.WriteLine("created: " + drawn);
            MerchantJob.Anna.CreateDynamicCatalog();
            output.WriteLine($"created again: same {Stock() == drawn}");
            var saver = Weekly.GetComponents<MonoBehaviour>().First(c => c.GetType().Name == "SessionSaver") as Save.AbstractMonoSavable;
            GlobalVariablesJob.Run(saver.Save());
            output.WriteLine($"saved: Anna_Store_Weekly {Save.SaveFunction.KeyExists("Anna_Store_Weekly")}");
            MerchantJob.Anna.DestroyDynamicCatalog();
            output.WriteLine("destroyed: " + Stock());
            GlobalVariablesJob.Run(saver.Load());
            output.WriteLine($"loaded: sells {Weekly.CanSell}, listed [{Listed()}], as drawn {drawn.EndsWith($"listed [{Listed()}]")}");
            return 0;
        }
    }
}
