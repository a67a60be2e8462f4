/*
 * Removes a list of substrings from a string, one pattern after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace TalviNex.Utility
{
    public static class StringExtensions
    {
        public static string RemoveMatches(string name, IEnumerable<string> ignoreMatches)
        {
            return RemoveMatches(name, ignoreMatches.ToArray());
        }

        public static string RemoveMatches(string name, params string[] ignoreMatches)
        {
            // A null or empty pattern list returns name unchanged, even when name is null.
            if (ignoreMatches == null || ignoreMatches.Any() == false)
                return name;

            foreach (var match in ignoreMatches)
            {
                if (string.IsNullOrEmpty(match))
                    continue;

                // Each pattern is applied to the result of the previous one, so order matters:
                // "aabb" with ["ab","ab"] becomes "ab" and then "". Name must be non-null once a
                // non-empty pattern is reached.
                name = name.Replace(match, string.Empty);
                if (string.IsNullOrEmpty(name))
                    break;
            }

            return name;
        }
    }
}
