// Stand-in for the NodeCanvas.BehaviourTrees nodes (NodeCanvas). This file holds BTNode and the nodes built on it:
// ActionNode, ConditionNode, Sequencer and Selector; a node's children are the targets of its connections, in order.
using System;
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.BehaviourTrees
{
    [Serializable]
    public abstract class BTNode : Node
    {
        public List<BTNode> children => outConnections.Select(c => c.targetNode as BTNode).Where(n => n != null).ToList();

        public Status Tick(Component agent, IBlackboard blackboard) => status = OnExecute(agent, blackboard);

        public void ResetNode()
        {
            if (status == Status.Resting) return;
            status = Status.Resting;
            OnReset();
            foreach (var child in children) child.ResetNode();
        }

        protected abstract Status OnExecute(Component agent, IBlackboard blackboard);
        protected virtual void OnReset() { }
    }

    [Serializable]
    public class ActionNode : BTNode
    {
        public ActionTask action;

        protected override Status OnExecute(Component agent, IBlackboard blackboard)
        {
            if (action == null) return Status.Optional;
            action.ownerSystem = graph;
            return action.Execute(agent, blackboard);
        }
        protected override void OnReset() => action?.Interrupt();
    }

    [Serializable]
    public class ConditionNode : BTNode
    {
        public ConditionTask condition;

        protected override Status OnExecute(Component agent, IBlackboard blackboard)
        {
            if (condition == null) return Status.Optional;
            condition.ownerSystem = graph;
            condition.Enable(agent, blackboard);
            return condition.Check(agent, blackboard) ? Status.Success : Status.Failure;
        }

        protected override void OnReset() => condition?.Disable();
    }

    /// <summary>
    /// NodeCanvas lets Sequencer and Selector also run dynamically or in random order; these stubs
    /// always go through the children in connection order.
    /// </summary>
    [Serializable]
    public class Sequencer : BTNode
    {
        [NonSerialized] private int _current;

        protected override Status OnExecute(Component agent, IBlackboard blackboard)
        {
            var list = children;
            for (; _current < list.Count; _current++)
            {
                var s = list[_current].Tick(agent, blackboard);
                if (s == Status.Running || s == Status.Failure) return s;
            }
            return Status.Success;
        }

        protected override void OnReset() => _current = 0;
    }

    [Serializable]
    public class Selector : BTNode
    {
        [NonSerialized] private int _current;

        protected override Status OnExecute(Component agent, IBlackboard blackboard)
        {
            var list = children;
            for (; _current < list.Count; _current++)
            {
                var s = list[_current].Tick(agent, blackboard);
                if (s == Status.Running || s == Status.Success) return s;
            }
            return Status.Failure;
        }

        protected override void OnReset() => _current = 0;
    }
}
