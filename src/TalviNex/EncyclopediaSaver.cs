/*
 * Saves and loads encyclopedia progress, and its object survives scene loads. Save turns every
 * entry from Encyclopedia.GetEnumerable into an (ID, SaveData) pair and stores the array under one
 * key. Load reads that array back and copies its fields onto entries already present in
 * Encyclopedia's dictionary, so the encyclopedia must be populated before Load runs.
 */
using System.Collections;
using UnityEngine;
using TalviNex.Save;
using System;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

namespace TalviNex
{
    public class EncyclopediaSaver : AbstractMonoSavable
    {
        [Serializable]
        public struct SaveData
        {
            public Encyclopedia.UnlockLevel UnlockLevel;
            public bool IsNewUnlocked;
            public int IsDataUpdated;
            public int IsTaskUpdated;
            public int UseCount;
        }

        private const string _saveKey = "Player_Encyclopedia_Data";

        private void Start() => Object.DontDestroyOnLoad(gameObject);
        
        protected override void OnEnable()
        {
            // Order and Priority are set before base.OnEnable, so they are already in place when
            // the base class runs its enable logic.
            Order = 3;
            Priority = OrderableOperation.Priority.High;
            base.OnEnable();
        }

        public override IEnumerator Save()
        {
            Debug.Log($"[저장_도감] 도감 정보를 저장합니다.\t\t\t\t");
            // IsNewUnlocked is never filled, so it is always saved as false.
            var data = Encyclopedia.GetEnumerable()
                .Select(x => (x.Item1, new EncyclopediaSaver.SaveData
                {
                    UnlockLevel = x.Item2.UnlockLevel,
                    IsDataUpdated = x.Item2.IsDataUpdated,
                    IsTaskUpdated = x.Item2.IsTaskUpdated,
                    UseCount = x.Item2.UseCount,
                })).ToArray();

            SaveFunction.Save(_saveKey, data);
            yield break;
        }

        public override IEnumerator Load()
        {
            if (SaveFunction.KeyExists(_saveKey))
            {
                var data = SaveFunction.Load<(string, SaveData)[]>(_saveKey);
                foreach (var pair in data)
                {
                    // Saved IDs with no matching entry are skipped without error.
                    if (Encyclopedia._dataDictionary.TryGetValue(pair.Item1, out var value))
                    {
                        value.UnlockLevel = pair.Item2.UnlockLevel;
                        value.IsDataUpdated = pair.Item2.IsDataUpdated;
                        value.IsTaskUpdated = pair.Item2.IsTaskUpdated;
                        value.UseCount = pair.Item2.UseCount;

                        // Only consumable recipes keep their saved use count. Every other page is
                        // reset to -1.
                        if (value.Info is not ConsumableRecipeInfo)
                            value.UseCount = -1;

                        var container = Encyclopedia.GetEncyclopediaInfo(pair.Item1).Container;
                        // Task gauges are not saved. They are rebuilt from each task's current
                        // progress, with each task mapped to GetProgress for the container's tier
                        // count.
                        value.TaskGauges = container.Tasks.Select(x => (x, x.GetProgress(container.NumberOfTiers))).ToDictionary(x => x.x as Task, x => x.Item2);
                    }
                }
            }

            // The method waits until the end of the frame whether or not saved data existed.
            yield return new WaitForEndOfFrame();
            Debug.Log($"[불러오기_도감] 도감 정보를 불러옵니다.\t\t\t\t");
        }
    }
}
