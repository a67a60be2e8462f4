// Stand-in for NodeCanvas.StateMachines.FSMConnection (NodeCanvas): a transition, taken when its condition is true, or
// (without a condition) when its source state has finished.
using System;
using NodeCanvas.Framework;

namespace NodeCanvas.StateMachines
{
    [Serializable]
    public class FSMConnection : Connection
    {
        public ConditionTask condition;
    }
}
