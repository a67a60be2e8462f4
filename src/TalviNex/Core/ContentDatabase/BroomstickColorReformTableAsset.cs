/*
 * Color reform table for broomsticks: it reports the Broomstick variation type and hands its
 * serialized per-theme reformability rows to the base class as general reformability rows.
 */
using System.Collections.Generic;
using TalviNex.LevelTheme;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    public class BroomstickColorReformTableAsset : ColorReformDataTableBase
    {
        public override ColorVariationType VariationType => ColorVariationType.Broomstick;
        
        /// <summary>
        /// Rows saved under the old field name still load into this list.
        /// </summary>
        [FormerlySerializedAs("_determineDatas")]
        [SerializeField]
        private List<BroomstickReformabilityTableData> _reformabilityDataTable;
        
        public override IEnumerable<ReformabilityTableData> ReformabilityDataTable => _reformabilityDataTable;
    }
}
