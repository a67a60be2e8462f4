namespace TalviNex.UI
{
    /// <summary>
    /// The data one tab of a TabController shows; each ITabView knows its own Data type.
    /// </summary>
    public interface ITabData
    {
    }
}
