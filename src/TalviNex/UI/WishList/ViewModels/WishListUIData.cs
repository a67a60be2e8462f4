/*
 * Plain data for the wish list screen. WishListItemData describes one entry, whose
 * OutputItemQuantity the row view model edits in place, and WishListUIData holds all entries.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalviNex.UI.WishList.ViewModels
{
    public class WishListItemData
    {
        public string OutputItemKey { get; set; }
        public string OutputName { get; set; }
        public int OutputItemQuantity { get; set; }
        public WishListRegisterManager.WishListType Type { get; set; }

        public Opsive.UltimateInventorySystem.Core.DataStructures.ItemDefinitionAmount[]
            Original_IngredientDefinitionAmounts { get; set; }

        public Opsive.UltimateInventorySystem.Core.DataStructures.ItemDefinitionAmount[]
            Collects_IngredientDefinitionAmounts { get; set; }
    }

    public class WishListUIData : IUIData
    {
        public WishListItemData[] WishListItems { get; }

        public WishListUIData(IEnumerable<WishListItemData> wishListItems)
        {
            // ToArray copies the sequence once, so later changes to the source collection don't
            // alter this array, though the entry objects themselves are shared.
            WishListItems = wishListItems.ToArray();
        }
    }
}
