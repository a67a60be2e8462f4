/*
 * Adds a check for whether a reform row should be removed together with a set of removed item IDs.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalviNex.Core.ContentDatabase
{
    public static class ReformDataColumnsExtensions
    {
        /// <summary>
        /// Rows registered individually are never removed this way. Otherwise the result is true
        /// when Key is among the IDs, e.g. Key 5 with IDs {3, 5} gives true, while an empty set
        /// gives false.
        /// </summary>
        public static bool IsSynchronizedRemovable(this ReformDataColumns data, IEnumerable<uint> removeTargetIDs)
        {
            if (data.IsRegisteredIndividually)
            {
                return false;
            }

            return removeTargetIDs.Any(id => id.Equals(data.Key));
        }
    }
}
