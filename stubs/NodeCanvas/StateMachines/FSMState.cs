// Stand-in for NodeCanvas.StateMachines.FSMState (NodeCanvas): a state that enables its transitions' conditions while active and
// checks them each update before running itself.
using System;
using System.Linq;
using NodeCanvas.Framework;

namespace NodeCanvas.StateMachines
{
    /// <summary>
    /// Entering sets the state to Running and enables its transition conditions; exiting disables
    /// them and resets it to Resting. Transitions without a condition pass only once the state has
    /// finished. Finish checks transitions at once, taking the first active one that passes.
    /// </summary>
    [Serializable]
    public abstract class FSMState : Node, IState
    {
        [NonSerialized] private float _enterTime;

        public FSM FSM => graph as FSM;
        public float elapsedTime => status == Status.Resting ? 0f : graph.elapsedTime - _enterTime;

        public FSMConnection[] GetTransitions() => outConnections.OfType<FSMConnection>().ToArray();

        internal void Enter()
        {
            status = Status.Running;
            _enterTime = graph.elapsedTime;
            foreach (var t in GetTransitions())
            {
                if (t.condition == null) continue;
                t.condition.ownerSystem = graph;
                t.condition.Enable(graph.agent, graph.blackboard);
            }
            OnEnter();
        }

        internal void Update()
        {
            if (CheckTransitions()) return;
            if (status == Status.Running) OnUpdate();
        }

        internal void Exit()
        {
            foreach (var t in GetTransitions()) t.condition?.Disable();
            status = Status.Resting;
            OnExit();
        }

        internal void Pause() => OnPause();

        public void Finish() => Finish(true);

        public void Finish(bool success)
        {
            if (status != Status.Running) return;
            status = success ? Status.Success : Status.Failure;
            CheckTransitions();
        }

        public bool CheckTransitions()
        {
            if (status == Status.Resting) return false;
            foreach (var t in GetTransitions())
            {
                if (!t.isActive || t.targetNode == null) continue;
                var pass = t.condition == null ? status != Status.Running : t.condition.Check(graph.agent, graph.blackboard);
                if (pass) return FSM.EnterState(t.targetNode as FSMState);
            }
            return false;
        }

        protected virtual void OnEnter() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnExit() { }
        protected virtual void OnPause() { }
    }
}
