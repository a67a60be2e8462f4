// Stand-in for UnityEngine.InputSystem.Utilities.ReadOnlyArray<T> and ReadOnlyArrayExtensions (Input System).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        internal readonly TValue[] m_Array;
        /// <summary>
        /// Wraps the whole array. This stub has no offset-and-length constructor like the Input
        /// System's ReadOnlyArray.
        /// </summary>
        public ReadOnlyArray(TValue[] array) { m_Array = array; }
        public int Count => m_Array?.Length ?? 0;
        /// <summary>
        /// An index out of range throws IndexOutOfRangeException in this stub, while the Input
        /// System's ReadOnlyArray throws ArgumentOutOfRangeException.
        /// </summary>
        public TValue this[int index] => m_Array != null ? m_Array[index] : throw new IndexOutOfRangeException();
        public TValue[] ToArray() => m_Array == null ? Array.Empty<TValue>() : (TValue[])m_Array.Clone();
        public int IndexOf(Predicate<TValue> predicate) => m_Array == null ? -1 : Array.FindIndex(m_Array, predicate);
        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(m_Array ?? Array.Empty<TValue>())).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public static implicit operator ReadOnlyArray<TValue>(TValue[] array) => new ReadOnlyArray<TValue>(array);
    }

    public static class ReadOnlyArrayExtensions
    {
        public static bool Contains<TValue>(this ReadOnlyArray<TValue> array, TValue value) where TValue : IEquatable<TValue>
        {
            foreach (var v in array) if (v.Equals(value)) return true;
            return false;
        }

        public static bool ContainsReference<TValue>(this ReadOnlyArray<TValue> array, TValue value) where TValue : class
        {
            foreach (var v in array) if (ReferenceEquals(v, value)) return true;
            return false;
        }

        public static int IndexOfReference<TValue>(this ReadOnlyArray<TValue> array, TValue value) where TValue : class
        {
            for (var i = 0; i < array.Count; i++) if (ReferenceEquals(array[i], value)) return i;
            return -1;
        }
    }
}
