/*
 * Base asset type for pluggable grab rules, where each subclass decides from grabber and object.
 */
using UnityEngine;

namespace TalviNex.Grabbing.Data
{
    public abstract class GrabbingObjectCondition : ScriptableObject
    {
        public const string ASSET_MENU_ROOT = "잡기 가능한 오브젝트 조건/";


        public abstract bool IsSatisfied(ObjectGrabber objectGrabber, GrabbableObject grabbableObject);
    }
}
