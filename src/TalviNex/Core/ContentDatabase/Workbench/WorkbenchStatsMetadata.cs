/*
 * Holds a workbench's display level and trait flags, and can be built from brewing pot data with
 * only the level carried over.
 */
using System;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.Core.ContentDatabase.Workbench
{
    [Serializable, MovedFrom(true, sourceNamespace: "TalviNex.Core.ContentDatabase.Manufacture", sourceClassName: "ManufactureWorkbenchStatsMetadata")]
    public class WorkbenchStatsMetadata
    {
        /// <summary>
        /// Copies the pot's Level into DisplayLevel and leaves the traits at Default, so
        /// HasHighSpeed, HasHighQuantity and HasAdditionalOperation all return false.
        /// </summary>
        internal static WorkbenchStatsMetadata MigrateBrewingPotData(BrewingPotData column)
        {
            return new WorkbenchStatsMetadata
            {
                DisplayLevel = column.Level,
                Type = TraitType.Default,
            };
        }

        [field: SerializeField]
        public int DisplayLevel { get; private set; }

        [field: SerializeField]
        public TraitType Type { get; private set; }

        public bool HasHighSpeed => Type.HasFlag(TraitType.HighSpeed);
        public bool HasHighQuantity => Type.HasFlag(TraitType.HighQuantity);
        public bool HasAdditionalOperation => Type.HasFlag(TraitType.AdditionalOperation);

        public WorkbenchStatsMetadata()
        {
        }

        public WorkbenchStatsMetadata(int displayLevel)
        {
            DisplayLevel = displayLevel;
        }

        /// <summary>
        /// Traits combine bitwise: HighSpeed | AdditionalOperation is 5, which makes HasHighSpeed
        /// and HasAdditionalOperation true and HasHighQuantity false.
        /// </summary>
        [Flags]
        public enum TraitType
        {
            [InspectorName("기본")] Default = 0,
            [InspectorName("기본속도")] HighSpeed = 1 << 0,
            [InspectorName("대용량")] HighQuantity = 1 << 1,
            [InspectorName("추가조작")] AdditionalOperation = 1 << 2,
        }
    }
}
