using System;
using System.Collections.Generic;

namespace TalviNex
{
    public static partial class InputSettingsSetter
    {
        public readonly partial struct DraftResult
        {
            public DraftResult(DraftEvalResult result, Action finalizeStep, IReadOnlyCollection<string> readOnlyConflictIDs)
            {
                Result = result;
                FinalizeStep = finalizeStep;
                ReadOnlyConflictIDs = readOnlyConflictIDs;
            }
        }

        private readonly partial struct ConflictScanResult
        {
            public ConflictScanResult(IReadOnlyCollection<string> conflictIds, IReadOnlyCollection<string> readOnlyConflictIds)
            {
                ConflictIds = conflictIds;
                ReadOnlyConflictIds = readOnlyConflictIds;
            }
        }
    }
}
