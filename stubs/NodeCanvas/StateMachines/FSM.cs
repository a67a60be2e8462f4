// Stand-in for NodeCanvas.StateMachines.FSM (NodeCanvas): a finite state machine graph entering its start state, updating the
// current state each frame and moving along the first transition that passes; it stops when a state without transitions finishes.
using System;
using System.Linq;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.StateMachines
{
    /// <summary>
    /// Starting enters startState. Each update runs the current state, which checks its transitions
    /// first, and stops the graph with that state's result once a state without connections has
    /// finished, or at once if there is no current state. EnterState exits the old state before
    /// entering the new one and refuses a 101st entry per update.
    /// </summary>
    public class FSM : Graph
    {
        [NonSerialized] private FSMState _current;
        [NonSerialized] private FSMState _previous;
        [NonSerialized] private int _transitionsThisUpdate;

        public FSMState currentState => _current;
        public FSMState previousState => _previous;
        public string currentStateName => _current?.name;
        public string previousStateName => _previous?.name;
        public FSMState startState { get => primeNode as FSMState; set => primeNode = value; }

        protected override Connection CreateConnection() => new FSMConnection();

        public FSMConnection ConnectStates(FSMState source, FSMState target, ConditionTask condition = null)
        {
            var c = (FSMConnection)ConnectNodes(source, target);
            c.condition = condition;
            return c;
        }

        protected override void OnGraphStarted()
        {
            _current = null;
            EnterState(startState);
        }

        protected override void OnGraphUpdate()
        {
            _transitionsThisUpdate = 0;
            if (_current == null)
            {
                Stop(false);
                return;
            }
            _current.Update();
            if (_current != null && _current.outConnections.Count == 0 && (_current.status == Status.Success || _current.status == Status.Failure))
            {
                Stop(_current.status == Status.Success);
            }
        }

        protected override void OnGraphStoped()
        {
            if (_current != null) _current.Exit();
            _previous = _current;
            _current = null;
        }

        protected override void OnGraphPaused() => _current?.Pause();

        public bool EnterState(FSMState newState)
        {
            if (!isRunning || newState == null) return false;
            if (++_transitionsThisUpdate > 100)
            {
                Debug.LogError($"[NodeCanvas] FSM '{name}' keeps transitioning within one update; stopped at '{newState.name}'.");
                return false;
            }
            if (_current != null) _current.Exit();
            _previous = _current;
            _current = newState;
            newState.Enter();
            return true;
        }

        public FSMState GetStateWithName(string stateName) => allNodes.OfType<FSMState>().FirstOrDefault(s => s.name == stateName);

        public FSMState TriggerState(string stateName)
        {
            var state = GetStateWithName(stateName);
            return state != null && EnterState(state) ? state : null;
        }

        public string[] GetStateNames() => allNodes.OfType<FSMState>().Select(s => s.name).ToArray();
    }
}
