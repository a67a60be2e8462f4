/*
 * Read-only keys and values of a table, with both type parameters covariant (out), so a table of
 * derived types can be used as a table of base types.
 */
using System.Collections.Generic;

namespace TalviNex.Core.ContentDatabase
{
    public interface IUniqueKeyTable<out TKey, out TValue>
    {
        IReadOnlyCollection<TKey> Keys { get; }
        IReadOnlyCollection<TValue> Values { get; }
    }
}
