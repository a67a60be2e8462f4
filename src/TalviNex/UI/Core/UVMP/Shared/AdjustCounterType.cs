namespace TalviNex.UI.Core.UVMP.Shared
{
    /// <summary>
    /// How a quantity counter of the UI is used, which decides its limits and how it shows.
    /// </summary>
    public enum AdjustCounterType
    {
        NONE,
        Basic,
        LimitedAmount,
        Item,
        ItemPicker,
        Delivery,
        DeliveryReform,
        Store,
        Repair,
        Lumpsum,
        Division,
        Pleasure,
    }
}
