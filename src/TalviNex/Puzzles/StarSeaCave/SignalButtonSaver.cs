/*
 * Saves and loads whether the linked SignalButton holds a mana flame, under a key built from a
 * fixed prefix and this component's unique ID. When no data is stored, loading applies the
 * button's initial flame setting instead. A stored entry that loads as null is logged as an error
 * and ignored.
 */
using System;
using NaughtyAttributes;
using TalviNex.Core;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class SignalButtonSaver : MonoBehaviour, ISaveSession
    {
        [Serializable]
        public class SaveData
        {
            public bool HasManaFlame;
        }

        private const string SAVE_KEY_PREFIX = "SignalButton_";
        private string _saveKey => SAVE_KEY_PREFIX + UniqueIDManager.GetUniqueID(this);

        [SerializeField, Required]
        private SignalButton _signalButton;

        /// <summary>
        /// Writes the current flag, which SignalButton.Disappear also sets to true.
        /// </summary>
        public void Save()
        {
            if (!_signalButton)
            {
                Debug.LogError("[SignalButtonSaver] SignalButton이 비어있습니다.", this);
                return;
            }
            
            var saveData = new SaveData
            {
                HasManaFlame = _signalButton.HasManaFlame,
            };
            
            SaveFunction.Save(_saveKey, saveData);
        }

        public void Load()
        {
            if (!_signalButton)
            {
                Debug.LogError("[SignalButtonSaver] SignalButton이 비어있습니다.", this);
                return;
            }
            
            var success = SaveFunction.Load(_saveKey, out SaveData saveData);
            if (!success)
            {
                // A missing save only has an effect when the initial flag is set, because
                // ApplyFromSaveData ignores a false flag.
                if (_signalButton.HasInitialManaFlame)
                {
                    _signalButton.ApplyFromSaveData(new SaveData
                    {
                        HasManaFlame = true,
                    });
                }
                
                return;
            }

            if (saveData is null)
            {
                Debug.LogError(
                    $"[SignalButtonSaver] {_saveKey}에서 저장 데이터를 불러오지 못했습니다.",
                    gameObject);

                return;
            }

            _signalButton.ApplyFromSaveData(saveData);
        }
    }
}
