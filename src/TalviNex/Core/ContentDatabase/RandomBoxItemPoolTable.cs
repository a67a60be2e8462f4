/*
 * Registry of random box item pools keyed by their ID, held in a serialized dictionary. Pools are
 * added internally, and empty or duplicate IDs are rejected with an error. Lookups use a
 * try-pattern that gives null and false for empty or unknown keys.
 */
using System;
using System.Collections.Generic;
using Opsive.Shared.Inventory;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.ItemPoolingRule;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class RandomBoxItemPoolDictionary : SerializableDictionary<string, RandomBoxItemPool>
    {
    }
    
    public class RandomBoxItemPoolTable : ContentTableBase
    {
        [SerializeField] private RandomBoxItemPoolDictionary _randomBoxItemPoolDictionary = new();

        internal void AddRandomBoxItemPool(RandomBoxItemPool randomBoxItemPool)
        {
            if (string.IsNullOrEmpty(randomBoxItemPool.ID))
            {
                Debug.LogError($"[RandomBoxItemPoolTable] {randomBoxItemPool.name}의 ID가 비어있습니다.", randomBoxItemPool);
                return;
            }

            // The first pool registered under an ID stays. A later pool with the same ID is logged
            // and dropped.
            if (!_randomBoxItemPoolDictionary.TryAdd(randomBoxItemPool.ID, randomBoxItemPool))
            {
                Debug.LogError($"[RandomBoxItemPoolTable] {randomBoxItemPool.ID}는 이미 존재하는 ID입니다.", randomBoxItemPool);
            }
        }

        public bool TryFindRandomBoxItemPool(string key, out RandomBoxItemPool randomBoxItemPool)
        {
            // Empty keys are rejected before the dictionary is touched.
            if (string.IsNullOrEmpty(key))
            {
                randomBoxItemPool = null;
                return false;
            }

            if (!_randomBoxItemPoolDictionary.ContainsKey(key))
            {
                randomBoxItemPool = null;
                return false;
            }

            randomBoxItemPool = _randomBoxItemPoolDictionary[key];
            return true;
        }
    }
}
