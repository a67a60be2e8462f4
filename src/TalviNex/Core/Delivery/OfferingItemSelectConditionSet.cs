/*
 * Picks one random item definition from the inventory database and wraps it with a fixed amount as
 * an offering slot. Candidates must match the configured categories and level theme. They are then
 * narrowed by a comparison against each definition's ItemValue attribute. A weighted selector with
 * equal weights draws the result. The filters form a lazy LINQ chain, so none of them runs until
 * the selector enumerates it.
 */
using System.Collections.Generic;
using System.Linq;
using MackySoft.Choice;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using TalviNex.LevelTheme;
using UnityEngine;
namespace TalviNex.Core.Delivery
{
    [System.Serializable]
    public class OfferingItemSelectConditionSet
    {
        public LevelThemeType TargetTheme;
        public ItemCategory[] ItemCategories;
        public ItemValueCondition ValueCondition;
        public int Amount;

        public ISlotItem SelectItem(IEnumerable<ItemDefinition> excludeItems = null)
        {
            // Definitions whose name contains "#Important" are always skipped. A null excludeItems
            // lets every remaining definition through.
            var candidateItemDefinitions = InventorySystemManager.Instance.Database.ItemDefinitions
                .Where(x => !x.name.Contains("#Important"))
                .Where(x => ItemCategories.Contains(x.GetItemCategory()))
                .Where(x => excludeItems == null || !excludeItems.Contains(x))
                .Where(x =>
                {
                    // A definition without a LevelTheme attribute is dropped; it is not treated as
                    // matching any theme.
                    if (!x.TryGetAttributeValue("LevelTheme", out LevelThemeType levelTheme, true))
                    {
                        return false;
                    }
                    return levelTheme == TargetTheme;
                });


            // Above and Below are inclusive. With TargetValue 10, an item valued 10 passes all
            // three conditions. An unlisted condition yields null, and the method then returns
            // null.
            IEnumerable<ItemDefinition> condictionSelectedItemDefinitions = ValueCondition.Condition switch
            {
                ItemValueCondition.CompareCondition.Equal => candidateItemDefinitions.Where(x =>
                {
                    var value = x.GetAttribute<Attribute<int>>("ItemValue", true).GetValue();
                    return value == ValueCondition.TargetValue;
                }),
                ItemValueCondition.CompareCondition.Above => candidateItemDefinitions.Where(x =>
                {
                    var value = x.GetAttribute<Attribute<int>>("ItemValue", true).GetValue();
                    return value >= ValueCondition.TargetValue;
                }),
                ItemValueCondition.CompareCondition.Below => candidateItemDefinitions.Where(x =>
                {
                    var value = x.GetAttribute<Attribute<int>>("ItemValue", true).GetValue();
                    return value <= ValueCondition.TargetValue;
                }),
                _ => null,
            };

            // Every candidate gets weight 1, so the draw is uniform through Unity's random
            // generator. A null result falls through to the null return.
            var itemDefinition = condictionSelectedItemDefinitions?.ToWeightedSelector(x => 1f).SelectItemWithUnityRandom();


            if (itemDefinition != null)
            {
                // Amount is taken as-is from the serialized field for whichever definition was
                // drawn.
                return new SlotItemAmount
                {
                    ItemDefinition = itemDefinition,
                    Amount = Amount,
                };
            }

            return null;
        }
    }
}
