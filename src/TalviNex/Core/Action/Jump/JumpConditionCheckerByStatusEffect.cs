/*
 * Allows a jump only when a StatusEffectHandler under the jumper's FindObjectParent object
 * contains the configured status effect. The destination point is ignored, and a missing handler
 * means no jump.
 */
using TalviNex.Utility;
using UnityEngine;

namespace TalviNex.Core.Action.Jump
{
    public class JumpConditionCheckerByStatusEffect : JumpConditionChecker
    {
        [SerializeField] private StatusEffectDefinition _possibleStatusEffect;

        public override bool CanJump(GameObject jumperObject, Vector3 destinationPoint)
        {
            StatusEffectHandler statusEffectHandler = jumperObject.transform.FindObjectParent().GetComponentInChildren<StatusEffectHandler>();
            
            if (statusEffectHandler == null) return false;

            return statusEffectHandler.Contains(_possibleStatusEffect);
        }
    }
}
