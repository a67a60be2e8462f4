/*
 * Serializable pair of a target integer and a comparison kind (Equal, Above, Below), editable in
 * the Unity inspector.
 */
using UnityEngine;

namespace TalviNex.Core.Delivery
{
    [System.Serializable]
    public struct ItemValueCondition
    {
        public enum CompareCondition
        {
            [InspectorName("동일")]
            Equal,

            [InspectorName("이상")]
            Above,

            [InspectorName("이하")]
            Below
        }

        public int TargetValue;
        public CompareCondition Condition;
    }
}
