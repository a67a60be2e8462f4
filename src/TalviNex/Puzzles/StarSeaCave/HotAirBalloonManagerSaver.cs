/*
 * Saves whether the hot air balloon puzzle is completed, under a key made of a fixed prefix and
 * this component's unique ID, and passes the loaded flag back to the manager. Save reads
 * IsCompleted, and Load calls ApplyFromSaveData, which restores the completed state instantly.
 */
using System;
using NaughtyAttributes;
using TalviNex.Core;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class HotAirBalloonManagerSaver : MonoBehaviour, ISaveSession
    {
        private const string SAVE_KEY_PREFIX = "HotAirBalloonManager_";
        /// <summary>
        /// Computed on each access, so the key uses whatever ID UniqueIDManager returns for this
        /// component at save or load time.
        /// </summary>
        private string _saveKey => SAVE_KEY_PREFIX + UniqueIDManager.GetUniqueID(this);

        [SerializeField, Required]
        private HotAirBalloonManager _hotAirBalloonManager;

        /// <summary>
        /// If the manager is unassigned, this logs an error and writes nothing.
        /// </summary>
        public void Save()
        {
            if (!_hotAirBalloonManager)
            {
                Debug.LogError($"[HotAirBalloonManagerSaver] {nameof(HotAirBalloonManager)}이 비어있습니다.", this);
                return;
            }
            var saveData = new SaveData()
            {
                IsCompleted = _hotAirBalloonManager.IsCompleted
            };
            
            SaveFunction.Save(_saveKey, saveData);
        }
        
        public void Load()
        {
            // A failed load means nothing is stored and is not logged; a null result after a
            // successful load is reported as an error.
            if (!SaveFunction.Load<SaveData>(_saveKey, out var saveData))
            {
                return;
            }

            if (saveData == null)
            {
                Debug.LogError($"[HotAirBalloonSaver] {_saveKey}에서 저장 데이터를 불러오지 못했습니다.", gameObject);
                return;
            }

            if (!_hotAirBalloonManager)
            {
                Debug.LogError($"[HotAirBalloonManagerSaver] {nameof(HotAirBalloonManager)}이 비어있습니다.", this);
                return;
            }
            
            _hotAirBalloonManager.ApplyFromSaveData(saveData.IsCompleted);
        }

        [Serializable]
        public class SaveData
        {
            /// <summary>
            /// Only this flag is stored; because the manager sets it when a flight begins, a save
            /// made mid-flight loads as finished.
            /// </summary>
            public bool IsCompleted;
        }
    }
}
