/*
 * A byte-backed enum starting at 1, so the default value 0 matches none of the four named states.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    // FunctionalProp에만 적용되는 State
    public enum FunctionalPropState : byte
    {
        [InspectorName("상태 1")]
        State1 = 1,
        [InspectorName("상태 2")]
        State2 = 2,
        [InspectorName("상태 3")]
        State3 = 3,
        [InspectorName("상태 4")]
        State4 = 4
    }
}
