/*
 * Condition that checks whether a per-second consumption rate can be afforded for the current
 * frame. It only checks and does not consume.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex")]
    public class CheckRecoverableValueConsumablePerSeconds : ConditionTask
    {
        public BBParameter<int> ConsumePerSecondsValue;
        public BBParameter<RecoverableValue> _recoverableValue;
        
        protected override string info
        {
            get { return $"수치를 1초에 {ConsumePerSecondsValue.value}({ConsumePerSecondsValue.name}) 만큼 소모할 수 있는지?"; }
        }

        protected override bool OnCheck()
        {
            // The per-second rate is scaled to this frame. For example, 10 per second with a
            // deltaTime of 0.02 asks CanConsume(0.2).
            if (_recoverableValue.value.CanConsume(ConsumePerSecondsValue.value * UnityEngine.Time.deltaTime))
            {
                return true;
            }

            return false;
        }
    }
}
