/*
 * Base for pluggable rules that decide whether a jumper may jump to a destination.
 */
using UnityEngine;

namespace TalviNex.Core.Action.Jump
{
    public abstract class JumpConditionChecker : MonoBehaviour
    {
        public abstract bool CanJump(GameObject jumperObject, Vector3 destinationPoint);
    }
}
