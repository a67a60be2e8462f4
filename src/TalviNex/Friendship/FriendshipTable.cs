/*
 * Abstract table of friendship settings whose level thresholds, action list and per-character
 * entries are supplied by subclasses. Initialize must run before any lookup, since it builds the
 * action ID-to-name map and the point cache those lookups read. A point lookup checks the
 * character's override before the action's base point and stores the result per character and
 * action string. Thresholds come from the character's override list when it has entries, and from
 * the shared list otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Friendship
{
    public abstract class FriendshipTable : ContentTableBase
    {
        public abstract IReadOnlyList<int> PointsToNextLevel { get; }
        public abstract IReadOnlyList<FriendshipAction> FriendshipActions { get; }
        public abstract IReadOnlyList<CharacterFriendshipDataField> Characters { get; }

        /// <summary>
        /// There is one threshold per level, so levels run from 0 to Count, and Count itself is the
        /// top level with no threshold.
        /// </summary>
        public virtual int MaxLevel => PointsToNextLevel.Count;

        /// <summary>
        /// Static, so one cache is shared by every table instance and replaced whenever any
        /// instance initializes.
        /// </summary>
        private static Dictionary<(string, string), int> _cachedFriendshipActionPointTable;
        private Dictionary<string, string> _friendshipActionNameTable;
        
        protected override void Initialize()
        {
            // ToDictionary throws on duplicate keys, so each action's Editor_ID must be unique.
            _friendshipActionNameTable = FriendshipActions
                .Select(action => (action.Editor_ID, action.Name))
                .ToDictionary(pair => pair.Item1, pair => pair.Item2);
            _cachedFriendshipActionPointTable = new Dictionary<(string, string), int>();
        }
        
        public bool ContainsCharacter(string characterID)
            => Characters.Any(character => character._id == characterID);
        public CharacterFriendshipDataField GetCharacterData(string characterID)
            => Characters.FirstOrDefault(character => character._id.Equals(characterID));

        public int GetFriendshipActionPoint(string characterID, string friendshipActionNameOrID)
        {
            // Keyed by the raw string, so the same action requested by ID and by name is cached
            // twice.
            var key = (characterID, friendshipActionNameOrID);
            int actionPoint = 0;
            if (_cachedFriendshipActionPointTable.TryGetValue(key, out actionPoint))
                return actionPoint;
            
            var action = GetFriendshipAction(friendshipActionNameOrID);
            if (action == null)
            {
                Debug.LogWarning($"[Friendship] '{characterID}.{FriendshipActionIDToName(friendshipActionNameOrID)}'는 없는 FriendshipAction입니다.");
                // Unknown actions return 0 and are not cached, so each later call warns again.
                return actionPoint;
            }
            
            var characterOverrideList = GetCharacterData(characterID)?._friendshipActionOverrides;
            // Override _id is compared through action.Equals, which matches either the action's ID
            // or its name.
            var overridedPoint = characterOverrideList?.Find(actionOverride => action.Equals(actionOverride._id));
            if (overridedPoint != null)
            {
                Debug.Log($"[Friendship] '{characterID}.{FriendshipActionIDToName(friendshipActionNameOrID)}'은 재정의 되어 있습니다. ({action.Point} -> {overridedPoint._overridePoint})");
                actionPoint = overridedPoint._overridePoint;
            }
            else
            {
                actionPoint = action.Point;
            }
            _cachedFriendshipActionPointTable.Add(key, actionPoint);

            return actionPoint;
        }

        /// <summary>
        ///     다음 호감도 레벨까지 필요한 포인트를 반환합니다.
        /// </summary>
        public int GetPointsToNextLevel(string characterID, int level)
        {
            // Valid levels are 0 to MaxLevel-1. For example, three thresholds allow levels 0, 1
            // and 2, and level 3 returns -1.
            if (level < 0 || level > MaxLevel - 1)
            {
                Debug.LogWarning($"[Friendship] 입력받은 FriendshipLevel={level}이 레벨 범위를 벗어났습니다.");
                return -1;
            }

            var character = GetCharacterData(characterID);
            if (character != null)
            {
                // A non-empty override list replaces the shared thresholds entirely and is indexed
                // by the same level.
                if (character._pointsToNextLevelOverrides?.Count > 0)
                {
                    return character._pointsToNextLevelOverrides[level];
                }
            }
            return PointsToNextLevel[level];
        }

        public int GetMaxPerformAllowance(string characterID, string friendshipActionNameOrID)
        {
            var action = GetFriendshipAction(friendshipActionNameOrID);
            if (action == null)
            {
                Debug.LogWarning($"[Friendship] '{characterID}.{FriendshipActionIDToName(friendshipActionNameOrID)}'는 없는 FriendshipAction입니다.");
                // An unknown action yields 0, the same as an action with no performances allowed.
                return 0;
            }
            return action.MaxPerformAllowance;
        }

        public string FriendshipActionIDToName(string actionID)
        {
            if (!_friendshipActionNameTable.TryGetValue(actionID, out var actionName))
            {
                // Strings that are not IDs, including action names, are returned as they are.
                return actionID;
            }
            return actionName;
        }
        
        /// <summary>
        ///     액션 이름 또는 ID를 받아, 액션 이름과 ID를 반환합니다.
        ///     <paramref name="actionNameOrID"/>로 입력한 문자열이 표의 키일 경우 ID, 값일 경우 이름으로 간주합니다.
        /// </summary>
        public void GetFriendshipActionNameAndID(string actionNameOrID, out string actionName, out string actionID)
        {
            actionID = actionNameOrID;
            // An ID key wins. Otherwise the string is treated as a name and mapped back to the
            // first ID carrying it, or rejected with ArgumentException.
            if (!_friendshipActionNameTable.TryGetValue(actionID, out actionName))
            {
                actionName = actionNameOrID;
                if (_friendshipActionNameTable.ContainsValue(actionName))
                {
                    actionID = _friendshipActionNameTable.First(x => x.Value == actionNameOrID).Key;
                }
                else
                {
                    throw new ArgumentException($"'{actionNameOrID}'는 없는 FriendshipAction입니다.");
                }
            }
        }

        private FriendshipAction GetFriendshipAction(string friendshipActionNameOrID)
        {
            // FriendshipAction.Equals matches by ID or name, and the first matching action in list
            // order is used.
            return FriendshipActions.FirstOrDefault(action => action.Equals(friendshipActionNameOrID));
        }
    }
}
