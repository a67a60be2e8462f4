namespace TalviNex.UI.Core.UVMP.Shared
{
    /// <summary>
    /// A counter the player adjusts an amount on, shown against a stash and a total in the way its Type says.
    /// </summary>
    public interface IAdjustCounterPresenter : IPresenter
    {
        AdjustCounterType Type { get; set; }
        bool IsFocused { get; set; }
        int Amount { get; set; }
        int Stash { get; set; }
        int Total { get; set; }

        void PlayAdjustAnimation(int adjustSign);
    }
}
