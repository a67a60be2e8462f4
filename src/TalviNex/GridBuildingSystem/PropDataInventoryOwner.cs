/*
 * Saves and loads a PropDataInventory under a configurable key through the shared save system, and
 * skips both when saving is turned off. Save first syncs the inventory's serialized list from its
 * dictionary. Load replaces the inventory only when the key exists and loads, then rebuilds the
 * dictionary before ErrorRecovery reads it.
 */
using System.Collections;
using NaughtyAttributes;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public class PropDataInventoryOwner : AbstractMonoSavable
    {
        [SerializeField, ShowIf(nameof(_useSave))]
        private string _saveKey;
        [SerializeField]
        private PropDataInventory _inventory;
        [SerializeField]
        private bool _useSave = true;
        public PropDataInventory Inventory => _inventory;
        public override IEnumerator Save()
        {
            if (!_useSave) yield break;
            _inventory.OnBeforeSerialize();
            SaveFunction.Save(_saveKey, _inventory);
        }
        public override IEnumerator Load()
        {
            if (!_useSave) yield break;
            if (SaveFunction.KeyExists(_saveKey) && SaveFunction.Load(_saveKey, out PropDataInventory inventory))
            {
                _inventory = inventory;
                _inventory.OnAfterDeserialize();
                _inventory.ErrorRecovery();
            }
        }
    }
}
