/*
 * Persists the gate unlock list and the per-gate use counts held by the GateUsageDataHandler on
 * the same object, using SaveFunction under two fixed keys.
 */
using System.Collections;
using System.Collections.Generic;
using TalviNex.Save;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{

[DisallowMultipleComponent]
[RequireComponent(typeof(GateUsageDataHandler))]
public class GateUsageDataSaver : AbstractMonoSavable
{
    readonly string UNLOCK_DATA_SAVE_KEY = "GateUsageDataHandler_UnlockData";
    readonly string USE_COUNT_SAVE_KEY = "GateUsageDataHandler_UseCount";

    [SerializeField] GateUsageDataHandler _dataHandler;

    /// <summary>
    /// Fills the handler reference before Save and Load need it.
    /// </summary>
    void Awake()
    {
        if (_dataHandler == null)
        {
            _dataHandler = GetComponent<GateUsageDataHandler>();
        }
    }

    public override IEnumerator Save()
    {
        // Each collection is written only when it has at least one entry; an empty one leaves its
        // key untouched.
        if (_dataHandler._unlockedGateList.Count > 0)
        {
            SaveFunction.Save(UNLOCK_DATA_SAVE_KEY, _dataHandler._unlockedGateList);
        }
        if (_dataHandler._useCountData.Count > 0)
        {
            SaveFunction.Save(USE_COUNT_SAVE_KEY, _dataHandler._useCountData);
        }
        yield break;
    }

    public override IEnumerator Load()
    {
        // Each collection is replaced only when its key exists, so on a first run the handler
        // keeps the values it already holds.
        if (SaveFunction.KeyExists(UNLOCK_DATA_SAVE_KEY))
        {
            List<string> unlockData;
            SaveFunction.Load(UNLOCK_DATA_SAVE_KEY, out unlockData);
            // The handler's list is swapped for the loaded instance, not merged into it; the same
            // holds for the use-count dictionary below.
            _dataHandler._unlockedGateList = unlockData;
        }
        if (SaveFunction.KeyExists(USE_COUNT_SAVE_KEY))
        {
            Dictionary<string, int> useCountData;
            SaveFunction.Load(USE_COUNT_SAVE_KEY, out useCountData);
            _dataHandler._useCountData = useCountData;
        }

        yield break;
    }
}
}
