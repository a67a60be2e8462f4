// Stand-in for UnityEngine.Scripting.APIUpdating.MovedFromAttribute (Unity engine): attribute only.
using System;

namespace UnityEngine.Scripting.APIUpdating
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate)]
    public class MovedFromAttribute : Attribute
    {
        /// <summary>
        /// Arguments are dropped; Unity keeps them for its API updater.
        /// </summary>
        public MovedFromAttribute(bool autoUpdateAPI, string sourceNamespace = null, string sourceAssembly = null, string sourceClassName = null) { }
        public MovedFromAttribute(string sourceNamespace, string sourceAssemblyName = null, string sourceClassName = null) { }
    }
}
