// Stand-in for NodeCanvas.Framework.ActionList (NodeCanvas): runs its actions in sequence (stopping at a failure) or in parallel.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public class ActionList : ActionTask
    {
        public enum ActionsExecutionMode { ActionsRunInSequence, ActionsRunInParallel }

        public ActionsExecutionMode executionMode = ActionsExecutionMode.ActionsRunInSequence;
        public List<ActionTask> actions = new List<ActionTask>();
        [NonSerialized] private int _index;
        [NonSerialized] private readonly HashSet<ActionTask> _finished = new HashSet<ActionTask>();

        protected override string info => actions.Count == 0 ? "No Actions" : string.Join("\n", actions);

        protected override void OnExecute()
        {
            _index = 0;
            _finished.Clear();
        }

        protected override void OnUpdate()
        {
            if (executionMode == ActionsExecutionMode.ActionsRunInSequence)
            {
                for (; _index < actions.Count; _index++)
                {
                    if (actions[_index] == null) continue;
                    actions[_index].ownerSystem = ownerSystem;
                    var s = actions[_index].Execute(agent, blackboard);
                    if (s == Status.Running) return;
                    if (s == Status.Failure)
                    {
                        EndAction(false);
                        return;
                    }
                }
                EndAction(true);
                return;
            }
            // In parallel mode, a failed action here only marks the list as failed, and the other
            // actions keep running until none is running. NodeCanvas instead ends the list with
            // failure as soon as one action fails.
            var running = false;
            var failed = false;
            foreach (var a in actions)
            {
                if (a == null || _finished.Contains(a)) continue;
                a.ownerSystem = ownerSystem;
                var s = a.Execute(agent, blackboard);
                if (s == Status.Running) running = true;
                else
                {
                    _finished.Add(a);
                    failed |= s == Status.Failure;
                }
            }
            if (!running) EndAction(!failed);
        }

        protected override void OnStop(bool interrupted)
        {
            foreach (var a in actions) a?.Interrupt();
        }

        protected override void OnPause()
        {
            foreach (var a in actions) a?.Pause();
        }
    }
}
