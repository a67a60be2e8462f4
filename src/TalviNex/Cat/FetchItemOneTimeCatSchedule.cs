/*
 * Defines a one-time cat schedule that runs once the adopted cat's friendship level is at least 3
 * and its cat data reports max level; it moves the cat to a set position and drops one randomly
 * chosen item. Its played flag and last played time are not kept on the instance. They live in
 * OneTimeScheduleSharedData under the class's full type name, so every instance of this type
 * shares one entry and the saver persists it. PerformSchedule marks the entry played, picks the
 * item, moves the cat, drops the item and stamps the current game time.
 */
using System;
using MackySoft.Choice;
using NaughtyAttributes;
using NodeCanvas.StateMachines;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Friendship;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Cat
{
    [Serializable]
    public class FetchItemOneTimeCatSchedule : IOneTimeCatSchedule
    {
        /// <summary>
        /// Compared with &gt;=, so level 3 and above pass.
        /// </summary>
        private const int UNLOCK_FETCH_ITEM_SCHEDULE_FRIENDSHIP_LEVEL = 3;

        [field: SerializeField] public FSM OneTimeScheduleFSM { get; private set; }
        [field: SerializeField] public string LetterTime { get; private set; }


        [Label("고양이 위치 오브젝트")]
        [SerializeField]
        private Transform _catPosition;
        [field: SerializeField] public AdoptedCatSpawner AdoptedCatSpawner { get; set; }
        [SerializeField] private ItemDropper _itemDropper;
        [field: Label("고양이가 떨어뜨릴 아이템 목록")]
        [field: SerializeField]
        public FetchItemDefinitionGroup[] FetchItemGroup { get; private set; }

        /// <summary>
        /// Reads through to the shared store; while no entry exists for this type the getter yields
        /// false.
        /// </summary>
        private bool _isPlayedSchedule
        {
            get
            {
                OneTimeScheduleSharedData.TryGetIsPlayedScheduleValue(GetType().ToString(), out var value);
                return value;
            }
            set => OneTimeScheduleSharedData.SetIsPlayedScheduleValue(GetType().ToString(), value);
        }
        bool IOneTimeCatSchedule.IsPlayedSchedule => _isPlayedSchedule;
        /// <summary>
        /// While no entry exists for this type the getter yields default(GameDateTime).
        /// </summary>
        private GameDateTime _playedGameDateTime
        {
            get
            {
                OneTimeScheduleSharedData.TryGetPlayedTimeValue(GetType().ToString(), out var value);
                return value;
            }
            set => OneTimeScheduleSharedData.SetPlayedTimeScheduleValue(GetType().ToString(), value);
        }
        
        GameDateTime IOneTimeCatSchedule.LastPlayedGameDateTime => _playedGameDateTime;

        public bool SchedulePerformCondition 
        {
            get
            {
                var adoptedCatId = CatDataManager.AdoptedCatID;
                var catData = CatDataManager.GetCatData(adoptedCatId);
                return FriendshipHandler.GetFriendshipLevel(adoptedCatId) >= UNLOCK_FETCH_ITEM_SCHEDULE_FRIENDSHIP_LEVEL &&
                       catData.IsMaxLevel;
            }
        }

        public void InitializeBeforeSaveDataLoad(bool isPlayedSchedule, GameDateTime playedGameDateTime)
        {
            _isPlayedSchedule = isPlayedSchedule;
            _playedGameDateTime = playedGameDateTime;
        }

        public void PerformSchedule()
        {
            _isPlayedSchedule = true;
            var selectedItem = GetRandomItemDefinition();
            AdoptedCatSpawner.MoveCatPosition(_catPosition.position);
            _itemDropper.Drop(selectedItem);
            // Stamped after the drop; CheckPerformScheduleCondition later clears the played flag
            // once at least one day has passed since this time.
            _playedGameDateTime = TimeManager.CurrentTime;
        }

        public void SetPlayedScheduleValue(bool isPlayedSchedule)
        {
            _isPlayedSchedule = isPlayedSchedule;
        }

        internal ItemDefinition GetRandomItemDefinition()
        {
            // Two-stage pick: first a group by GroupWeight, then a uniform item inside it. With
            // group weights 3 and 1 the first group is chosen about 75% of the time, and its items
            // then share that chance evenly.
            FetchItemDefinitionGroup selectedGroup = FetchItemGroup.ToWeightedSelector(element => element.GroupWeight).SelectItemWithUnityRandom();
            // The int overload of Random.Range excludes the upper bound, so the index spans 0 to
            // Length - 1.
            return selectedGroup.ItemDefinitions[UnityEngine.Random.Range(0, selectedGroup.ItemDefinitions.Length)];
        }
        
        [Serializable]
        public class FetchItemDefinitionGroup
        {
            [SerializeField] private string _name;
            public int GroupWeight;
            public ItemDefinition[] ItemDefinitions;
        }
    }
}
