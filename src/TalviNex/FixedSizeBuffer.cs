/*
 * Holds a fixed ring of slots addressed relative to a movable pivot. Callers read and write the
 * current, previous or next slot by offset, and advance the pivot to rotate those roles without
 * copying values. Every index passes through Modular, so any offset, however large or negative,
 * wraps into the array.
 */
using System;

namespace TalviNex
{
    public class FixedSizeBuffer<T>
    {
        /// <summary>
        /// Named offsets from the pivot; the int overloads accept any other offset as well.
        /// </summary>
        public enum BufferOrder
        {
            Previous = -1,
            Current = 0,
            Next = 1
        }
        private T[] _buffer { get; }
        private int Size { get; }
        private int Pivot { get; set; }
        
        /// <summary>
        /// With the default size of 2 the buffer works as a double buffer: Current and Next name
        /// the two slots, Previous reaches the same slot as Next, and MovePivot swaps them.
        /// </summary>
        public FixedSizeBuffer(int size = 2)
        {
            Size = Math.Abs(size);
            _buffer = new T[size];
            Pivot = 0;

            for (int index = 0; index < size; index++)
            {
                Set(default(T), index);
            }
            
        }

        private T this[int index]
        {
            get { return _buffer[index]; }
            set { _buffer[index] = value; }
        }

        public T Get()
        {
            return Get(BufferOrder.Current);
        }

        public T Get(BufferOrder order)
        {
            return Get((int)order);
        }

        public T Get(int order)
        {
            return this[GetPositiveIndex(order)];
        }
        
        public void Set(T value)
        {
            Set(value, BufferOrder.Current);
        }

        public void Set(T value, BufferOrder order)
        {
            Set(value, (int)order);
        }

        public void Set(T value, int order)
        {
            this[GetPositiveIndex(order)] = value;
        }

        public void MovePivot()
        {
            MovePivot(BufferOrder.Next);
        }

        public void MovePivot(BufferOrder order)
        {
            MovePivot((int)order);
        }

        public void MovePivot(int order)
        {
            Pivot = Modular(Pivot + order, Size);
        }

        private int GetPositiveIndex(int order)
        {
            return Modular(Pivot + order , Size); //C#에서 음수 나머지 결과가 이상해서 수돌 연산을 추가함.
        }

        /// <summary>
        /// Wraps value into 0..modular-1; for example, with Size 3, Pivot 0 and offset -4, -4 % 3
        /// is -1, and adding 3 gives slot 2.
        /// </summary>
        private int Modular(int value, int modular)
        {
            int remainder = value % modular;
            if (remainder >= 0)
            {
                return remainder;
            }
            return remainder + modular;
        }
    }
}
