/*
 * Saves one BellTower's installed and rung flags under a key made of a fixed prefix plus this
 * component's unique ID, and restores them through the tower's ApplyFromSaveData.
 */
using NaughtyAttributes;
using TalviNex.Core;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class BellTowerSaver : MonoBehaviour, ISaveSession
    {
        [SerializeField][Required]
        [Label("종탑")]
        private BellTower _bellTower;
        private const string SAVE_KEY_PREFIX = "BellTower_";

        /// <summary>
        /// Built on every access, so save and load only match if UniqueIDManager gives this
        /// component the same ID both times.
        /// </summary>
        private string _saveKey => SAVE_KEY_PREFIX + UniqueIDManager.GetUniqueID(this);
        
        public void Save()
        {
            if (!_bellTower)
            {
                Debug.LogError("[BellTowerSaver] BellTower이 비어있습니다.", this);
                return;
            }
            
            SaveData saveData = new SaveData() { HasBell = _bellTower.HasBell, IsBellRung = _bellTower.IsBellRung };

            SaveFunction.Save(_saveKey, saveData);
        }

        public void Load()
        {
            if (!_bellTower)
            {
                Debug.LogError("[BellTowerSaver] BellTower이 비어있습니다.", this);
                return;
            }
            
            bool succeed = SaveFunction.Load(_saveKey, out SaveData saveData);
            
            // No saved entry yet: a tower marked with an initial bell gets an installed, unrung
            // bell, and any other tower keeps its default state.
            if (!succeed)
            {
                if (_bellTower.HasInitialBell)
                {
                    _bellTower.ApplyFromSaveData(new SaveData() { HasBell = true, IsBellRung = false });
                }
                
                return;
            }
            
            // Load reported success but gave no data, so the tower is left untouched.
            if (saveData is null)
            {
                Debug.LogError($"[{nameof(BellTowerSaver)}] {_saveKey}에서 저장 데이터를 불러오지 못했습니다.", gameObject);
                return;
            }
            
            _bellTower.ApplyFromSaveData(saveData);
        }

        /// <summary>
        /// ApplyFromSaveData applies each of these two flags on its own.
        /// </summary>
        [System.Serializable]
        internal class SaveData
        {
            public bool HasBell;
            public bool IsBellRung;
        }
    }
}
