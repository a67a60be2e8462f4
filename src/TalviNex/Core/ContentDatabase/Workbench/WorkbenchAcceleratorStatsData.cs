/*
 * Base for accelerator stats; each subclass gives a display name and decides whether a given
 * component is the module it describes.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.Core.ContentDatabase.Workbench
{
    [Serializable, MovedFrom(true, sourceNamespace: "TalviNex.Core.ContentDatabase.Manufacture", sourceClassName: "ManufactureAcceleratorStatsData")]
    public abstract class WorkbenchAcceleratorStatsData
    {
        public abstract string TypeName { get; }
        public abstract bool IsMatchedTarget(MonoBehaviour acceleratorModule);
    }
}
