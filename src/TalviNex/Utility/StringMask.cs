/*
 * A serializable set of selected string options, plus an attribute that lists the options a field
 * may choose from. HasFlag is a plain membership test over the stored array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.Utility
{
    [Serializable]
    public class StringMask
    {
        [SerializeField] string[] _mask;
        public IReadOnlyList<string> Values => _mask;

        // 값이 마스크에 포함되는 옵션인지 확인합니다.
        public bool HasFlag(string value)
        {
            // Exact, case-sensitive match using the default string comparer.
            return _mask.Contains(value);
        }

        public StringMask()
        {
        }

        /// <summary>
        /// When an explicit array is passed, that same array is stored, so later changes to it by
        /// the caller show up in the mask.
        /// </summary>
        public StringMask(params string[] args)
        {
            _mask = args;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class StringMaskDataAttribute : PropertyAttribute
    {
        public string[] Options { get; }

        public StringMaskDataAttribute(params string[] options)
        {
            Options = options;
        }
    }
}
