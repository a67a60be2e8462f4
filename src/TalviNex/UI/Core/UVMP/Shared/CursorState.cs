namespace TalviNex.UI.Core.UVMP.Shared
{
    /// <summary>
    /// How a UI cursor is drawn over a slot: plain, marked as selected (e.g. while its context menu is open), or refused.
    /// </summary>
    public enum CursorState
    {
        Default,
        Selected,
        Rejected,
    }
}
