/*
 * Holds the identifier strings of the three manufacture menus as compile-time constants shared
 * inside the assembly.
 */
namespace TalviNex.UI.Manufacture
{
    internal static class ManufactureUIConstants
    {
        public const string ItemProcessingMenu = "NGG_ManufactureMenu";
        public const string RecipeSelectMenu = "NGG_RecipeSelectMenu";
        public const string OutputDetailedViewMenu = "NGG_OutputDetailedViewMenu";
    }
}
