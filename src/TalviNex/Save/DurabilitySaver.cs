/*
 * Persists a Durability component's current value under a key built from its save key parts and
 * this object's unique ID.
 */
using TalviNex.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalviNex.Save;

namespace TalviNex.Save
{
    [RequireComponent(typeof(UniqueIDReference))]
    [RequireComponent(typeof(Durability))]
    public class DurabilitySaver : AbstractMonoSavable
    {
        private Durability _durability;
        private string _saveKey=string.Empty;

        private void Awake()
        {
            _durability = this.GetComponent<Durability>();
            // For parts {"A","B"} and ID 7, the key becomes "A_B_7_Durability".
            foreach (var key in _durability.SaveKey)
            {
                _saveKey+=key+"_";
            }
            _saveKey+=UniqueIDManager.GetUniqueID(this) + "_Durability";
        }
        public override IEnumerator Save()
        {
            SaveFunction.Save<float>(_saveKey, _durability.CurrentValue);
            yield break;
        }
        public override IEnumerator Load()
        {
            // When no saved entry exists, the value set in Awake is kept.
            if (SaveFunction.KeyExists(_saveKey))
            {
                _durability.CurrentValue = SaveFunction.Load<float>(_saveKey);
            }
            yield return null;
        }
    }
}
