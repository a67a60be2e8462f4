/*
 * Base for components that emit puzzle signals. Subclasses call TransmitSignal or
 * TransmitSignalImmediately to raise one of two events, and receivers join or leave both events at
 * once through ConnectReceiver and DisconnectReceiver.
 */
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    public abstract class SignalTransmitterBase : MonoBehaviour, ISignalTransmittable
    {
        public event PuzzleSignalEmittedCallback SignalEmitted;
        public event PuzzleSignalEmittedCallback SignalImmediatelyEmitted;
        
        protected void TransmitSignal(bool signalState, Core.ContentDatabase.Puzzle.SignalType signalType)
        {
            SignalEmitted?.Invoke(this, signalState, signalType);
        }

        protected void TransmitSignalImmediately(bool signalState, Core.ContentDatabase.Puzzle.SignalType signalType)
        {
            SignalImmediatelyEmitted?.Invoke(this, signalState, signalType);
        }
        
        /// <summary>
        /// Receivers that do not override ReceiveSignalImmediately get the interface's empty
        /// default, so immediate signals reach them but do nothing. Connecting the same receiver
        /// twice delivers each signal twice, which is why each receiver here pairs one connect in
        /// OnEnable with one disconnect in OnDisable.
        /// </summary>
        public void ConnectReceiver(ISignalReceivable connectionTarget)
        {
            SignalEmitted += connectionTarget.ReceiveSignal;
            SignalImmediatelyEmitted += connectionTarget.ReceiveSignalImmediately;
        }
        
        /// <summary>
        /// Delegate removal matches by target and method, so passing the same receiver object
        /// removes both handlers added by ConnectReceiver.
        /// </summary>
        public void DisconnectReceiver(ISignalReceivable disconnectTarget)
        {
            SignalEmitted -= disconnectTarget.ReceiveSignal;
            SignalImmediatelyEmitted -= disconnectTarget.ReceiveSignalImmediately;
        }
    }
}
