/*
 * Static store of each one-time schedule's played flag and last played time, keyed by the
 * schedule's type string. Schedules read and write it through these helpers instead of holding the
 * values themselves, and OneTimeScheduleSaver copies it to and from save data. The store is
 * cleared when the runtime starts and again before every scene load, because ResetDataOnLoad
 * subscribes ResetData to GameLoader.OnBeforeSceneLoading.
 */
using System.Collections.Generic;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Cat
{
    public static class OneTimeScheduleSharedData
    {
        public static Dictionary<string, OneTimeScheduleData> OneTimeScheduleDatas => _oneTimeSchedulesData;
        private static Dictionary<string, OneTimeScheduleData> _oneTimeSchedulesData = new();

        [RuntimeInitializeOnLoadMethod]
        public static void ResetDataOnLoad()
        {
            // Runs once at startup, so ResetData is subscribed a single time.
            GameLoader.OnBeforeSceneLoading += ResetData;
        }

        [RuntimeInitializeOnLoadMethod]
        public static void ResetData()
        {
            _oneTimeSchedulesData.Clear();
        }
        
        public static bool TryGetIsPlayedScheduleValue(string scheduleType, out bool value)
        {
            if (_oneTimeSchedulesData.TryGetValue(scheduleType, out var data))
            {
                // A missing key reads as false here and as default in TryGetPlayedTimeValue; the
                // shown schedules ignore the return value.
                value = data.IsPlayed;
                return true;
            }
            
            value = false;
            return false;
        }

        public static void SetIsPlayedScheduleValue(string scheduleType, bool value)
        {
            // OneTimeScheduleData is a class, so changing the fetched reference updates the stored
            // entry without adding it again.
            if (_oneTimeSchedulesData.TryGetValue(scheduleType, out var data))
            {
                data.IsPlayed = value;
                return;
            }
            
            // A new entry gets only this field; the time stays at its default until it is set.
            _oneTimeSchedulesData.Add(scheduleType, new OneTimeScheduleData(){ IsPlayed = value });
        }
        
        public static bool TryGetPlayedTimeValue(string scheduleType, out GameDateTime value)
        {
            if (_oneTimeSchedulesData.TryGetValue(scheduleType, out var data))
            {
                value = data.LastPlayedGameDateTime;
                return true;
            }
            
            value = default;
            return false;
        }
        
        public static void SetPlayedTimeScheduleValue(string scheduleType, GameDateTime value)
        {
            if (_oneTimeSchedulesData.TryGetValue(scheduleType, out var data))
            {
                data.LastPlayedGameDateTime = value;
                return;
            }
            
            _oneTimeSchedulesData.Add(scheduleType, new OneTimeScheduleData(){ LastPlayedGameDateTime = value });
        }
        
        public class OneTimeScheduleData
        {
            public bool IsPlayed { get; set; }
            public GameDateTime LastPlayedGameDateTime { get; set; }
        }
    }
}
