/*
 * Action that consumes a per-second amount, scaled by the frame's deltaTime, from a blackboard
 * RecoverableValue without forcing, and then ends at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex
{
    [Category("✫ TalviNex/RecoverableValue")]
    public class ConsumeRecoverableValuePerSecondsAction : ActionTask
    {
        public BBParameter<int> ConsumePerSecondsValue;

        public BBParameter<RecoverableValue> _recoverableValue;

        protected override string info
        {
            get
            {
                return $"1초에 {ConsumePerSecondsValue.value}({ConsumePerSecondsValue.name}) 만큼 소모";
            }
        }

        protected override void OnExecute()
        {
            // The int rate is scaled by this frame's deltaTime: at 10 per second and a 0.02 s
            // frame, 0.2 is consumed, so the per-second total depends on the node running every
            // frame.
            _recoverableValue.value.Consume(ConsumePerSecondsValue.value * UnityEngine.Time.deltaTime, false);
            EndAction();
        }
    }
}
