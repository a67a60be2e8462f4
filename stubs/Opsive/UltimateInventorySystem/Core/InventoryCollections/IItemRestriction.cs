// Stand-in for Opsive.UltimateInventorySystem.Core.InventoryCollections.IItemRestriction (Opsive UIS): limits what an inventory takes or gives.
using Opsive.UltimateInventorySystem.Core.DataStructures;

namespace Opsive.UltimateInventorySystem.Core.InventoryCollections
{
    public interface IItemRestriction
    {
        void Initialize(IInventory inventory, bool force);
        ItemInfo? CanAddItem(ItemInfo itemInfo, ItemCollection receivingCollection);
        ItemInfo? CanRemoveItem(ItemInfo itemInfo);
    }
}
