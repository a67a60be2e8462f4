/*
 * Pairs one SortingLayerData asset with the list of items that use it.
 */
using System.Collections.Generic;

namespace TalviNex
{
    [System.Serializable]
    public class SortingLayerDataUsageStatus<T>
    {
        public SortingLayerData SortingLayerData;
        public List<T> GameObjects;
    }
}
