/*
 * Holds one row of the wish-list ingredient list. A row records the needed item, its amount and
 * whether it is manufactured or collected. It also records whether the amount was reduced by a
 * manufactured item the player holds. Only the amount can change after construction.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.UI.WishList.ViewModels;

namespace TalviNex.UI.WishItemIngredient.ViewModels
{
	public class WishItemIngredientListContainerItemData
    {
		public IngredientType IngredientType { get; private set; }
		public ItemDefinition IngredientItemDefinition { get; private set; }
		public int IngredientItemAmount { get; set; }
		public bool IsAppliedManufacturedItem { get; private set; }

		/// <summary>
		/// Gives a row with no item definition and IsAppliedManufacturedItem left false.
		/// </summary>
		public WishItemIngredientListContainerItemData()
		{
			IngredientType = IngredientType.ManufacturedItem;
			IngredientItemDefinition = null;
			IngredientItemAmount = 0;
		}

		public WishItemIngredientListContainerItemData(IngredientType ingredientType, ItemDefinition itemDefinition, int ingredientItemAmount, bool isAppliedManufacturedItem = false)
		{
			IngredientType = ingredientType;
			IngredientItemDefinition = itemDefinition;
			IngredientItemAmount = ingredientItemAmount;
			IsAppliedManufacturedItem = isAppliedManufacturedItem;
		}
	}
}
