// Stand-in for NodeCanvas.StateMachines.FSMOwner (NodeCanvas): a GraphOwner of an FSM, reporting its current states through nested FSMs.
using System.Collections.Generic;
using NodeCanvas.Framework;

namespace NodeCanvas.StateMachines
{
    /// <summary>
    /// Collects the current state of the owned FSM and of each nested FSM it runs, outermost first.
    /// </summary>
    public class FSMOwner : GraphOwner<FSM>
    {
        public string currentRootStateName => behaviour != null ? behaviour.currentStateName : null;
        public string currentDeepStateName => GetCurrentState()?.name;

        public List<IState> GetAllCurrentState()
        {
            var states = new List<IState>();
            for (var fsm = behaviour; fsm != null && fsm.currentState != null; fsm = (fsm.currentState as IGraphAssignable)?.currentInstance as FSM)
            {
                states.Add(fsm.currentState);
            }
            return states;
        }

        public IState GetCurrentState(bool includeSubFSMs = true)
        {
            var states = GetAllCurrentState();
            if (states.Count == 0) return null;
            return includeSubFSMs ? states[states.Count - 1] : states[0];
        }

        public IState TriggerState(string stateName) => behaviour != null ? behaviour.TriggerState(stateName) : null;
    }
}
