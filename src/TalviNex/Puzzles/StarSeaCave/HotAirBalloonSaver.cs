/*
 * Saves and restores one balloon's mana flame count, under a key made of a fixed prefix and this
 * component's unique ID. On load, the balloon receives the whole SaveData object through its
 * ApplyFromSaveData.
 */
using System;
using NaughtyAttributes;
using TalviNex.Core;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class HotAirBalloonSaver : MonoBehaviour, ISaveSession
    {
        private const string SAVE_KEY_PREFIX = "HotAirBalloon_";
        /// <summary>
        /// Built again on each access from the prefix and the ID that UniqueIDManager returns for
        /// this component.
        /// </summary>
        private string _saveKey => SAVE_KEY_PREFIX + UniqueIDManager.GetUniqueID(this);

        [SerializeField, Required]
        private HotAirBalloon _hotAirBalloon;

        /// <summary>
        /// If the balloon is unassigned, this logs an error and writes nothing for this key.
        /// </summary>
        public void Save()
        {
            if (!_hotAirBalloon)
            {
                Debug.LogError($"[{nameof(HotAirBalloonSaver)}] {nameof(HotAirBalloon)}이 비어있습니다.", this);
                return;
            }
            var saveData = new SaveData()
            {
                ManaFlameCount = _hotAirBalloon.ManaFlameCount
            };
            
            SaveFunction.Save(_saveKey, saveData);
        }
        
        public void Load()
        {
            // Missing data returns quietly; null data or a missing balloon is logged and skipped,
            // and the balloon keeps its current state.
            if (!SaveFunction.Load<SaveData>(_saveKey, out var saveData))
            {
                return;
            }

            if (saveData == null)
            {
                Debug.LogError($"[{nameof(HotAirBalloonSaver)}] {_saveKey}에서 저장 데이터를 불러오지 못했습니다.", gameObject);
                return;
            }

            if (!_hotAirBalloon)
            {
                Debug.LogError($"[{nameof(HotAirBalloonSaver)}] {nameof(HotAirBalloon)}이 비어있습니다.", this);
                return;
            }
            
            _hotAirBalloon.ApplyFromSaveData(saveData);
        }

        [Serializable]
        internal class SaveData
        {
            /// <summary>
            /// The flame count is the only balloon value this saver keeps.
            /// </summary>
            public int ManaFlameCount;
        }
    }
}
