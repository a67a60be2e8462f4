/*
 * Wraps a save source that is either a file path or a byte array; each constructor stores the
 * value and sets Type, which callers check before casting Source.
 */
using System;

namespace TalviNex
{
    public class SavedDataSource
    {
        public enum SourceType
        {
            ByteArray,
            Path
        }

        private object _source;
        public SourceType Type { get; }
        public object Source => _source;

        // 조건부 은닉화로 구현
        public SavedDataSource(string filePath)
        {
            _source = filePath;
            Type = SourceType.Path;
        }

        public SavedDataSource(byte[] bytes)
        {
            _source = bytes;
            Type = SourceType.ByteArray;
        }
    }
}
