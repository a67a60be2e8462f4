/*
 * Provides a serialized, read-only dictionary of records keyed by each record's own ID. Unity
 * serializes the record list, and after deserialization the ID list is rebuilt from it and a
 * lookup dictionary is filled; every read goes through one of these two. Subclasses supply what
 * counts as an unset key and how keys hash.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 유니크한 ID별 레코드를 가지는 컨텐츠 테이블입니다. 
    /// </summary>
    public abstract class UniqueKeyContentTableBase<TKey, TRecord> : ContentTableBase, IUniqueKeyTable<TKey, TRecord>, IDictionary<TKey, TRecord>, ISerializationCallbackReceiver
        where TRecord : ContentTableRecord<TKey>, new()
    {
        private const string LOG_PREFIX = "[UniqueKeyContentTableBase]";

        #region @


        /// <summary>
        /// Rebuilt from _records after each deserialization; it keeps list order, duplicate IDs and
        /// null IDs, and backs Keys and CopyTo.
        /// </summary>
        [SerializeField, HideInInspector]
        private List<TKey> _ids = new List<TKey>();

        [SerializeField]
        private List<TRecord> _records = new List<TRecord>();

        #region 인터페이스 구현

        public abstract bool IsDefaultKey(TKey key);

        public abstract int GetHashCodeFromKey(TKey key);

        /// <summary>
        /// Keys and Values expose the raw lists, while the IDictionary Keys and Values come from
        /// the lookup, so a duplicated ID shows here twice but there once; Count likewise counts
        /// list entries.
        /// </summary>
        public virtual IReadOnlyCollection<TKey> Keys => _ids;
        public virtual IReadOnlyCollection<TRecord> Values => _records;
        ICollection<TKey> IDictionary<TKey, TRecord>.Keys => _cachedLookupTable.Keys;
        ICollection<TRecord> IDictionary<TKey, TRecord>.Values => _cachedLookupTable.Values;
        public int Count => _records.Count;
        public bool IsReadOnly => true;

        /// <summary>
        /// Holds only the first record for each non-null ID; null records and records with a null
        /// ID are left out.
        /// </summary>
        private Dictionary<TKey, TRecord> _cachedLookupTable = new Dictionary<TKey, TRecord>();

        public TRecord this[TKey key]
        {
            get => _cachedLookupTable[key];
            set => ThrowIfPlaying();
        }

        public virtual void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// With records whose IDs are A, B, A, _ids holds all three while the lookup keeps two
        /// entries, A mapping to the first record.
        /// </summary>
        public virtual void OnAfterDeserialize()
        {
            _ids.Clear();
            _ids.AddRange(_records.Select(record => record.ID));

            _cachedLookupTable.Clear();
            foreach (var record in _records)
            {
                if (record != null && record.ID != null && !_cachedLookupTable.ContainsKey(record.ID))
                    _cachedLookupTable[record.ID] = record;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool ContainsID(TKey id) => _cachedLookupTable.ContainsKey(id);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool ContainsRecord(TRecord record) => _cachedLookupTable.ContainsValue(record);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool TryGetRecord(TKey key, out TRecord record) => _cachedLookupTable.TryGetValue(key, out record);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void ThrowIfPlaying()
        {
            if (Application.isPlaying)
                throw new InvalidOperationException($"{LOG_PREFIX} 이 동작은 플레이 도중에 사용할 수 없습니다.");
        }

        public void Add(KeyValuePair<TKey, TRecord> keyRecordPair)
        {
            ThrowIfPlaying();
        }

        public void Clear()
        {
            ThrowIfPlaying();
        }

        public void CopyTo(KeyValuePair<TKey, TRecord>[] array, int arrayIndex)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array));

            // arrayIndex must point inside the array, so an empty array always throws here, even
            // with no records.
            if (arrayIndex < 0 || array.Length <= arrayIndex)
                throw new IndexOutOfRangeException();


            var index = 0;
            // Copies paired list entries by position until the array or the shorter list runs out:
            // 4 records copied into a 5-slot array at index 3 fill only slots 3 and 4.
            while (arrayIndex < array.Length && index < _records.Count && index < _ids.Count)
            {
                array[arrayIndex] = new(_ids[index], _records[index]);
                arrayIndex++;
                index++;
            }
        }

        public bool Remove(KeyValuePair<TKey, TRecord> keyRecordPair)
        {
            ThrowIfPlaying();
            return true;
        }

        public void Add(TKey key, TRecord record)
        {
            ThrowIfPlaying();
        }

        public bool Remove(TKey key)
        {
            ThrowIfPlaying();
            return true;
        }

        bool IDictionary<TKey, TRecord>.TryGetValue(TKey key, out TRecord record) => TryGetRecord(key, out record);

        bool IDictionary<TKey, TRecord>.ContainsKey(TKey key) => ContainsID(key);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Contains(KeyValuePair<TKey, TRecord> item) => _cachedLookupTable.Contains(item);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IEnumerator<KeyValuePair<TKey, TRecord>> GetEnumerator() => _cachedLookupTable.GetEnumerator();

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion

        #endregion
    }
}
