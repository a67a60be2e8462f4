/*
 * Holds string-keyed intrinsic values that IntrinsicValueEvaluator looks up by item key, plus the
 * category an item must fall under to have any intrinsic value at all.
 */
using Opsive.UltimateInventorySystem.Core;
using System;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class IntrinsicValueDataRecord : ContentTableRecord<string>
    {
        [field: SerializeField] public override string ID { get; internal set; }
        /// <summary>
        /// Min(1) keeps values entered in the inspector at 1 or more.
        /// </summary>
        [field: SerializeField, Min(1)] public int Value { get; private set; }
    }

    public class IntrinsicValueDataTable : UniqueKeyContentTableBase<string, IntrinsicValueDataRecord>
    {
        [field: SerializeField]
        public ItemCategory ValuableItemCategory { get; private set; }

        public override bool IsDefaultKey(string key)
        {
            return string.IsNullOrEmpty(key);
        }

        public override int GetHashCodeFromKey(string key)
        {
            return key?.GetHashCode() ?? 0;
        }
    }
}
