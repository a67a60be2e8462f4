// The item pooling module draws item definitions through its rule set, each rule filtering what
// the one before it left (starting from every registered definition).
using System.IO;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.ItemPoolingRule;
using TalviNex.ItemPoolingRule.Content;
using UnityEngine;

namespace TalviNex.Player
{
    /// <summary>
    /// Builds pooling modules from rule lists and prints the definitions each one yields.
    /// </summary>
    public static class PoolingJob
    {
        /// <summary>
        /// Each call makes a new module whose private _ruleSet holds the given rules in argument
        /// order; with no arguments the rule list is empty.
        /// </summary>
        public static ItemPoolingModule Module(params ItemPoolingRuleBase[] rules)
        {
            var module = new GameObject("ItemPool").AddComponent<ItemPoolingModule>();
            Rows.Set(module, "_ruleSet", Rows.Make<ItemPoolingRuleSet>("_rules", rules));
            return module;
        }

        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // EquipJob's setup is reused; Broom and Worm come from it, and Apple from ItemsJob.
            EquipJob.Setup();
            // Names are sorted, so the printed order never depends on the order the pool returns.
            string Names(ItemPoolingModule m) => string.Join(", ", m.RequestPooledResult().Select(d => d.name).OrderBy(n => n));
            // Each category rule takes its category from an existing definition rather than
            // creating one.
            var brooms = Rows.Make<RestrictItemCategoryRule>("_targetCategory", EquipJob.Broom.Category);
            var food = Rows.Make<RestrictItemCategoryRule>("_targetCategory", ItemsJob.Apple.Category);
            var fixedList = Rows.Make<FixedItemDefinitionListRule>("_itemDefinitions", new[] { EquipJob.Worm, ItemsJob.Apple });
            output.WriteLine($"no rules: {Names(Module())}");
            output.WriteLine($"broomsticks: {Names(Module(brooms))}");
            // The fixed list comes first, so the food category rule filters only Worm and Apple.
            output.WriteLine($"Worm and Apple, then food: {Names(Module(fixedList, food))}");
            return 0;
        }
    }
}
