using TalviNex.Core.ContentDatabase.Puzzle;

namespace TalviNex.Puzzles.StarSeaCave
{
    /// <summary>
    /// 신호를 수신하는 퍼즐 객체를 정의하는 인터페이스
    /// 
    /// 퍼즐 연결 시 ISignalTransmittable와 함께 연결
    /// </summary>
    public interface ISignalReceivable
    {
        /// <summary>
        /// 신호를 수신받았을 때 호출되는 메소드
        /// </summary>
        public void ReceiveSignal(ISignalTransmittable transmitter, bool signalState, SignalType signalType);
        
        /// <summary>
        /// The default does nothing, so receivers that only react to animated signals need not
        /// implement it.
        /// </summary>
        public void ReceiveSignalImmediately(ISignalTransmittable transmitter, bool signalState, SignalType signalType)
        {
        }
    }
}
