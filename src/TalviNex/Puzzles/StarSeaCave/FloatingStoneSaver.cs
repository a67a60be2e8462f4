/*
 * Keeps track of whether a floating stone has its mana flame, using either a boolean global
 * variable or a per-object save entry. In global-variable mode, OnEnable reads the variable, sets
 * it to true when the stone starts with a flame, and applies the result to the stone. Completing a
 * mana-flame turn-on also sets the variable to true. Otherwise Save writes a SaveData record and
 * Load restores it, falling back to the stone's initial flame when no record loads.
 */
using NaughtyAttributes;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class FloatingStoneSaver : MonoBehaviour, ISaveSession
    {
        /// <summary>
        /// The key is built from this component's unique ID, so each saver instance reads and
        /// writes its own entry.
        /// </summary>
        private string _saveKey => $"FloatingStone_{Core.UniqueIDManager.GetUniqueID(this)}";
        
        [SerializeField] private bool _useGlobalVariable;
        [ShowIf(nameof(_useGlobalVariable)), GlobalVariableSelector(GlobalVariableData.Type.Boolean)]
        [SerializeField] private int _unlockID;
        
        [SerializeField] private FloatingStone _floatingStone;

        private void OnEnable()
        {
            _floatingStone.OnTurnOnByManaFlameComplete += this.SaveGlobalVariable;
            
            if (_useGlobalVariable)
            {
                var isManaFlameSettedFromGlobalVariable = GlobalVariable.Get<bool>(_unlockID);

                // A stone that starts with a flame forces the variable to true, so its initial
                // flame is applied even before anything has been saved.
                if (!isManaFlameSettedFromGlobalVariable)
                {
                    if (_floatingStone.HasInitialManaFlame)
                    {
                        GlobalVariable.Set(_unlockID, true);
                        isManaFlameSettedFromGlobalVariable = true;
                    }
                }
                
                _floatingStone.ApplyFromSaveData(isManaFlameSettedFromGlobalVariable);
            }
        }
        
        private void OnDisable()
        {
            _floatingStone.OnTurnOnByManaFlameComplete -= this.SaveGlobalVariable;
        }

        public void Save()
        {
            if (_useGlobalVariable)
            {
                // In global mode, Save writes the current flame state, which can set the variable
                // back to false, and writes no per-object record.
                GlobalVariable.Set(_unlockID, _floatingStone.HasManaFlame);
                return;
            }

            var saveData = new SaveData
            {
                HasManaFlame = _floatingStone.HasManaFlame
            };
            
            SaveFunction.Save(_saveKey, saveData);
        }

        public void Load()
        {
            if (_useGlobalVariable)
            {
                // OnEnable에서 수행하므로 필요 없음
                return;
            }

            var isSuccess = SaveFunction.Load<SaveData>(_saveKey, out var saveData);
                
            // When nothing loads, only an initial flame is applied; a stone without one keeps its
            // current state.
            if (!isSuccess)
            {
                if (_floatingStone.HasInitialManaFlame)
                {
                    _floatingStone.ApplyFromSaveData(true);
                }

                return;
            }
                
            // Covers a load that reports success but yields no data object.
            if (saveData == null)
            {
                Debug.LogError($"[{nameof(FloatingStoneSaver)}] {_saveKey}에서 저장 데이터를 불러오지 못했습니다.", gameObject);
                return;
            }
                
            var hasManaFlame = saveData.HasManaFlame;
            
            _floatingStone.ApplyFromSaveData(hasManaFlame);
        }

        private void SaveGlobalVariable(FloatingStone _)
        {
            if (_useGlobalVariable)
            {
                // This handler only ever writes true; a lost flame is recorded only by Save.
                GlobalVariable.Set(_unlockID, true);
            }
        }

        [System.Serializable]
        internal class SaveData
        {
            public bool HasManaFlame;
        }
    }
}
