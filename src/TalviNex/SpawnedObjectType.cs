/*
 * Bit flags for a spawned instance's kind; All sets every bit.
 */
using System;

namespace TalviNex
{
    [Flags]
    public enum SpawnedObjectType
    {
        None = 0,
        Unique = 1 << 0,
        Additional = 1 << 1,
        All = int.MaxValue
    }
}
