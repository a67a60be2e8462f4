/*
 * Concrete color reform table for grid building props. It inherits all row storage and lookup from
 * ColorReformDataTableBase and supplies its own reformability rows, keyed by theme GUID string.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    public class GridBuildingColorReformTableAsset : ColorReformDataTableBase
    {
        [FormerlySerializedAs("_determineDatas")] [SerializeField]
        private List<GridBuildingReformabilityTableData> _reformabilityDataTable;


        public override ColorVariationType VariationType => ColorVariationType.GridBuildingProp;


        public override IEnumerable<ReformabilityTableData> ReformabilityDataTable => _reformabilityDataTable;
    }
}
