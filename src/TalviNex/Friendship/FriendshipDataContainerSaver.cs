/*
 * Persists friendship progress under one save key as an array of SaveData records. Save copies
 * each container entry's ID, level and point, and puts the same allowance list object, not a copy,
 * into the record. Load writes the stored level, point and allowances back into entries that
 * already exist in the container, so Inject must have filled it first. The data type is never
 * saved and keeps its injected value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Friendship
{
    [RequireComponent(typeof(FriendshipDataContainer))]
    public class FriendshipDataContainerSaver : AbstractMonoSavable
    {
        public const string SAVE_KEY = "System_FriendshipData";

        private FriendshipDataContainer _container;

        private void Awake()
        {
            _container = GetComponent<FriendshipDataContainer>();
        }
        [Serializable]
        public class SaveData
        {
            [SerializeField] internal string _id;
            [SerializeField] internal int _level;
            [SerializeField] internal int _point;
            [SerializeField] internal List<FriendshipData.FriendshipActionAllowance> _allowances;
            /// <summary>
            /// Builds a new FriendshipData whose _type stays at the enum default, NPC, because
            /// SaveData stores no type.
            /// </summary>
            public FriendshipData ToFriendshipData() => new FriendshipData
            {
                _level = _level,
                _point = _point,
                _actionPerformAllowance = _allowances
            };

            public bool CheckID(string id) => _id == id;
            public void AddPoint(int point) => _point += point;
        }

        public override IEnumerator Save()
        {
            var data = _container.AllData.Select(x => new SaveData
            {
                _id = x.Item1,
                _level = x.Item2._level,
                _point = x.Item2._point,
                _allowances = x.Item2._actionPerformAllowance
            }).ToArray();

            SaveFunction.Save(SAVE_KEY, data, false);

            yield break; // Yield 문구는 무시됩니다.
        }

        public override IEnumerator Load()
        {
            if (SaveFunction.KeyExists(SAVE_KEY) &&
                SaveFunction.Load(SAVE_KEY, out SaveData[] data))
            {
                foreach (var saveData in data)
                {
                    // Records without an ID are skipped, and records whose ID the container does
                    // not hold are ignored rather than added.
                    if (saveData._id == null)
                        continue;
                    if (_container._characterDatas.ContainsKey(saveData._id))
                    {
                        var friendshipData = _container._characterDatas[saveData._id];
                        friendshipData._level = saveData._level;
                        friendshipData._point = saveData._point;
                        // The loaded list replaces the old one, so the remaining daily allowances
                        // survive a reload.
                        friendshipData._actionPerformAllowance = saveData._allowances;
                    }
                }
            }

            yield break; // Yield 문구는 무시됩니다.
        }
    }
}
