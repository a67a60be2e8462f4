/*
 * Base for workbench stats; subclasses supply a display name and decide whether a given workbench
 * component matches them.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.Core.ContentDatabase.Workbench
{
    [Serializable, MovedFrom(true, sourceNamespace: "TalviNex.Core.ContentDatabase.Manufacture", sourceClassName: "ManufactureMachineStatsData")]
    public abstract class WorkbenchStatsData
    {
        public abstract string TypeName { get; }
        public abstract bool IsMatchedTarget(MonoBehaviour workbench);
    }
}
