/*
 * Persists a SignalGate's completed flag under a key built from a fixed prefix and this
 * component's unique ID, and restores it through SignalGate.LoadCompleteState.
 */
using UnityEngine;
using TalviNex.Core;
using TalviNex.Save;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class SignalGateSaver : MonoBehaviour, ISaveSession
    {
        [System.Serializable]
        internal class SaveData
        {
            public bool IsCompleted;
        }

        [NaughtyAttributes.Required]
        [SerializeField]
        private SignalGate _signalGate;
        
        private const string SAVE_KEY_PREFIX = "SignalGate_";

        /// <summary>
        /// Recomputed on every access, so Save and Load hit the same entry as long as the unique ID
        /// stays the same.
        /// </summary>
        private string _saveKey => SAVE_KEY_PREFIX + UniqueIDManager.GetUniqueID(this);
        
        /// <summary>
        /// In the editor, fills the gate reference from the same GameObject when it was left empty.
        /// </summary>
        private void OnValidate()
        {
            if (_signalGate == null)
            {
                _signalGate = GetComponent<SignalGate>();
            }
        }
        
        public void Save()
        {
            var data = new SaveData()
            {
                IsCompleted = _signalGate.IsCompleted
            };
            
            SaveFunction.Save(_saveKey, data);
        }

        public void Load()
        {
            bool isLoaded = SaveFunction.Load(_saveKey, out SaveData data);
            
            // No stored entry means nothing was saved yet. The gate keeps its scene state and no
            // error is logged.
            if (!isLoaded)
            {
                return;
            }
            
            if (data == null)
            {
                Debug.LogError($"[{nameof(SignalGateSaver)}] {_saveKey}에서 저장 데이터를 불러오지 못했습니다.", gameObject);
                return;
            }
            
            _signalGate.LoadCompleteState(data.IsCompleted);
        }
    }
}
