/*
 * Crafting processors that remove ingredients through InventoryUtility and create fresh item
 * instances for each recipe output. CustomCraftingProcessorBase handles removal for both
 * subclasses. The two subclasses build the output the same way, adding every created item to the
 * result inventory with a drop failsafe, and differ only in the notification type they pass.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Crafting;
using Opsive.UltimateInventorySystem.Crafting.Processors;
using TalviNex.Utility;

namespace TalviNex
{
    public class CustomCraftingProcessorBase : SimpleCraftingProcessor
    {
        /// <summary>
        /// Ignores the given inventory and passes each selected item and amount to
        /// InventoryUtility.RemoveItem with null for the other arguments; it reports success
        /// without checking the result.
        /// </summary>
        protected override bool RemoveIngredients(IInventory inventory, Opsive.Shared.Utility.ListSlice<ItemInfo> selectedIngredients)
        {
            for (int i = 0; i < selectedIngredients.Count; i++)
            {
                var target = new Opsive.UltimateInventorySystem.Core.DataStructures.ItemInfo(selectedIngredients[i].Item, selectedIngredients[i].Amount);
                InventoryUtility.RemoveItem(null, target, null);
            }
            return true;
        }
    }
    /// <summary>
    /// 기본 CraftingProcessor
    /// </summary>
    public class CustomCraftingProcessor : CustomCraftingProcessorBase
    {
        protected override CraftingOutput CreateCraftingOutput(CraftingRecipe recipe, IInventory inventory, IInventory resultInventory, int quantity)
        {
            var outPuts = new ItemAmount[recipe.DefaultOutput.ItemAmounts.Count];
            for (int i = 0; i < outPuts.Length; i++)
            {
                var original = recipe.DefaultOutput.ItemAmounts[i];
                // Makes a new item instance for each output, with the recipe amount scaled by
                // quantity: an output of 2 crafted 3 times gives 6.
                var m_outPut = new ItemAmount(InventorySystemManager.CreateItem(original.Item), original.Amount * quantity);
                outPuts[i] = m_outPut;
                // The result inventory must be the concrete Inventory class or the cast throws;
                // items that cannot be added go to the drop failsafe.
                InventoryUtility.AddItemWithFailsafe((Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory)resultInventory, new ItemInfo(m_outPut), new AddItemFailsafeDropItem(), null, InventoryUtility.NotificationType.Default, false);
            }
            return new CraftingOutput(new ItemAmounts(outPuts));
        }
    }

    /// <summary>
    /// 알림이 오는 CraftingProcessor
    /// </summary>
    public class CustomCraftingProcessorWithNotification : CustomCraftingProcessorBase
    {
        protected override CraftingOutput CreateCraftingOutput(CraftingRecipe recipe, IInventory inventory, IInventory resultInventory, int quantity)
        {
            var outPuts = new ItemAmount[recipe.DefaultOutput.ItemAmounts.Count];
            for (int i = 0; i < outPuts.Length; i++)
            {
                var original = recipe.DefaultOutput.ItemAmounts[i];
                var m_outPut = new ItemAmount(InventorySystemManager.CreateItem(original.Item), original.Amount * quantity);
                outPuts[i] = m_outPut;
                // Same as CustomCraftingProcessor apart from passing NotificationType.None.
                InventoryUtility.AddItemWithFailsafe((Opsive.UltimateInventorySystem.Core.InventoryCollections.Inventory)resultInventory, new ItemInfo(m_outPut), new AddItemFailsafeDropItem(), null, InventoryUtility.NotificationType.None, false);
            }
            return new CraftingOutput(new ItemAmounts(outPuts));
        }
    }   
}
