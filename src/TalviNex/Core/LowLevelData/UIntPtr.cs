/*
 * Wraps a 32-bit unsigned number in a struct that Unity can serialize through its private field.
 * Conversions, equality, hashing and text all read that one field.
 */
using System;
using UnityEngine;

namespace TalviNex.Core.LowLevelData
{
    [Serializable]
    public struct UIntPtr {
        [SerializeField]
        private uint _value;
        public uint Value
        {
            get => _value;
            set => _value = value;
        }

        public UIntPtr(uint x) {
            _value = x;
        }
        public UIntPtr(ulong value) {
            // The cast keeps only the low 32 bits, so 0x1_0000_0005 is stored as 5.
            _value = (uint) value;
        }

        public static
        implicit operator uint(UIntPtr ptr) {
            return ptr.Value;
        }
        /// <summary>
        /// Reading out as uint is implicit, while wrapping a uint needs an explicit cast.
        /// </summary>
        public static
        explicit operator UIntPtr(uint value) {
            return new UIntPtr(value);
        }

        public bool Equals(UIntPtr other) {
            return other._value.Equals(_value);
        }
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            // The check is handed to obj with the raw uint, so a boxed uint of equal value also
            // counts as equal.
            return obj.Equals(_value);
        }
        public override int GetHashCode() {
            return _value.GetHashCode();
        }
        public override string ToString() {
            return _value.ToString();
        }

        public uint ToUInt32() {
            return _value;
        }
        public ulong ToUInt64() {
            // Widening keeps the value exactly, and the upper 32 bits are always zero.
            return _value;
        }

        public static bool
        operator==(UIntPtr value1, UIntPtr value2)
        {
            return value1.Value == value2.Value;
        }
        public static bool
        operator!=(UIntPtr value1, UIntPtr value2)
        {
            return value1.Value != value2.Value;
        }
    }
}
