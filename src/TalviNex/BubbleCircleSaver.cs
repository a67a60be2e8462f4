/*
 * Saves a BubbleCircle's mana-flame state, and its opposite's, under a key made from a fixed
 * prefix and this component's unique ID, and restores it on Load. When no entry exists, Load
 * applies the circle's initial flame setting. Otherwise the stored data goes to ApplyFromSaveData.
 */
using NaughtyAttributes;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex
{
    public class BubbleCircleSaver : MonoBehaviour, ISaveSession
    {
        [SerializeField, Required]
        private BubbleCircle _bubbleCircle;
        
        private const string SAVE_KEY_PREFIX = "BubbleCircle_";
        /// <summary>
        /// Rebuilt on every access from the unique ID.
        /// </summary>
        private string _saveKey => SAVE_KEY_PREFIX + Core.UniqueIDManager.GetUniqueID(this);


        public void Save()
        {
            if (!_bubbleCircle)
            {
                Debug.LogError($"[{nameof(BubbleCircleSaver)}] {nameof(BubbleCircle)}이 비어있습니다.", this);
                return;
            }
            
            var saveData = new SaveData
                {
                    HasManaFlame = _bubbleCircle.HasManaFlame,
                    HasOppositeBubbleCircleManaFlame = _bubbleCircle._hasOppositeBubbleCircleManaFlame,
                };

            SaveFunction.Save(_saveKey, saveData);
        }

        public void Load()
        {
            if (!SaveFunction.Load(_saveKey, out SaveData saveData))
            {
                // Defaults set only HasManaFlame; the opposite-flame value stays false.
                _bubbleCircle.ApplyFromSaveData(new SaveData{HasManaFlame = _bubbleCircle.HasInitialManaFlame}); // if there is no save data, apply default state
                return;
            }

            // An entry that exists but loads as null logs an error and applies nothing.
            if (saveData == null)
            {
                Debug.LogError($"[{nameof(BubbleCircleSaver)}] {_saveKey}에서 저장 데이터를 불러오지 못했습니다.", this);
                return;
            }

            if (!_bubbleCircle)
            {
                Debug.LogError($"[{nameof(BubbleCircleSaver)}] {nameof(BubbleCircle)}이 비어있습니다.", this);
                return;
            }

            _bubbleCircle.ApplyFromSaveData(saveData);
        }
        
        [System.Serializable]
        internal class SaveData
        {
            public bool HasManaFlame;
            public bool HasOppositeBubbleCircleManaFlame;
        }
    }
}
