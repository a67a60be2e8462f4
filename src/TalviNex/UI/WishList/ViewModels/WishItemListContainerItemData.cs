/*
 * Pairs one wish list entry with the ingredient view mode used to show it. The row view model
 * reads both, and Original selects the unexpanded per-ingredient list.
 */
using TalviNex.GridBuildingSystem;

namespace TalviNex.UI.WishList.ViewModels
{
    public class WishItemListContainerItemData
    {
        public WishListItemData WishListData { get; set; }
        public WishListIngredientViewType CurrentIngredientViewType { get; set; }

        public WishItemListContainerItemData(WishListItemData wishListData, WishListIngredientViewType currentIngredientViewType)
        {
            WishListData = wishListData;
            CurrentIngredientViewType = currentIngredientViewType;
        }
    }
}
