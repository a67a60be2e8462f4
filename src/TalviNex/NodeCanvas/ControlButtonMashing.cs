/*
 * Fires either the start event or the cancel event on the ButtonMashingController agent, depending
 * on the selected state, then ends successfully.
 */
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using System;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Utility")]
    [Description("연타 기능을 관리합니다.")]
    public class ControlButtonMashing : ActionTask<ButtonMashingController>
    {
        public enum ControlState
        {
            Start,
            Stop,
        }
        
        public BBParameter<ControlState> State = ControlState.Start;

        protected override void OnExecute()
        {
            // Stop maps to the cancel event. A value outside the two enum members throws
            // ArgumentOutOfRangeException, so EndAction is never reached in that case.
            switch (State.value)
            {
                case ControlState.Start:
                    agent.InvokeMashingStartEvent();
                    break;
                case ControlState.Stop:
                    agent.InvokeMashingCancelEvent();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            EndAction(true);
        }
    }
}
