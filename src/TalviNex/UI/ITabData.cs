namespace TalviNex.UI
{
    /// <summary>
    /// What one tab of a TabController shows; each tab view takes its own kind.
    /// </summary>
    public interface ITabData
    {
    }
}
