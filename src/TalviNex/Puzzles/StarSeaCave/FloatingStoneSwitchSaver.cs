/*
 * Saves and loads a floating stone switch's mana-flame flag under a key built from a fixed prefix
 * and this component's unique ID. If no entry exists, the switch gets a flame only when it is
 * configured to start with one; otherwise it is left as the scene set it.
 */
using NaughtyAttributes;
using TalviNex.Core;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class FloatingStoneSwitchSaver : MonoBehaviour, ISaveSession
    {
        private const string SAVE_KEY_PREFIX = "FloatingStoneSwitch_";
        
        [SerializeField, Required] private FloatingStoneSwitch _floatingStoneSwitch;

        /// <summary>
        /// Rebuilt on every access, so the key depends on `UniqueIDManager` returning the same ID
        /// for this component across sessions.
        /// </summary>
        private string _saveKey => SAVE_KEY_PREFIX + UniqueIDManager.GetUniqueID(this);

        public void Save()
        {
            if (!_floatingStoneSwitch)
            {
                Debug.LogError("[FloatingStoneSwitchSaver] FloatingStoneSwitch이 비어있습니다.", this);
                return;
            }

            var saveData = new SaveData()
            {
                HasManaFlame = _floatingStoneSwitch.HasManaFlame,
            };
            SaveFunction.Save(_saveKey, saveData);
        }

        public void Load()
        {
            if (!_floatingStoneSwitch)
            {
                Debug.LogError("[FloatingStoneSwitchSaver] FloatingStoneSwitch이 비어있습니다.", this);
                return;
            }
            
            var isSuccessLoad = SaveFunction.Load(_saveKey, out SaveData saveData);
            if (isSuccessLoad == false)
            {
                // With no entry saved, a switch that starts with a flame is given one through the
                // normal restore path. Any other switch is left untouched.
                if (_floatingStoneSwitch.HasInitialManaFlame)
                {
                    _floatingStoneSwitch.ApplyFromSaveData(new SaveData() { HasManaFlame = true });
                }
                return;
            }

            // A load that reports success but returns null is logged, and nothing is applied.
            if (saveData == null)
            {
                Debug.LogError($"[FloatingStoneSwitchSaver] {_saveKey}에서 저장 데이터를 불러오지 못했습니다.", gameObject);
                return;
            }

            _floatingStoneSwitch.ApplyFromSaveData(saveData);
        }

        [System.Serializable]
        public class SaveData
        {
            public bool HasManaFlame;
        }
    }
}
