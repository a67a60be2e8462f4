/*
 * A one-time cat schedule whose played flag and played time are not stored on the instance but in
 * OneTimeScheduleSharedData, keyed by the runtime type name, so every instance of this type reads
 * and writes the same entry. Its perform condition is always true. PerformSchedule marks it played
 * at the current game time, and InitializeBeforeSaveDataLoad seeds both values.
 */
using System;
using UnityEngine;
using NodeCanvas.StateMachines;
using TalviNex.Time;

namespace TalviNex.Cat
{
    [Serializable]
    public class WaitingPlayerOneTimeCatSchedule : IOneTimeCatSchedule
    {
        [field: SerializeField] public FSM OneTimeScheduleFSM { get; private set; }
        [field: SerializeField] public string LetterTime { get; private set; }
        [field: SerializeField] public AdoptedCatSpawner AdoptedCatSpawner { get; set; }

        private bool _isPlayedSchedule
        {
            get
            {
                // The TryGet result is discarded, and the out value is returned whether or not the
                // key existed.
                OneTimeScheduleSharedData.TryGetIsPlayedScheduleValue(GetType().ToString(), out var value);
                return value;
            }
            set
            {
                OneTimeScheduleSharedData.SetIsPlayedScheduleValue(GetType().ToString(), value);
            }
        }
        bool IOneTimeCatSchedule.IsPlayedSchedule => _isPlayedSchedule;

        private GameDateTime _playedGameDateTime
        {
            get
            {
                OneTimeScheduleSharedData.TryGetPlayedTimeValue(GetType().ToString(), out var value);
                return value;
            }
            set
            {
                OneTimeScheduleSharedData.SetPlayedTimeScheduleValue(GetType().ToString(), value);
            }
        } 
        GameDateTime IOneTimeCatSchedule.LastPlayedGameDateTime => _playedGameDateTime;
        public bool SchedulePerformCondition => true;

        public void InitializeBeforeSaveDataLoad(bool isPlayedSchedule, GameDateTime playedGameDateTime)
        {
            // Both writes go straight to the shared store, so this overwrites whatever any other
            // instance of this type had recorded.
            _isPlayedSchedule = isPlayedSchedule;
            _playedGameDateTime = playedGameDateTime;
        }

        public void PerformSchedule()
        {
            // Records the played flag and TimeManager's current time together, so
            // LastPlayedGameDateTime matches the moment of marking.
            _isPlayedSchedule = true;
            _playedGameDateTime = TimeManager.CurrentTime;
        }

        public void SetPlayedScheduleValue(bool isPlayedSchedule)
        {
            _isPlayedSchedule = isPlayedSchedule;
        }
    }
}
