/*
 * Scene-wide store that maps character IDs to their FriendshipData and is reachable through a
 * static Instance. Entries are created only by Inject. Loading and the static handler then read
 * and modify those same objects, so a character missing from the dictionary is unknown to the
 * whole friendship system.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Friendship
{
    internal class FriendshipDataContainer : MonoBehaviour, IFriendshipDataInject
    {
        public static FriendshipDataContainer Instance { get; private set; }

        internal Dictionary<string, FriendshipData> _characterDatas = new Dictionary<string, FriendshipData>();

        public IEnumerable<(string, FriendshipData)> AllData
            => _characterDatas.Select(kvp => (kvp.Key, kvp.Value));

        private void Awake()
        {
            // The first instance to wake becomes the singleton; any later one destroys its whole
            // GameObject.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        void IFriendshipDataInject.Inject(IEnumerable<CharacterFriendshipDataField> characters, FriendshipData.DataType type)
        {
            foreach (var character in characters)
            {
                // A duplicate ID keeps the existing entry and its progress; the new one is dropped
                // with a warning.
                if (!_characterDatas.ContainsKey(character._id))
                {
                    _characterDatas.Add(character._id, new FriendshipData { _type = type });
                }
                else
                {
                    Debug.LogWarning($"[Friendship] '{character._id}'는 이미 데이터가 존재합니다.");
                }
            }
        }

        public FriendshipData GetFriendshipData(string characterID)
        {
            if (!_characterDatas.TryGetValue(characterID, out var data))
            {
                return null;
            }
            return data;
        }
        
        public void ResetAllFriendshipActionPerformAllowances()
        {
            foreach (var kvp in _characterDatas)
            {
                kvp.Value.ResetFriendshipActionAllowances();
            }
        }
    }
}
