namespace TalviNex
{
    public partial class MerchantCatalogDefinition
    {
        // The catalog over the merchant's collection named _itemCollectionName (created when missing), listing the
        // items of _itemList; its stock is read from the merchant inventory.
        ItemCatalog CreateItemCatalog()
        {
            _stockChart = new InventoryStockHandler(_inventoryOfMerchant);
            _constraint = new ItemConstraintCollection();
            return new ItemCatalog(new MerchantCatalogItemRegistry(GetOrCreateItemCollection(), _itemList), _constraint, _stockChart);
        }
    }
}
