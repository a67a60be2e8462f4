/*
 * Holds one adopted-cat schedule asset: a list of letter-time slots, each with candidate scenes
 * that carry a weight and an unlock rule. SelectCatTodaySchedule walks the slots in order and
 * draws one unlocked scene per slot by weighted random choice, yielding (letter time, scene)
 * pairs. The query is lazy, so the draws and the unlock checks happen only when the caller
 * enumerates it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MackySoft.Choice;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Cat
{
    [CreateAssetMenu(menuName = "TalviNex/고양이/입양한 고양이 스케줄 데이터")]
    public class AdoptedCatScheduleData : ScriptableObject
    {
        [Serializable]
        public class TimeScheduleData
        {
            [field: SerializeField] public string SceneName { get; private set; }
            [field: SerializeField, Range(0f, 1f)] public float Weight { get; private set; }
            [SerializeField, HideInInspector] private bool _alwaysUnlocked;
            [SerializeField, HideInInspector] private int _checkUnlockGlobalVariableID;

            /// <summary>
            /// An entry is unlocked when the always-unlocked flag is set, when its global variable
            /// ID is 0, or otherwise when that global boolean is true. The check is read again on
            /// every access.
            /// </summary>
            public bool IsUnlocked
            {
                get
                {
                    if (_alwaysUnlocked)
                    {
                        return true;
                    }
                    return _checkUnlockGlobalVariableID == 0 || GlobalVariable.Get<bool>(_checkUnlockGlobalVariableID);
                }
            }

            public TimeScheduleData(bool alwaysUnlocked, int checkUnlockGlobalVariableID, string sceneName)
            {
                _alwaysUnlocked = alwaysUnlocked;
                _checkUnlockGlobalVariableID = checkUnlockGlobalVariableID;
                SceneName = sceneName;
            }
        }

        [Serializable]
        public class TimeScheduleDataSet
        {
            [field: SerializeField] public string CurrentLetterTime { get; private set; }
            [field: SerializeField] public TimeScheduleData[] TimeScheduleDatas { get; private set; }

            public TimeScheduleDataSet(string currentLetterTime, TimeScheduleData[] timeScheduleDatas)
            {
                CurrentLetterTime = currentLetterTime;
                TimeScheduleDatas = timeScheduleDatas;
            }
        }

        [field: SerializeField] public LetterTimeSet LetterTimeSet { get; private set; }

        [SerializeField] private List<TimeScheduleDataSet> _timeScheduleDataList = new();

        public IReadOnlyList<TimeScheduleDataSet> TimeScheduleDataList => _timeScheduleDataList;

        public IEnumerable<(string currentLetterTime, string selectedSceneName)> SelectCatTodaySchedule()
        {
            return TimeScheduleDataList.Select(scheduleDataSet =>
            {
                string currentLetterTime = scheduleDataSet.CurrentLetterTime;
                TimeScheduleData[] timeScheduleDatas = scheduleDataSet.TimeScheduleDatas;
                // Locked entries are filtered out before the weighted selector is built, so they
                // can never be drawn. If the selector yields null, the ?. makes the scene name
                // null instead of throwing.
                string selectedSceneName =
                    timeScheduleDatas.Where(timeScheduleData => timeScheduleData.IsUnlocked).ToWeightedSelector(element =>
                    {
                        // The total sums the weights of every entry in the slot, locked ones
                        // included. For example, weights 0.2, 0.6 and a locked 0.2 give a total of
                        // 1.0, so the two unlocked entries get 0.2 and 0.6.
                        float total = timeScheduleDatas.Select(z => z.Weight).Sum();
                        if (total != 0)
                        {
                            return element.Weight / total;
                        }

                        // When all weights are 0, each entry gets an equal share of 1 divided by
                        // the full entry count, e.g. 0.25 each for four entries.
                        return 1f / timeScheduleDatas.Length;
                    }).SelectItemWithUnityRandom()?.SceneName;

                return (currentLetterTime, selectedSceneName);
            });
        }
    }
}
