// Store catalogue actions: on the store of the store-actions job, a dynamic-catalogue action creates
// Anna's dynamic catalogues (her weekly one, the random-stock job's, drawing its whole pool) through the store UI and
// another destroys them; the obsolete sale-constraint action (still a callable) limits what she buys from the player to
// the given item categories (their subcategories included), and with no categories lifts the limit.
using System.IO;
using System.Linq;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.Player
{
    public static class CatalogActionsJob
    {
        public static Callable Create, Destroy, CreateBram, BuyHerbsOnly, BuyValuables, BuyAnything;

        static Callable Catalog(string actor, int action) =>
            EffectActionsJob.Wired<ControlDynamicCatalogAction>("_actorName", actor, "_actionType", System.Enum.ToObject(Rows.Nested(typeof(ControlDynamicCatalogAction), "Action"), action));

        static Callable Constraint(params ItemCategory[] categories) =>
            EffectActionsJob.Wired<ChangeStoreSaleConstraintAction>("_actorName", "Anna", "_constraintCategories", categories);

        public static void Setup()
        {
            StoreActionsJob.Setup();
            RandomStockJob.AddWeekly();
            Rows.Set(RandomStockJob.Weekly, "_drawCount", 3);
            Create = Catalog("Anna", 0);
            Destroy = Catalog("Anna", 1);
            CreateBram = Catalog("Bram", 0);
            BuyHerbsOnly = Constraint(PricesJob.Herb.Category);
            BuyValuables = Constraint(PricesJob.Gem.Category);
            BuyAnything = Constraint();
        }

        public static string Buys()
        {
            var constraint = MerchantJob.Anna.Merchant.Constraint;
            if (constraint == null) return "Anna buys anything";
            return "Anna buys " + string.Join(", ", new[] { PricesJob.Herb, PricesJob.Gem, PricesJob.Shell }
                .Select(d => $"{d.name} {!constraint(InventorySystemManager.CreateItem(d))}"));
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            Setup();
            output.WriteLine("before: " + RandomStockJob.Stock());
            Callable.Call(CreateBram);
            output.WriteLine("create Bram's catalogues (no such actor): " + RandomStockJob.Stock());
            Callable.Call(Create);
            output.WriteLine("create Anna's catalogues: " + RandomStockJob.Stock());
            Callable.Call(Destroy);
            output.WriteLine("destroy Anna's catalogues: " + RandomStockJob.Stock());
            output.WriteLine(Buys());
            Callable.Call(BuyHerbsOnly);
            output.WriteLine("herbs only: " + Buys());
            Callable.Call(BuyValuables);
            output.WriteLine("valuables: " + Buys());
            Callable.Call(BuyAnything);
            output.WriteLine("no categories: " + Buys());
            return 0;
        }
    }
}
