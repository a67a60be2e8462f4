/*
 * Parses and orders game version strings kept in saves. The constructor and TryParse both go
 * through TryRead, which splits off the text after the first dash as the suffix and reads up to
 * four non-negative dot-separated numbers, filling missing ones with 0. Unreadable text never
 * throws: the constructor keeps an all-zero version marked IsUnknown, and TryParse returns null
 * instead. CompareTo compares the numbers in order, then the suffixes ordinally.
 */
using System;
using System.Linq;

namespace TalviNex
{
    /// <summary>
    /// A game version as saves record it, "major.minor.patch.build" with an optional "-suffix"
    /// (e.g. "3.10.3.0-b"). Versions order by their numbers, then by suffix (none first).
    /// </summary>
    public class SaveVersion : IComparable<SaveVersion>
    {
        /// <summary>
        /// Always four entries, so CompareTo can index both versions in step; "3.10" is stored as
        /// [3, 10, 0, 0].
        /// </summary>
        private readonly int[] _numbers;

        public string Suffix { get; }

        /// <summary>
        /// The version could not be read.
        /// </summary>
        public bool IsUnknown { get; }

        public SaveVersion(string version)
        {
            if (!TryRead(version, out _numbers, out var suffix))
            {
                _numbers = new int[4];
                suffix = string.Empty;
                IsUnknown = true;
            }

            Suffix = suffix;
        }

        public static bool TryParse(string version, out SaveVersion result)
        {
            // Reads the text once only to decide, then the constructor reads it again, so null
            // results only from text the constructor would mark unknown.
            result = TryRead(version, out _, out _) ? new SaveVersion(version) : null;
            return result != null;
        }

        private static bool TryRead(string version, out int[] numbers, out string suffix)
        {
            numbers = null;
            suffix = string.Empty;
            if (string.IsNullOrWhiteSpace(version))
            {
                return false;
            }

            var dash = version.IndexOf('-');
            if (dash >= 0)
            {
                suffix = version.Substring(dash + 1);
                version = version.Substring(0, dash);
            }

            var parts = version.Trim().Split('.');
            numbers = new int[4];
            // More than four parts is rejected; fewer leave the remaining numbers at 0.
            if (parts.Length > numbers.Length)
            {
                return false;
            }

            for (int i = 0; i < parts.Length; i++)
            {
                // An empty part such as the middle of "3..1" fails int.TryParse; negative numbers
                // are refused too.
                if (!int.TryParse(parts[i], out numbers[i]) || numbers[i] < 0)
                {
                    return false;
                }
            }

            return true;
        }

        public int CompareTo(SaveVersion other)
        {
            if (other is null) return 1;
            for (int i = 0; i < _numbers.Length; i++)
            {
                var compare = _numbers[i].CompareTo(other._numbers[i]);
                if (compare != 0) return compare;
            }

            return string.CompareOrdinal(Suffix, other.Suffix);
        }

        public static bool operator <(SaveVersion a, SaveVersion b) => a.CompareTo(b) < 0;
        public static bool operator >(SaveVersion a, SaveVersion b) => a.CompareTo(b) > 0;
        public static bool operator <=(SaveVersion a, SaveVersion b) => a.CompareTo(b) <= 0;
        public static bool operator >=(SaveVersion a, SaveVersion b) => a.CompareTo(b) >= 0;

        public override string ToString()
        {
            var text = string.Join(".", _numbers.Select(x => x.ToString()));
            return string.IsNullOrEmpty(Suffix) ? text : $"{text}-{Suffix}";
        }
    }
}
