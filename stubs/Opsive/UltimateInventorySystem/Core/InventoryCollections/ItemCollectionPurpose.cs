// Stand-in for Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemCollectionPurpose (Opsive UIS).
namespace Opsive.UltimateInventorySystem.Core.InventoryCollections
{
    public enum ItemCollectionPurpose
    {
        None,
        Main,
        Secondary,
        Equipped,
        Loadout,
        Hide,
        Drop
    }
}
