// Stand-in for NodeCanvas.BehaviourTrees.BehaviourTree (NodeCanvas): ticks its root node each update; when the root finishes the
// tree starts over (repeat) or stops with the root's result.
using System;
using NodeCanvas.Framework;

namespace NodeCanvas.BehaviourTrees
{
    public class BehaviourTree : Graph
    {
        public bool repeat = true;
        [NonSerialized] private Status _rootStatus = Status.Resting;

        public Status rootStatus => _rootStatus;

        protected override void OnGraphUpdate()
        {
            if (!(primeNode is BTNode root))
            {
                Stop(false);
                return;
            }
            _rootStatus = root.Tick(agent, blackboard);
            if (_rootStatus == Status.Running) return;
            root.ResetNode();
            if (!repeat) Stop(_rootStatus == Status.Success);
        }

        protected override void OnGraphStoped() => (primeNode as BTNode)?.ResetNode();
    }
}
