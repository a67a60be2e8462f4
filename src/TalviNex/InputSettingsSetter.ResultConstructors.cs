/*
 * Constructors for two InputSettingsSetter result structs. DraftResult swaps a null read-only
 * conflict set for an empty array. ConflictScanResult stores both sets as given.
 */
using System;
using System.Collections.Generic;

namespace TalviNex
{
    public static partial class InputSettingsSetter
    {
        public readonly partial struct DraftResult
        {
            // No read-only conflict is an empty set: the settings page counts it after every rebind.
            public DraftResult(DraftEvalResult result, Action finalizeStep, IReadOnlyCollection<string> readOnlyConflictIDs)
            {
                Result = result;
                FinalizeStep = finalizeStep;
                ReadOnlyConflictIDs = readOnlyConflictIDs ?? Array.Empty<string>();
            }
        }

        private readonly partial struct ConflictScanResult
        {
            public ConflictScanResult(IReadOnlyCollection<string> conflictIds, IReadOnlyCollection<string> readOnlyConflictIds)
            {
                ConflictIds = conflictIds;
                // Null is kept here, so code reading ConflictIds or ReadOnlyConflictIds must allow
                // for it.
                ReadOnlyConflictIds = readOnlyConflictIds;
            }
        }
    }
}
