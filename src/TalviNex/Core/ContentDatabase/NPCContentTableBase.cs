/*
 * Generic base for NPC tables that holds a serialized array of records derived from
 * NPCTableFieldBase, with lookup by NPC ID and a cached array of all IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace TalviNex.Core.ContentDatabase
{
    public abstract class NPCContentTableBase<T> : ContentTableBase where T : NPCTableFieldBase
    {
        [SerializeField]
        protected T[] _records;
        [SerializeField] private List<string> Editor_npcIDsToExclude;
        private string[] _cachedNpcIDs;


        protected T GetField(string npcID)
        {
            // Linear search returning the first record whose _npcID matches, or null when none
            // does.
            return Array.Find(_records, x => x._npcID == npcID);
        }
        
        
        public IReadOnlyList<string> GetNpcIDs()
        {
            // The ID array is built once from _records and then reused; it is rebuilt only while
            // empty, so later changes to _records are not picked up.
            if (_cachedNpcIDs is null || _cachedNpcIDs.Length <= 0)
            {
                _cachedNpcIDs = _records.Select(x => x._npcID).ToArray();
            }

            return _cachedNpcIDs;
        }
    }
}
