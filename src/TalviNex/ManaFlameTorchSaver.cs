/*
 * Saves and loads a ManaFlameTorch's lit flag under a key built from this component's unique ID.
 * When no save exists, the torch's initial flag is applied through the same ApplyFromSaveData
 * path, so a torch that starts lit also loads lit.
 */
using NaughtyAttributes;
using TalviNex.Core;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    public class ManaFlameTorchSaver : MonoBehaviour, ISaveSession
    {
        [SerializeField]
        [Required]
        private ManaFlameTorch _manaFlameTorch;

        private const string SAVE_KEY_PREFIX = "ManaFlameTorch_";

        private string _saveKey => SAVE_KEY_PREFIX + UniqueIDManager.GetUniqueID(this);

        private void OnValidate()
        {
            // Fills the reference from the same GameObject when it is left empty in the inspector.
            if (_manaFlameTorch == false)
            {
                _manaFlameTorch = GetComponent<ManaFlameTorch>();
            }
        }

        [System.Serializable]
        internal class SaveData
        {
            public bool HasManaFlame;
        }
        public void Save()
        {
            var saveData = new SaveData
            {
                HasManaFlame = _manaFlameTorch.HasManaFlame
            };
            SaveFunction.Save(_saveKey, saveData);
        }

        public void Load()
        {
            var successful = SaveFunction.Load(_saveKey, out SaveData saveData);
            if (successful == false)
            {
                _manaFlameTorch.ApplyFromSaveData(new SaveData
                {
                    HasManaFlame = _manaFlameTorch.HasInitialManaFlame
                });
                return;
            }
            
            // A load that reports success but yields null is logged, and the torch is left
            // unchanged.
            if (saveData == null)
            {
                Debug.LogError($"[{nameof(ManaFlameTorchSaver)}] " + _saveKey + "에서 저장 데이터를 불러오지 못했습니다.", gameObject);
                return;
            }
            
            _manaFlameTorch.ApplyFromSaveData(saveData);
        }
    }
}
