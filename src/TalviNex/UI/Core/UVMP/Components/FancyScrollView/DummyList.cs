using System;
using System.Collections;
using System.Collections.Generic;

namespace TalviNex.UI.Core.UVMP.Components.FancyScrollView
{
    /// <summary>
    /// The items source a fancy scroll or grid view is fed: each entry is its own index, so the cells only learn
    /// which index they show and ask their presenter for the data. Count is the number of slots to display (padded
    /// with empty slots); DataCount is the number of real entries. Both are read live through the given delegates.
    /// </summary>
    public class DummyList : IList<int>, IDisposable
    {
        Func<int> _getCount;
        Func<int> _getDataCount;

        public DummyList(Func<int> getCount, Func<int> getDataCount)
        {
            _getCount = getCount;
            _getDataCount = getDataCount;
        }

        public int Count => _getCount?.Invoke() ?? 0;
        public int DataCount => _getDataCount?.Invoke() ?? 0;
        public bool IsReadOnly => true;

        public int this[int index]
        {
            get => (uint)index < (uint)Count ? index : throw new ArgumentOutOfRangeException(nameof(index));
            set => throw new NotSupportedException();
        }

        public int IndexOf(int item) => Contains(item) ? item : -1;
        public bool Contains(int item) => item >= 0 && item < Count;

        public void CopyTo(int[] array, int arrayIndex)
        {
            for (int i = 0, count = Count; i < count; i++)
                array[arrayIndex + i] = i;
        }

        public IEnumerator<int> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return i;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Add(int item) => throw new NotSupportedException();
        public void Insert(int index, int item) => throw new NotSupportedException();
        public bool Remove(int item) => throw new NotSupportedException();
        public void RemoveAt(int index) => throw new NotSupportedException();
        public void Clear() => throw new NotSupportedException();

        public void Dispose()
        {
            _getCount = null;
            _getDataCount = null;
        }
    }
}
