using System;
using GameplayIngredients;
using UnityEngine;

namespace TalviNex.StatsAndAchievement
{
    /// <summary>
    /// The player's stats and achievements. They belong to the player, not to a save, so they are
    /// kept in PlayerPrefs; with no platform service behind it, nothing is sent anywhere.
    /// </summary>
    [ManagerDefaultPrefab("StatsAndAchievementManager")]
    public class StatsAndAchievementManager : Manager
    {
        private const string STAT_KEY_PREFIX = "Stat_";
        private const string ACHIEVEMENT_KEY_PREFIX = "Achievement_";

        public int? GetIntStat(string id) => PlayerPrefs.GetInt(STAT_KEY_PREFIX + id, 0);

        public float? GetFloatStat(string id) => PlayerPrefs.GetFloat(STAT_KEY_PREFIX + id, 0f);

        public void AdjustIntStat(string id, int delta, Action<bool> onCompleted = null)
        {
            PlayerPrefs.SetInt(STAT_KEY_PREFIX + id, PlayerPrefs.GetInt(STAT_KEY_PREFIX + id, 0) + delta);
            PlayerPrefs.Save();
            onCompleted?.Invoke(true);
        }

        public void AdjustFloatStat(string id, float delta, Action<bool> onCompleted = null)
        {
            PlayerPrefs.SetFloat(STAT_KEY_PREFIX + id, PlayerPrefs.GetFloat(STAT_KEY_PREFIX + id, 0f) + delta);
            PlayerPrefs.Save();
            onCompleted?.Invoke(true);
        }

        public bool? IsAchieved(string id) => PlayerPrefs.GetInt(ACHIEVEMENT_KEY_PREFIX + id, 0) == 1;

        /// <summary>
        /// Unlocking an achievement already unlocked does nothing.
        /// </summary>
        public void UnlockAchievement(string id)
        {
            if (string.IsNullOrEmpty(id) || IsAchieved(id) == true)
            {
                return;
            }

            PlayerPrefs.SetInt(ACHIEVEMENT_KEY_PREFIX + id, 1);
            PlayerPrefs.Save();
            Debug.Log($"[StatsAndAchievement] Achievement unlocked: {id}");
        }
    }
}
