// Stand-in for NodeCanvas.StateMachines.ActionState (NodeCanvas): a state running its action list; it finishes when the
// list has, unless repeatStateActions restarts the list each time.
using System;
using NodeCanvas.Framework;

namespace NodeCanvas.StateMachines
{
    [Serializable]
    public class ActionState : FSMState
    {
        public ActionList actionList = new ActionList();
        public bool repeatStateActions;

        protected override void OnEnter() => Run();
        protected override void OnUpdate() => Run();

        private void Run()
        {
            actionList.ownerSystem = graph;
            var s = actionList.Execute(graph.agent, graph.blackboard);
            if (s == Status.Running) return;
            if (repeatStateActions) actionList.Interrupt();
            else Finish(s == Status.Success);
        }

        protected override void OnExit() => actionList.Interrupt();
        protected override void OnPause() => actionList.Pause();
    }
}
