// Stand-in for NodeCanvas.Framework.ActionTask and ActionTask<T> (NodeCanvas): OnExecute on the first run, OnUpdate each run
// while running, until EndAction; an interrupted action gets OnStop(true).
using System;
using UnityEngine;

namespace NodeCanvas.Framework
{
    /// <summary>
    /// Execute binds the task, calls OnExecute and, if it is still running, OnUpdate in that same
    /// call; later calls only run OnUpdate. EndAction from outside Execute latches the result, so
    /// the next Execute returns it once instead of restarting. Interrupt resets the task to
    /// Resting.
    /// </summary>
    [Serializable]
    public abstract class ActionTask : Task
    {
        [NonSerialized] private Status _status = Status.Resting;
        [NonSerialized] private float _timeStarted;
        [NonSerialized] private bool _inExecute;
        [NonSerialized] private bool _latch;
        [NonSerialized] private bool _paused;

        public Status status => _status;
        public bool isRunning => _status == Status.Running;
        public bool isPaused => _paused;
        public float elapsedTime => isRunning ? ownerElapsedTime - _timeStarted : 0f;

        public Status Execute(Component agent, IBlackboard blackboard)
        {
            if (_paused)
            {
                _paused = false;
                OnResume();
            }
            if (_status == Status.Running)
            {
                _inExecute = true;
                OnUpdate();
                _inExecute = false;
                return _status;
            }
            if (_latch)
            {
                _latch = false;
                return _status;
            }
            if (!Set(agent, blackboard)) return _status = Status.Failure;
            _timeStarted = ownerElapsedTime;
            _status = Status.Running;
            _inExecute = true;
            OnExecute();
            if (_status == Status.Running) OnUpdate();
            _inExecute = false;
            return _status;
        }

        public void EndAction() => EndAction(true);
        public void EndAction(bool success) => EndAction((bool?)success);

        public void EndAction(bool? success)
        {
            if (_status != Status.Running) return;
            _paused = false;
            _status = success == true ? Status.Success : Status.Failure;
            _latch = !_inExecute;
            OnStop(success == null);
        }

        public void Pause()
        {
            if (!isRunning || _paused) return;
            _paused = true;
            OnPause();
        }

        internal void Interrupt()
        {
            EndAction(null);
            _latch = false;
            _paused = false;
            _status = Status.Resting;
        }

        protected virtual void OnExecute() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnStop() { }
        protected virtual void OnStop(bool interrupted) => OnStop();
        protected virtual void OnPause() { }
        protected virtual void OnResume() { }
    }

    [Serializable]
    public abstract class ActionTask<T> : ActionTask where T : class
    {
        public override Type agentType => typeof(T);
        public new T agent => base.agent as T;
    }
}
