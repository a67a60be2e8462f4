/*
 * A get-only holder that passes the prop inventory and the GridSpace together as IUIData.
 */
namespace TalviNex.GridBuildingSystem.UI.Model
{
    public class UIData : IUIData
    {
        public PropDataInventory Inventory { get; }
        public GridSpace GridSpace { get; }

        public UIData(PropDataInventory inventory, GridSpace gridSpace)
        {
            Inventory = inventory;
            GridSpace = gridSpace;
        }
    }
}
