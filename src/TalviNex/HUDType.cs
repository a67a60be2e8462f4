using System;

namespace TalviNex
{
    /// <summary>
    /// The parts of the HUD, shown and hidden together or apart.
    /// </summary>
    [Flags]
    public enum HUDType
    {
        None = 0,
        Basic = 1 << 0,
        HUD = 1 << 1,
        Quest = 1 << 2,
        QuickSlot = 1 << 3,
        Tool = 1 << 4,
        Inventory = 1 << 5,
        InventorySelectOnly = 1 << 6,
        CurrencyIndicator = 1 << 7,
        Category = 1 << 8,
        Dialogue = 1 << 9,
        Skill = 1 << 10,
        Shop = 1 << 11,
        Submit = 1 << 12,
        All = (1 << 13) - 1,
    }
}
