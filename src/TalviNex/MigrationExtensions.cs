/*
 * Extension that adds a dictionary entry only when its key is new.
 */
using System;
using System.Collections.Generic;

namespace TalviNex
{
	internal static class MigrationExtensions
	{
        public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary == null) { throw new ArgumentNullException(nameof(dictionary)); }
            // A duplicate key leaves the stored value untouched and returns false instead of
            // letting Add throw.
            if (dictionary.ContainsKey(key)) return false;
            dictionary.Add(key, value);
            return true;
        }
    }
}
