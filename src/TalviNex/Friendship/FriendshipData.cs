/*
 * Holds one character's changing friendship state: level, point total, data type, and a per-action
 * record of how many performances remain today. TryPerformFriendshipAction resolves the action
 * through a FriendshipTable. It checks the daily cap against allowance records that are created on
 * first use, then adds the action's points. Clearing the records gives every capped action its
 * full table maximum again on the next attempt, because a missing record is recreated from that
 * maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.Friendship
{
    [System.Serializable]
    public class FriendshipData
    {
        public int Level => _level;
        public int Point => _point;

        public DataType Type => _type;

        [SerializeField]
        internal List<FriendshipActionAllowance> _actionPerformAllowance = new List<FriendshipActionAllowance>();

        public IEnumerable<(string, int)> Editor_ActionPerformAllowance =>
            _actionPerformAllowance.Select(x => (x._actionID, x._allowance));

        [SerializeField]internal int _level;
        [SerializeField]internal int _point;
        [SerializeField]internal DataType _type;

        public void ResetFriendshipActionAllowances()
        {
            _actionPerformAllowance.Clear();
        }

        public bool TryPerformFriendshipAction(
            FriendshipTable table, 
            string characterID,
            string friendshipActionNameOrID,
            out int performedActionPoint)
        {
            // Throws ArgumentException when the string is neither a known action ID nor a known
            // name, so an unknown action never produces a false return.
            table.GetFriendshipActionNameAndID(friendshipActionNameOrID, out var friendshipActionName, out var friendshipActionID);
            
            performedActionPoint = table.GetFriendshipActionPoint(characterID, friendshipActionID);
            // A zero point value ends here before any allowance is consumed. This includes the
            // zero the table returns for an action it cannot find.
            if (performedActionPoint == 0)
                return false;

            int maxPerformAllowance = table.GetMaxPerformAllowance(characterID, friendshipActionID);
            if (maxPerformAllowance == 0)
            {
                Debug.Log($"[Friendship] '{characterID}.{friendshipActionName}'은 하루 최대 호감도 액션 허용 상한이 0입니다. 액션이 수행되지 않습니다.");
                return false;
            }

            // -1 means unlimited, so no allowance record is created or decremented for such
            // actions.
            if (maxPerformAllowance != -1)
            {
                var alreadyPerformed = GetFriendshipActionAllowance(friendshipActionID);
                if (alreadyPerformed == null)
                {
                    // The first use after a reset seeds the record with the full cap. For example,
                    // cap 3 gives 3, the decrement below leaves 2, and the fourth call sees 0 and
                    // fails.
                    alreadyPerformed = new FriendshipActionAllowance { _actionID = friendshipActionID, _allowance = maxPerformAllowance };
                    _actionPerformAllowance.Add(alreadyPerformed);
                }

                if (alreadyPerformed._allowance <= 0)
                {
                    Debug.Log($"[Friendship] '{characterID}.{friendshipActionName}'의 하루 최대 호감도 액션 허용 상한에 도달하여 수행되지 않습니다.");
                    return false;
                }
                else
                {
                    alreadyPerformed._allowance--;
                }
            }

            // Negative action points can lower the total but never below zero: point 5 plus -10
            // yields 0.
            _point = Mathf.Max(0, _point + performedActionPoint);
            return true;
        }

        /// <summary>
        /// Returns false with 0 when no record exists, which is the case before the first capped
        /// performance after a reset and always for unlimited actions; callers then fall back to
        /// the table maximum.
        /// </summary>
        public bool TryGetFriendshipActionAllowance(string friendshipActionID, out int allowance)
        {
            var actionAllowance = GetFriendshipActionAllowance(friendshipActionID);
            if (actionAllowance != null)
            {
                allowance = actionAllowance._allowance;
                return true;
            }
            allowance = 0;
            return false;

        }

        private FriendshipActionAllowance GetFriendshipActionAllowance(string friendshipActionID)
        {
            return _actionPerformAllowance.Find(allowance => allowance._actionID == friendshipActionID);
        }

        [Serializable]
        internal class FriendshipActionAllowance
        {
            [SerializeField]internal string _actionID;
            [SerializeField]internal int _allowance;
        }

        public enum DataType
        {
            NPC, Cat
        }
    }
}
