using System;
using System.Collections.Generic;

namespace TalviNex
{
    public static class EnumerableExtension
    {
        /// <summary>
        /// Finds the first element matching the predicate; false (and default) when none does.
        /// </summary>
        public static bool TryFind<T>(this IEnumerable<T> source, Func<T, bool> predicate, out T result)
        {
            foreach (var item in source)
            {
                if (predicate(item))
                {
                    result = item;
                    return true;
                }
            }

            result = default;
            return false;
        }
    }
}
