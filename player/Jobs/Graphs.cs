// NodeCanvas graphs built in code for the task jobs: an FSM owner on the agent, its blackboard variables and one action
// state a task (null: an empty state), in order; a condition task between two actions guards that transition.
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using UnityEngine;

namespace TalviNex.Player
{
    public static class Graphs
    {
        public static BBParameter<T> Var<T>(string name) => new BBParameter<T> { name = name };

        /// <summary>variables: name, value pairs.</summary>
        public static FSMOwner Start(GameObject agent, object[] variables, params global::NodeCanvas.Framework.Task[] steps) => Start(agent, variables, Fsm(steps));

        public static FSM Fsm(params global::NodeCanvas.Framework.Task[] steps)
        {
            var fsm = ScriptableObject.CreateInstance<FSM>();
            ActionState last = null;
            ConditionTask guard = null;
            foreach (var step in steps)
            {
                if (step is ConditionTask condition) { guard = condition; continue; }
                var state = fsm.AddNode<ActionState>();
                state.name = step?.name ?? "Idle";
                if (step != null) state.actionList.actions.Add((ActionTask)step);
                if (last != null) fsm.ConnectStates(last, state, guard);
                last = state;
                guard = null;
            }
            return fsm;
        }

        public static FSMOwner Start(GameObject agent, object[] variables, FSM fsm)
        {
            var owner = agent.GetComponent<FSMOwner>() ?? agent.AddComponent<FSMOwner>();
            for (int i = 0; i < variables.Length; i += 2) owner.blackboard.AddVariable((string)variables[i], variables[i + 1].GetType()).value = variables[i + 1];
            owner.graph = fsm;
            owner.StartBehaviour();
            return owner;
        }

        public static T Get<T>(this FSMOwner owner, string name) => owner.blackboard.GetVariableValue<T>(name);
    }
}
