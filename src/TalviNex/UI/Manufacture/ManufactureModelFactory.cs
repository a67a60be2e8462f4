/*
 * Picks the model by UI type: an incubator UI gets an IncubatorModel, and any other UI gets the
 * plain ManufactureModel.
 */
namespace TalviNex.UI.Manufacture
{
    public static class ManufactureModelFactory
    {
        public static ManufactureModel GetInstance(ManufactureUI ui, InventoryPointer ingredientInventory, InventoryPointer outputInventory)
        {
            if (ui is IncubatorUI)
            {
                return new IncubatorModel(ingredientInventory, outputInventory);
            }

            return new ManufactureModel(ingredientInventory, outputInventory);
        }
    }
}
