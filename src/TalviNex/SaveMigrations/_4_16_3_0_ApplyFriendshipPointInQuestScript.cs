/*
 * Replays the friendship points that Lua success actions grant for a fixed list of quests already
 * completed in the player's story data, and writes them into the saved friendship records.
 * OnMigrate wraps the work in StartQuestDataMigration and EndQuestDataMigration. For each
 * successful quest it loads the friendship array and scans the Successful state's LuaQuestAction
 * entries for PerformFriendshipAction calls. It looks up each named action's points in the NPC
 * friendship action table, adds them to the actor's record, and saves the array back under the
 * same key.
 */
using Opsive.UltimateInventorySystem.SaveSystem;
using PixelCrushers.QuestMachine;
using TalviNex.Friendship;
using TalviNex.SaveMigrations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TalviNex.SaveMigrations
{
    public class _4_16_3_0_ApplyFriendshipPointInQuestScript : MigrationScript
    {
        /// <summary>
        /// Key shared by TryLoad and Save below; the array stored under it is read and rewritten
        /// once for each qualifying quest.
        /// </summary>
        private const string FRIENDSHIP_DATA_SAVE_KEY = "System_FriendshipData";

        public override string Version => "4.16.3.0";

        /// <summary>
        /// Fetched from the content database on every access, so each action lookup in the inner
        /// loop goes through GetTable again.
        /// </summary>
        private NPCFriendshipActionTable _npcFriendshipActionTable
        {
            get
            {
                return TalviNex.Core.ContentDatabase.ContentDatabaseHandler.GetTable<NPCFriendshipActionTable>();
            }
        }

        /// <summary>
        /// Quest IDs looked up in the player's story data; a quest that is not found there, or is
        /// not in the Successful state, is skipped.
        /// </summary>
        private readonly string[] _performFriendshipLuaActionAtSuccessQuestID = new string[]
        {
            "무대 밑 배우",
            "가시 없는 장미",
            "마녀와 빗자루",
            "사연 없는 물건은 없다",
            "용을 저주하는 자",
            "용이 기억하는 자",
            "저주받은 약속",
            "네가 없는 천 년의 삶",
            "아르덴 가방 찾기",
            "용의 목사정",
            "용의 이빨",
            "침묵의 수호자",
            "진실의 무게",
            "가족의 역사",
            "후원자 초상화 퀘스트",
            "도서관의 불청객",
            "가로등 수리",
            "뜨개질 선물",
            "재료 선별",
            "용기의 물약",
            "등 좀 긁어줘!",
            "최고의 안주",
            "또 한 번 책갈피를 꽂고",
            "행운의 편지",
            "부르지 않은 주민",
            "달바라기 로즈마리",
            "팬지색 마음",
            "푸른 장미 바다",
            "마스터 도넛",
            "하이라이언 특별 의뢰",
            "작은 다리 만들기",
            "황금사과 전설",
            "사이프러스가 있는 집",
            "고생 끝에 좋은 물감이 와요"
        };

        protected override void OnMigrate()
        {
            StartQuestDataMigration();

            foreach (var questID in _performFriendshipLuaActionAtSuccessQuestID)
            {
                var quest = GetQuestInPlayerStoryData(questID);
                if (quest == null || quest.GetState() != QuestState.Successful ||
                    quest == null)
                {
                    continue;
                }

                // Indexes stateInfoList by the numeric value of QuestState.Successful, so only
                // that state's action list is scanned.
                var luaQuestActionList = quest.stateInfoList[(int)QuestState.Successful].actionList.
                    FindAll(x => x is LuaQuestAction);
                if (!luaQuestActionList.Any())
                {
                    continue;
                }

                // Loaded again for every quest, so points saved for an earlier quest in the list
                // carry into the next one; with no saved data the work starts from an empty array.
                if (!TryLoad(FRIENDSHIP_DATA_SAVE_KEY, out FriendshipDataContainerSaver.SaveData[] friendshipDatas))
                {
                    friendshipDatas = new FriendshipDataContainerSaver.SaveData[0];
                }

                foreach (var questAction in luaQuestActionList)
                {
                    var luaQuestAction = questAction as LuaQuestAction;
                    if (luaQuestAction == null)
                    {
                        continue;
                    }

                    var luaCode = luaQuestAction.luaCode;
                    if (luaCode.Contains("PerformFriendshipAction"))
                    {
                        string actor, action;
                        // Captures every double-quoted literal, taking the first as the actor ID
                        // and the second as the action name, e.g. PerformFriendshipAction("npcA",
                        // "hug") gives actor npcA and action hug; a call with fewer than two
                        // literals is skipped.
                        var matches = Regex.Matches(luaCode, "\"([^\"]+)\"");
                        if (matches.Count >= 2)
                        {
                            // Each match still includes its quotes, so the last character and then
                            // the first are removed.
                            actor = matches[0].ToString().Remove(matches[0].Length - 1, 1).Remove(0, 1);
                            action = matches[1].ToString().Remove(matches[1].Length - 1, 1).Remove(0, 1);
                        }
                        else
                        {
                            continue;
                        }

                        // An actor with no saved entry gets a fresh record under its ID, which is
                        // appended only after a matching action adds points to it.
                        var friendshipData = Array.Find(friendshipDatas, data => data.CheckID(actor)) ??
                            new FriendshipDataContainerSaver.SaveData { _id = actor, _allowances = new List<FriendshipData.FriendshipActionAllowance>() };

                        // An action name that is not in the table adds nothing, and a fresh record
                        // for that actor is then never appended.
                        var targetFriendshipAction = _npcFriendshipActionTable.Actions.ToList().
                            Find(x => x.Name == action);
                        if (targetFriendshipAction == null)
                        {
                            continue;
                        }

                        friendshipData.AddPoint(targetFriendshipAction.Point);
                        if (!friendshipDatas.Contains(friendshipData))
                        {
                            friendshipDatas = friendshipDatas.Append(friendshipData).ToArray();
                        }
                    }
                }

                // Saved once for each quest that has Lua success actions, even when none of them
                // matched a table action.
                Save(FRIENDSHIP_DATA_SAVE_KEY, friendshipDatas);
            }

            EndQuestDataMigration();
        }
    }
}
