/*
 * Static entry points, also exposed to Lua through LuaMethod, for performing friendship actions,
 * reading and changing levels and points, and querying daily allowances. Each one looks up the
 * character's FriendshipData in the FriendshipDataContainer singleton and, where needed, the
 * character's FriendshipTable. When either is missing it returns quietly or with a sentinel value.
 * Points are gained through PerformFriendshipAction, which raises events and writes a log. Levels
 * rise only through FriendshipLevelUp, which carries excess points over and unlocks NPC
 * achievements; PerformFriendshipAction does not level up by itself.
 */
using NaughtyAttributes;
using GameplayIngredients;
using TalviNex.StatsAndAchievement;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Friendship
{
    public static partial class FriendshipHandler
    {
        /// <summary>
        /// Raised after a successful action with the change actually applied to the stored point,
        /// which can differ from the action's point when the total is clamped at zero.
        /// </summary>
        public delegate void FriendshipActionPerformedDelegate(string characterID, string friendshipActionName, int pointDelta);
        public static event FriendshipActionPerformedDelegate OnFriendshipActionPerformed;

        /// <summary>
        /// Raised after a successful action with the action's configured point value, before
        /// OnFriendshipActionPerformed.
        /// </summary>
        public delegate void FriendshipActionPerformedSucceededDelegate(string characterID, string friendshipActionName, int performedActionPoint);
        public static event FriendshipActionPerformedSucceededDelegate OnFriendshipActionPerformedSucceeded;
        
        /// <summary>
        /// Raised when an action is refused because of a zero point, a zero cap or an allowance
        /// used up for today.
        /// </summary>
        public delegate void FriendshipActionPerformFailedDelegate(string characterID, string friendshipActionName);
        public static event FriendshipActionPerformFailedDelegate OnFriendshipActionPerformFailed;

        public delegate void FriendshipLevelUpDelegate(string characterID, int level);
        public static event FriendshipLevelUpDelegate OnFriendshipLevelUp;

        [LuaMethod(null, "호감도 행동을 수행합니다.")]
        public static void PerformFriendshipAction(string characterID, string actionNameOrID)
        {
            // A missing table or missing data ends the call with no event and no log.
            if (!TryGetFriendshipTable(characterID, out var table) ||
                !TryGetFriendshipData(characterID, out var data))
                return;
            
            // Name used in events and logs; a name passed in comes back unchanged, as does an
            // unknown string.
            var friendshipActionName = table.FriendshipActionIDToName(actionNameOrID);
            // Holds the point before the action; after success it is turned into the applied
            // delta.
            var pointDelta = data._point;
            string GetLogNameIfItsCat(string id)
            {
                // IDs with these prefixes are logged as cats and all others as villagers.
                if (id.StartsWith("Plump_") || id.StartsWith("Slim_"))
                    return "Cat";
                else
                    return "Villager";
            }
            
            // Do write log
            void WriteLog()
            {
                // Reads pointDelta when invoked, not when declared, so calling it only after the
                // delta is computed below logs the change instead of the old total.
                var id = characterID;
                var actionName = friendshipActionName;
                var logName = GetLogNameIfItsCat(id);
                var delta = pointDelta;
                var point = data.Point;

                Debug.Log($"[Friendship] '{characterID}'에게 호감도 액션({friendshipActionName}) 수행. " +
                          $"호감도 {Mathf.Abs(pointDelta)} {(pointDelta >= 0 ? "증가" : "감소")}");
                LogManager.Write(new Log_Friendship(id, logName, actionName, delta, point));
            }

            // An unknown action string throws from inside this call instead of reaching the
            // failure event.
            if (!data.TryPerformFriendshipAction(table, characterID, actionNameOrID, out var performed))
            {
                OnFriendshipActionPerformFailed?.Invoke(characterID, friendshipActionName);
                return;
            }

            OnFriendshipActionPerformedSucceeded?.Invoke(characterID, friendshipActionName, performed);
            
            // Example: with point 5 and an action worth -10, the total clamps to 0, so performed
            // is -10 but this delta is -5.
            pointDelta = data._point - pointDelta;
            OnFriendshipActionPerformed?.Invoke(characterID, friendshipActionName, pointDelta);
            WriteLog();
        }
        
        [LuaMethod(null, "호감도 레벨을 가져옵니다.")]
        public static int GetFriendshipLevel(string characterID)
        {
            // -1 signals that the character has no friendship data.
            return !TryGetFriendshipData(characterID, out var data) 
                ? -1 
                : data._level;
        }

        [LuaMethod(null, "호감도 레벨을 올립니다. 호감도 포인트가 다 차지 않았다면 오르지 않습니다.")]
        public static void FriendshipLevelUp(string characterID)
        {
            if (!TryGetFriendshipData(characterID, out var data) ||
                !TryGetFriendshipTable(characterID, out var table))
                return;
            
            // At MaxLevel there is no next-level threshold, so the call stops before the point
            // check.
            if (data._level >= table.MaxLevel) // 이미 최대 레벨이면 올리지 않습니다.
                return;

            if (!IsFriendshipPointFull(characterID))
            {
                Debug.Log($"[Friendship] '{characterID}'의 호감도 포인트가 부족하여 레벨이 오르지 않습니다.");
                return;
            }

            // Carries the excess over: a threshold of 100 with 130 points leaves 30 at the next
            // level. If the threshold cannot be read, the point resets to 0.
            if(TryGetExceedPointFromNextLevel(characterID, out var exceedValue))
            {
                data._point = exceedValue;
            }
            else
            {
                data._point = 0;
            }

            data._level += 1;
            OnFriendshipLevelUp?.Invoke(characterID, data._level);
            Debug.Log($"[Friendship] '{characterID}'의 호감도 레벨 상승. 현재 호감도 레벨 = {data._level}");

            // Only NPC data unlocks achievements, and only on reaching levels 1, 2 or 3.
            if (data.Type == FriendshipData.DataType.NPC)
            {
                var statsManager = Manager.Get<StatsAndAchievementManager>();
                switch (data._level)
                {
                    case 1:
                        statsManager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_NPC_LV1");
                        break;
                    case 2:
                        statsManager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_NPC_LV2");
                        break;
                    case 3:
                        statsManager.UnlockAchievement("ACH_GAIN_FRIENDSHIP_NPC_LV3");
                        break;
                }
            }
        }
        private static bool TryGetExceedPointFromNextLevel(string characterID, out int exceedValue)
        {
            exceedValue = 0;
            if (!TryGetFriendshipData(characterID, out var data) ||
                !TryGetFriendshipTable(characterID, out var table))
                return false;

            var level = data._level;
            var point = data._point;
            int getPointsToNextLevel = table.GetPointsToNextLevel(characterID, level);
            if (getPointsToNextLevel < 0)
            {
                Debug.LogWarning($"[Friendship] {characterID}의 다음 레벨에 필요한 포인트를 알 수 없습니다.");
                return false;
            }
            // Never negative when called from FriendshipLevelUp, because IsFriendshipPointFull has
            // already confirmed that the point reaches this same threshold.
            exceedValue = point - getPointsToNextLevel;

            return true;
        }

        /// <summary>
        /// The level may be at most MaxLevel. Levels above it are ignored.
        /// </summary>
        [LuaMethod(null, "호감도 레벨을 지정합니다. 최대 레벨보다 높게 올릴 수 없습니다.")]
        public static void SetFriendshipLevel(string characterID, int level)
        {
            if (!TryGetFriendshipData(characterID, out var data) ||
                !TryGetFriendshipTable(characterID, out var table))
                return;
            
            // A level equal to MaxLevel is accepted, which leaves the character with no next-level
            // threshold.
            if (level > table.MaxLevel) // 최대 레벨보다 높게 올리지 않습니다.
                return;
            
            data._level = level;
            Debug.Log($"[Friendship] '{characterID}'의 호감도 레벨 지정. 현재 호감도 레벨 = {data._level}");
        }
        
        [LuaMethod(null, "호감도 포인트을 지정합니다.")]
        public static void SetFriendshipPoint(string characterID, int point)
        {
            if (!TryGetFriendshipData(characterID, out var data) ||
                !TryGetFriendshipTable(characterID, out var table))
                return;

            // Assigned as given, without the zero floor that actions apply.
            data._point = point;
            Debug.Log($"[Friendship] '{characterID}'의 포인트 수치 지정. 현재 호감도 레벨 = {data._level} 현재 호감도 수치 = {data._point}");
        }

        [LuaMethod(null, "호감도 포인트를 모두 모았는지 확인합니다.")]
        public static bool IsFriendshipPointFull(string characterID)
        {
            if (!TryGetFriendshipData(characterID, out var data) ||
                !TryGetFriendshipTable(characterID, out var table))
                return false;

            var levelBefore = data._level;
            var pointBefore = data._point;

            // Example: a threshold of 100 and a point of 100 counts as full. An out-of-range level
            // yields -1 and so returns false.
            int getPointsToNextLevel = table.GetPointsToNextLevel(characterID, levelBefore);
            if (getPointsToNextLevel < 0)
            {
                Debug.LogWarning($"[Friendship] {characterID}의 다음 레벨에 필요한 포인트를 알 수 없습니다.");
                return false;
            }

            return pointBefore >= getPointsToNextLevel;
        }
        [LuaMethod(null, "호감도 액션 수행 가능 횟수를 가져옵니다. 제한이 없는 경우 9999가 반환됩니다.")]
        public static int GetFriendshipActionAllowance(string characterID, string friendshipActionNameOrID)
        {
            // Returns 0 when there is no table or no data; an unknown action string throws from
            // the name lookup.
            if (!TryGetFriendshipTable(characterID, out var table))
                return 0;

            table.GetFriendshipActionNameAndID(friendshipActionNameOrID, out var name, out var actionID);
            
            var friendshipData = FriendshipDataContainer.Instance.GetFriendshipData(characterID);
            if (friendshipData == null)
            {
                return 0;
            }

            // A stored record gives the remaining count. Without one, nothing has been spent since
            // the last reset, so the table maximum applies, with unlimited (-1) reported as 9999.
            if (!friendshipData.TryGetFriendshipActionAllowance(actionID, out var allowance))
            {
                allowance = table.GetMaxPerformAllowance(characterID, actionID);
                if (allowance == -1)
                {
                    return 9999;
                }
            }

            return allowance;
        }

        /*********************************************/
        /*** Helper Function                         */
        /*********************************************/
        
        public static IEnumerable<(string, FriendshipData)> GetAllCharacterData()
        {
            return FriendshipDataContainer.Instance.AllData;
        }
        /// <summary>
        /// Clears every character's records, so the next capped action starts again from its full
        /// maximum.
        /// </summary>
        public static void ResetAllFriendshipActionPerformAllowances()
        {
            FriendshipDataContainer.Instance.ResetAllFriendshipActionPerformAllowances();
        }
        private static bool TryGetFriendshipData(string characterID, out FriendshipData data)
        {
            // No warning is logged when the container singleton is absent, unlike a missing
            // character entry.
            if(FriendshipDataContainer.Instance == null)
            {
                data = null;
                return false;
            }

            data = FriendshipDataContainer.Instance.GetFriendshipData(characterID);
            if(data == null)
            {
                Debug.LogWarning($"[Friendship] '{characterID}'를 키로 가지는 FriendshipData가 없습니다.");
                return false;
            }

            return true;
        }
        
        public static void InitializeFriendshipPoint(string characterID)
        {
            // Sets the point to 0 without needing a table and without touching the level.
            if (!TryGetFriendshipData(characterID, out var data))
                return;
            data._point = 0;
        }
    }
}
