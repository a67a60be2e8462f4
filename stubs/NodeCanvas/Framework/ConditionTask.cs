// Stand-in for NodeCanvas.Framework.ConditionTask and ConditionTask<T> (NodeCanvas): OnCheck (inverted when asked), with
// OnEnable/OnDisable while its state listens and YieldReturn for event-driven results.
using System;
using UnityEngine;

namespace NodeCanvas.Framework
{
    [Serializable]
    public abstract class ConditionTask : Task
    {
        public bool invert;
        [NonSerialized] private int _yielded = -1;
        [NonSerialized] private bool _enabled;

        public bool isEnabled => _enabled;

        public void Enable(Component agent, IBlackboard blackboard)
        {
            if (_enabled || !Set(agent, blackboard)) return;
            _enabled = true;
            _yielded = -1;
            OnEnable();
        }

        public void Disable()
        {
            if (!_enabled) return;
            _enabled = false;
            _yielded = -1;
            OnDisable();
        }

        public bool Check(Component agent, IBlackboard blackboard)
        {
            if (!Set(agent, blackboard)) return false;
            bool result;
            if (_yielded != -1)
            {
                result = _yielded == 1;
                _yielded = -1;
            }
            else result = OnCheck();
            return invert ? !result : result;
        }

        public bool CheckOnce(Component agent, IBlackboard blackboard)
        {
            var wasEnabled = _enabled;
            Enable(agent, blackboard);
            var result = Check(agent, blackboard);
            if (!wasEnabled) Disable();
            return result;
        }

        /// <summary>
        /// This stub sets the yielded result even when the condition is not enabled, and it keeps
        /// that result until the next Check or Disable. NodeCanvas takes a yield only while the
        /// condition is enabled and clears it again after one frame.
        /// </summary>
        protected void YieldReturn(bool value) => _yielded = value ? 1 : 0;

        protected virtual bool OnCheck() => true;
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }

    [Serializable]
    public abstract class ConditionTask<T> : ConditionTask where T : class
    {
        public override Type agentType => typeof(T);
        public new T agent => base.agent as T;
    }
}
