/*
 * Enum that separates ingredients that are manufactured from those that are collected.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.UI.WishList.ViewModels;

namespace TalviNex.UI.WishList.ViewModels
{
    public enum IngredientType
    {
        ManufacturedItem, CollectedItem,
    }
}
