/*
 * Condition that is true when the blackboard parameter is not assigned at all, or when it is
 * assigned but its GameObject is null or destroyed.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex")]
    public class CheckGameObjectIsMissing : ConditionTask
    {
        public BBParameter<GameObject> Object;

        protected override bool OnCheck()
        {
            return Object == null || Object.value == null;
        }
    }
}
