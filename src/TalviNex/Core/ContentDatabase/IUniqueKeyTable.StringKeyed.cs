namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// A table keyed by a unique string id (most content tables).
    /// </summary>
    public interface IUniqueKeyTable<out TValue> : IUniqueKeyTable<string, TValue>
    {
    }
}
