/*
 * Registers a collectibles crafting recipe from the used item through
 * CollectiblesCraftingSystemManager, then writes a use log whenever the item is non-null, whether
 * or not registration succeeded.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.ItemActions;
using TalviNex.Core.CollectiblesCraftingSystem;

namespace TalviNex
{
    public class RegisterCollectiblesCraftingRecipeAction : ItemAction
    {
        protected override bool CanInvokeInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            return true;
        }

        protected override void InvokeActionInternal(ItemInfo itemInfo, ItemUser itemUser)
        {
            CollectiblesCraftingSystemManager.TryRegisterRecipe(itemInfo, true);
            
            if (itemInfo.Item != null)
                LogManager.Write(new Log_UseItem(itemInfo.Item.name, itemInfo.Item.Category.name));
        }
    }
}
