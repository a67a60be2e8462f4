namespace TalviNex.UI.ConsolidateInfoUI.Shared
{
    /// <summary>
    /// One category page of a consolidated info screen (e.g. the journal): its title for the category bar,
    /// whether it can be entered and has something new, and showing it (optionally on one of its entries).
    /// </summary>
    public interface IConsolidatePresenter
    {
        string Title { get; }
        bool IsUnlocked { get; }
        bool IsDirty { get; }

        void Show(string listItemID = null, bool withoutNotify = false);
        void Hide();
    }
}
