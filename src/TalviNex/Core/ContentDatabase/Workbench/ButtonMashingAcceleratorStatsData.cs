/*
 * Serializable accelerator stats for button mashing, with acceleration range bounds, mashing
 * amounts and a multiplier set in the inspector, matched to its module by component type name.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.Core.ContentDatabase.Workbench
{
    [Serializable, MovedFrom(true, sourceNamespace: "TalviNex.Core.ContentDatabase.Manufacture", sourceClassName: "ButtonMashingAcceleratorStatsData")]
    public class ButtonMashingAcceleratorStatsData : WorkbenchAcceleratorStatsData
    {
        /// <summary>
        /// Delayed commits an edit only on Enter, and Min(0) keeps inspector values from going
        /// negative.
        /// </summary>
        [field: SerializeField, Delayed, Min(0)]
        public float MinAccelerationRange { get; internal set; }
        [field: SerializeField, Delayed, Min(0)]
        public float MaxAccelerationRange { get; internal set; }

        [field: SerializeField, Delayed, Min(0)]
        public float MashingAddPerInput { get; internal set; } = 0.25f;
        [field: SerializeField, Delayed, Min(0)]
        public float MashingSubtractPerSecond { get; internal set; } = 1;
        [field: SerializeField, Delayed, Min(0)]
        public float MashingStartingAmount { get; internal set; } = 2;
        [field: SerializeField, Delayed, Min(0)]
        public float MashingMaxAmount { get; internal set; } = 4;

        [field: SerializeField, Delayed, Min(0)]
        public float Multiplier { get; internal set; } = 2;

        /// <summary>
        /// Compares against Unity's "name (Full.Type.Name)" ToString form, so any component of that
        /// exact module type matches whatever its GameObject is called, without a reference to the
        /// type.
        /// </summary>
        public override bool IsMatchedTarget(MonoBehaviour acceleratorModule) => acceleratorModule.ToString().EndsWith("(TalviNex.Manufacture.Module.Progression.ButtonMashingAcceleratorModule)");
        public override string TypeName => "버튼 연타 모듈";
    }
}
