/*
 * Grants achievements retroactively after a saved game finishes loading. It finds every concrete
 * class in this assembly that implements `IAchievementsUnlocker` and has a parameterless
 * constructor, creates one instance of each, and calls each instance's `Unlock` with the shared
 * stats-and-achievement manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TalviNex;

namespace TalviNex.StatsAndAchievement {
    /// <summary>
    /// Contract for one retroactive check. An implementation reads game state and calls
    /// `UnlockAchievement` on the given manager for whatever it finds.
    /// </summary>
    internal interface IAchievementsUnlocker {
        void Unlock(StatsAndAchievementManager manager);
    }

    public static class RetroactiveAchievementUnlocker {
        /// <summary>
        /// Filled by `CacheUnlockerInstances` and read each time loading finishes.
        /// </summary>
        private static List<IAchievementsUnlocker> _unlockerList = new List<IAchievementsUnlocker>();

        /// <summary>
        /// Unity runs this once after the first scene has loaded. It builds the cache before
        /// subscribing, so the list is ready when the first load completes.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void SubscribeLoadingEndEvent() {
            CacheUnlockerInstances();
            GameplayIngredients.Manager
                .Get<SavedGameLoader>()
                .OnLoadingFinished += UnlockAchievementsRetroactively;
        }

        public static void CacheUnlockerInstances() {
            // The list is cleared before it is filled, so calling this again does not add a second
            // copy of each unlocker.
            _unlockerList.Clear();
            var interfaceType = typeof(IAchievementsUnlocker);
            var implementingTypes = typeof(RetroactiveAchievementUnlocker).Assembly.GetTypes().Where(t =>
                interfaceType.IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract);
            foreach (var type in implementingTypes) {
                // Types without a parameterless constructor cannot be created by
                // `Activator.CreateInstance(type)`, so they are logged and skipped.
                if (type.GetConstructor(Type.EmptyTypes) != null) {
                    var instance = (IAchievementsUnlocker)Activator.CreateInstance(type);
                    _unlockerList.Add(instance);
                }
                else {
                    Debug.LogWarning($"{type.Name} : 매개변수 없는 생성자가 없어 건너뜁니다.");
                }
            }
        }

        private static void UnlockAchievementsRetroactively() {
            var statsAndAchievementManager = GameplayIngredients.Manager
                .Get<StatsAndAchievementManager>();
            foreach (var unlocker in _unlockerList) {
                // Each unlocker is isolated. An exception from one is logged with its message, and
                // the remaining unlockers still run.
                try {
                    unlocker.Unlock(statsAndAchievementManager);
                }
                catch (Exception e) {
                    Debug.LogException(new Exception($"도전 과제 소급 적용 중 예외가 발생하였습니다. 예외 코드 = {e.Message}"));
                }
            }
        }
    }
}
