namespace TalviNex.UI.Core.UVMP.Shared
{
    /// <summary>
    /// Which kind of amount an adjust counter edits; the counter's labels and the list's limits follow it.
    /// </summary>
    public enum AdjustCounterType
    {
        NONE,
        Basic,
        LimitedAmount,
        Lumpsum,
        Division,
        Pleasure,
        Item,
        ItemPicker,
        Repair,
        Delivery,
        DeliveryReform,
        Store,
    }
}
