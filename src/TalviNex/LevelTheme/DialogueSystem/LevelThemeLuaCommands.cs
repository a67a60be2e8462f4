/*
 * Gives dialogue Lua scripts three commands for encyclopedia theme rewards keyed by rewardID:
 * check whether the reward is reached, check whether it was received, and mark it received. The
 * received state is a global boolean whose name the encyclopedia derives from the ID, so
 * IsReceived reads the same variable MarkReceived writes.
 */
using TalviNex;
using TalviNex.LevelTheme;
using TalviNex.LevelTheme.DialogueSystem;
using UnityEngine;

namespace TalviNex.LevelTheme.DialogueSystem {
    /// <summary>
    /// 백과사전 테마 보상에 대한 루아 명령어 모음
    /// </summary>
    public static class LevelThemeLuaCommands {

        /// <summary>
        /// Each command name is this prefix plus a suffix, e.g. "LevelThemeReward_" + "IsQualified"
        /// gives LevelThemeReward_IsQualified.
        /// </summary>
        public const string LUA_REWARD_METHOD_PREFIX = "LevelThemeReward_";
        public const string LUA_IS_REWARD_QUALIFIED = LUA_REWARD_METHOD_PREFIX + "IsQualified";
        public const string LUA_IS_REWARD_RECEIVED = LUA_REWARD_METHOD_PREFIX + "IsReceived";
        public const string LUA_MARK_RECEIVE_REWARD = LUA_REWARD_METHOD_PREFIX + "MarkReceived";



        #region 백과사전 테마 보상 관련



        [LuaMethod(LUA_IS_REWARD_QUALIFIED, "'rewardID'가 달성 되었는 지 검사합니다.")]
        private static bool IsQualified(string rewardID)
        {
            return Encyclopedia.IsThemeRewardReachedByID(rewardID);
        }

        [LuaMethod(LUA_IS_REWARD_RECEIVED, "'rewardID'에 할당 된 글로벌 변수가 참인 지 검사합니다. (수령 상태 저장 변수)")]
        private static bool IsReceived(string rewardID)
        {
            return GlobalVariable.Get<bool>(Encyclopedia.GetThemeRewardReceivedVariableByID(rewardID));
        }

        [LuaMethod(LUA_MARK_RECEIVE_REWARD, "'rewardID'를 가진 보상의 글로벌 변수를 참으로 바꿉니다. (수령 상태 저장 변수)")]
        private static void MarkReceived(string rewardID)
        {
            // Only records receipt; reaching the reward is checked separately by IsQualified.
            GlobalVariable.Set(Encyclopedia.GetThemeRewardReceivedVariableByID(rewardID), true);
        }



        #endregion



    }
}
