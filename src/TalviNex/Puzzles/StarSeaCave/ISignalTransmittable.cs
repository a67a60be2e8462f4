/*
 * Contract for a puzzle element that raises SignalEmitted with itself, a boolean state and a
 * signal type, and that connects or disconnects receivers.
 */
using TalviNex.Core.ContentDatabase.Puzzle;

namespace TalviNex.Puzzles.StarSeaCave
{
    /// <summary>
    /// 퍼즐 결과 신호 송신 인터페이스
    /// </summary>
    public interface ISignalTransmittable
    {
        public event PuzzleSignalEmittedCallback SignalEmitted;

        public void ConnectReceiver(ISignalReceivable connectionTarget);
        public void DisconnectReceiver(ISignalReceivable disconnectTarget);
    }

    public delegate void PuzzleSignalEmittedCallback(
        ISignalTransmittable transmitter, bool signalState, SignalType signalType);
}
