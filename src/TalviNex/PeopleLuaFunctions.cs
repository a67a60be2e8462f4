using Luna.Support;

using TalviNex.People.Scripts.Runtime.Manager;

using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// People 관련 로직을 담당하는 Lua 함수들.
    /// </summary>
    internal static class PeopleLuaFunctions
    {
        /// <summary>
        /// 지정된 캐릭터의 People Present를 게임에 등록하며 출현시킵니다.
        /// </summary>
        /// <param name="characterID">People 캐릭터 ID</param>
        /// <param name="itemName">게임 내 자료(Item) 이름</param>
        [LuaMethod]
        private static void RevealPeoplePresent(string characterID, string itemName)
        {
            // Forwards straight to PeopleManager with no argument checks, so unknown IDs or item
            // names are handled there.
            PeopleManager.RevealPeoplePresent(characterID, itemName);
        }

        /// <summary>
        /// 지정된 캐릭터의 People Present를 모두 해금했는지 확인합니다.
        /// </summary>
        /// <param name="characterID">People 캐릭터 ID</param>
        [LuaMethod]
        private static bool IsAllPeoplePresentsUnlocked(string characterID)
        {
            // Only reports the unlock state; it neither grants nor records the reward.
            return PeopleManager.IsAllPeoplePresentsUnlocked(characterID);
        }

        /// <summary>
        /// 지정된 캐릭터의 People Present를 모두 해금했을 때 받을 수 있는 보상을 수령했는지 확인합니다.
        /// </summary>
        /// <param name="characterID">People 캐릭터 ID</param>
        [LuaMethod]
        private static bool HasReceivedPeoplePresentUnlockReward(string characterID)
        {
            // Dialogue can combine this with IsAllPeoplePresentsUnlocked so the reward is given
            // once, before MarkAsReceived is called.
            return PeopleManager.HasReceivedPeoplePresentUnlockReward(characterID);
        }

        /// <summary>
        /// 지정된 캐릭터의 People Present를 모두 해금했을 때 받을 수 있는 보상을 수령했다고 기록합니다.
        /// </summary>
        /// <param name="characterID">People 캐릭터 ID</param>
        [LuaMethod]
        private static void MarkAsReceivedPeoplePresentUnlockReward(string characterID)
        {
            // Call this only after the reward is actually handed out, since later checks will
            // report it as already received.
            PeopleManager.MarkAsReceivedPeoplePresentUnlockReward(characterID);
        }

        /// <summary>
        /// 주어진 캐릭터 ID를 노트 UI에 알림으로 표시합니다.
        /// </summary>
        /// <param name="characterID">People 캐릭터 ID</param>
        [LuaMethod]
        private static void NotifyNoteUIUnlockMessage(string characterID)
        {
            // Sends only the character ID; PeopleManager decides what the note UI shows.
            PeopleManager.NotifyNoteUIUnlockMessage(characterID);
        }
    }
}
