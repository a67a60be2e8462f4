/*
 * Content table listing every fish data asset, with a membership check and a lookup from an item
 * definition to its fish data.
 */
using System.Linq;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class FishDataTable : Core.ContentDatabase.ContentTableBase
    {
        [FormerlySerializedAs("_fishRecordDataList"), SerializeField] private List<FishDataAsset> _fishDataList;
        public IReadOnlyList<FishDataAsset> FishDataList => _fishDataList;

        public bool Contains(IFishData fishData) => _fishDataList.Contains(fishData);

        public IFishData GetFishDataFromItem(ItemDefinition item)
        {
            // Matches either the normal or the variant item, so a variant catch maps back to its
            // own fish; returns the first match, or null when none.
            return _fishDataList.Find(fishData => fishData.Item == item || fishData.VariantItem == item);
        }
    }
}
