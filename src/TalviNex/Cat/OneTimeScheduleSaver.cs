/*
 * Persists the shared one-time schedule store as an array of records, each holding a type key, a
 * played flag and a last played time, under one save key. Loading writes each record back through
 * the store's setters, which update or add entries, and any entry with no record is left as it is.
 * When no save exists the store is cleared instead.
 */
using System.Collections;
using System.Linq;
using TalviNex.Save;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Cat
{
    public class OneTimeScheduleSaver : AbstractMonoSavable, ISaveSession
    {
        private static string ONE_TIME_SCHEDULE_NAME_SAVE_KEY_PREFIX = "System_OneTimeSchedule_";

        void ISaveSession.Save()
        {
            // Snapshot of every entry in the store, keyed by the schedule type string the
            // schedules themselves use.
            var saveData = OneTimeScheduleSharedData.OneTimeScheduleDatas.Select(x =>
                new OneTimeScheduleSaveData(x.Key, x.Value.IsPlayed, x.Value.LastPlayedGameDateTime)).ToArray();
            SaveFunction.Save(ONE_TIME_SCHEDULE_NAME_SAVE_KEY_PREFIX, saveData, false);
        }

        void ISaveSession.Load()
        {
            SaveFunction.Load(ONE_TIME_SCHEDULE_NAME_SAVE_KEY_PREFIX, out OneTimeScheduleSaveData[] saveData);

            if (saveData == null)
            {
                OneTimeScheduleSharedData.ResetData();
                return;
            }

            foreach (var data in saveData)
            {
                OneTimeScheduleSharedData.SetIsPlayedScheduleValue(data.Type, data.IsPlayedSchedule);
                OneTimeScheduleSharedData.SetPlayedTimeScheduleValue(data.Type, data.PlayedGameDateTime);
            }
        }

        public override IEnumerator Save()
        {
            ((ISaveSession)this).Save();
            yield break;
        }

        public override IEnumerator Load()
        {
            ((ISaveSession)this).Load();
            yield break;
        }
        
        [System.Serializable]
        private class OneTimeScheduleSaveData
        {
            /// <summary>
            /// Holds the dictionary key, the schedule's full type name as produced by
            /// GetType().ToString().
            /// </summary>
            public string Type;
            public bool IsPlayedSchedule;
            public GameDateTime PlayedGameDateTime;

            public OneTimeScheduleSaveData(string type, bool isPlayedSchedule, GameDateTime playedGameDateTime)
            {
                Type = type;
                IsPlayedSchedule = isPlayedSchedule;
                PlayedGameDateTime = playedGameDateTime;
            }
        }
    }
}
