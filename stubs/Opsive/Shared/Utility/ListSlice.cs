// Stand-in for Opsive.Shared.Utility.ListSlice<T> (Opsive shared): a read-only window onto a list or array.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Opsive.Shared.Utility
{
    public struct ListSlice<T> : IReadOnlyList<T>
    {
        private readonly IReadOnlyList<T> m_List;
        private readonly int m_Start;
        private readonly int m_End;

        public ListSlice(IReadOnlyList<T> list) : this(list, 0, list?.Count ?? 0) { }
        public ListSlice(IReadOnlyList<T> list, int start) : this(list, start, list?.Count ?? 0) { }
        public ListSlice(IReadOnlyList<T> list, int start, int end)
        {
            m_List = list;
            m_Start = start;
            m_End = end;
        }
        public ListSlice(T[] array) : this((IReadOnlyList<T>)array) { }
        public ListSlice(List<T> list) : this((IReadOnlyList<T>)list) { }
        public ListSlice(T[] array, int start, int end) : this((IReadOnlyList<T>)array, start, end) { }
        public ListSlice(List<T> list, int start, int end) : this((IReadOnlyList<T>)list, start, end) { }

        public int Count => m_List == null ? 0 : m_End - m_Start;
        public T this[int index] {
            get {
                if (index < 0 || index >= Count) throw new IndexOutOfRangeException();
                return m_List[m_Start + index];
            }
        }

        public T[] ToArray()
        {
            var array = new T[Count];
            for (int i = 0; i < array.Length; i++) array[i] = m_List[m_Start + i];
            return array;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++) yield return m_List[m_Start + i];
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public static implicit operator ListSlice<T>(T[] array) => new ListSlice<T>(array);
        public static implicit operator ListSlice<T>(List<T> list) => new ListSlice<T>(list);
    }
}
