/*
 * Two equality comparers for Opsive items, one matching items that can stack together and one
 * matching similar items. Both treat a null on either side as unequal, even null against null.
 */
using System.Collections.Generic;

namespace TalviNex
{
    class IsItemStackableEquivalent : IEqualityComparer<Opsive.UltimateInventorySystem.Core.Item>
    {
        public bool Equals(Opsive.UltimateInventorySystem.Core.Item x, Opsive.UltimateInventorySystem.Core.Item y)
        {
            if (x is null || y is null)
            {
                return false;
            }

            return x.StackableEquivalentTo(y);
        }

        /// <summary>
        /// A constant hash puts every item in one bucket, so hashed collections fall back to Equals
        /// for every comparison.
        /// </summary>
        public int GetHashCode(Opsive.UltimateInventorySystem.Core.Item obj)
        {
            return 1;
        }
    }

    class IsItemInterchangeable : IEqualityComparer<Opsive.UltimateInventorySystem.Core.Item>
    {
        public bool Equals(Opsive.UltimateInventorySystem.Core.Item x, Opsive.UltimateInventorySystem.Core.Item y)
        {
            if (x is null || y is null)
            {
                return false;
            }

            return x.SimilarTo(y);
        }

        public int GetHashCode(Opsive.UltimateInventorySystem.Core.Item obj)
        {
            return 1;
        }
    }
}
