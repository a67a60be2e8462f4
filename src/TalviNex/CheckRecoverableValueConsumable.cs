/*
 * Condition that asks a RecoverableValue whether a fixed amount could be consumed now. It only
 * checks the value and does not consume anything.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex")]
    public class CheckRecoverableValueConsumable : ConditionTask
    {
        public BBParameter<float> ConsumeValue;
        public BBParameter<RecoverableValue> _recoverableValue;
        
        protected override string info
        {
            get { return $"수치를 {ConsumeValue.value}({ConsumeValue.name}) 만큼 소모할 수 있는지?"; }
        }

        protected override bool OnCheck()
        {
            // A negative amount is rejected before CanConsume is asked, so it never counts as
            // consumable.
            if (ConsumeValue.value < 0) return false;
            
            if (_recoverableValue.value.CanConsume(ConsumeValue.value))
            {
                return true;
            }

            return false;
        }
    }
}
