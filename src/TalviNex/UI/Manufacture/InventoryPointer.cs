/*
 * Pairs an inventory with a collection ID and holds no collection itself, so GetItemCollection
 * looks the collection up from the inventory on every call.
 */
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace TalviNex.UI.Manufacture
{
    public struct InventoryPointer
    {
        private IInventory _inventory { get; }
        public IInventory Inventory => _inventory;
        
        private ItemCollectionID _itemCollectionID { get; }
        
        public InventoryPointer(IInventory inventory, ItemCollectionID itemCollectionId)
        {
            _inventory = inventory;
            _itemCollectionID = itemCollectionId;
        }

        public ItemCollection GetItemCollection()
        {
            return _inventory.GetItemCollection(_itemCollectionID);
        }
    }
}
