using System.Collections.Generic;

namespace TalviNex
{
    /// <summary>
    /// 기록된 로그 이벤트들을 버퍼에 순차적으로 담아 두는 용도의 클래스.
    /// </summary>
    public class LogBuffer
    {
        /// <summary>
        /// FIFO, so logs reach the files in the order they were written.
        /// </summary>
        private readonly Queue<ILogSchema> _buffer = new();

        public LogBuffer() {}

        public LogBuffer(LogBuffer other)
        {
            // Shallow copy: the new queue holds the same log objects as the original.
            _buffer = new Queue<ILogSchema>(other._buffer);
        }

        public bool IsEmpty => _buffer.Count == 0;

        /// <summary>
        /// 전달된 로그를 버퍼에 담는다.
        /// </summary>
        public void Add(ILogSchema log)
        {
            _buffer.Enqueue(log);
        }

        /// <summary>
        /// 버퍼에서 로그를 꺼낸다.
        /// 꺼낸 로그는 버퍼에서 제거된다.
        /// </summary>
        /// <returns>버퍼에 로그가 없을 경우 false 반환.</returns>
        public bool TryTakeOut(out ILogSchema log)
        {
            // Returns false on an empty queue instead of throwing, so callers can drain it with a
            // while loop.
            if (_buffer.Count == 0)
            {
                log = null;
                return false;
            }

            log = _buffer.Dequeue();
            return true;
        }

        public void Clear()
        {
            _buffer.Clear();
        }
    }
}
