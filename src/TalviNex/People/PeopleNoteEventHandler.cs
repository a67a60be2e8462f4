/*
 * Keeps each character's people metadata in step with game events and pushes a notice through
 * PeopleNotificationCenter for each. While enabled, it listens for friendship level-ups, dynamic
 * present data, and Quest Machine "Quest State Changed" messages. Each handler first looks up the
 * character's metadata from PeopleMetadataManager and stops with a logged message when there is
 * none. It then sets update flags or adds entries to that character's unread, revealed and
 * unlocked lists.
 */
using System.Linq;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Friendship;
using TalviNex.People.Runtime.Metadata;
using TalviNex.People.Scripts.Runtime.NotificationCenter;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.People
{
    /// <summary>
    /// Must sit on an active GameObject, because the listeners exist only between OnEnable and
    /// OnDisable.
    /// </summary>
    public class PeopleNoteEventHandler : MonoBehaviour, IMessageHandler
    {
        #region 상수
        /// <summary>
        /// Matched as a substring of the item definition's category name, so any category whose
        /// name contains it counts.
        /// </summary>
        private const string ITEM_CATEGORY_FISH_NAME = "Fish";
        /// <summary>
        /// Marks a fish definition as a unique variant; it is stripped from the name before the
        /// present table is searched.
        /// </summary>
        private const string UNIQUE_ITEM_SUFFIX = "_Unique";
        #endregion
        
        #region 이벤트 핸들러
        #region 이벤트 구독, 취소
        private void OnEnable()
        {
            MessageSystem.AddListener(this, "Quest State Changed", string.Empty);
            FriendshipHandler.OnFriendshipLevelUp += FriendshipHandler_OnFriendshipLevelUp;
            PresentSystem.OnSetDynamicPresentData += PresentSystem_OnSetDynamicPresentData;
        }
        
        private void OnDisable()
        {
            // Removal mirrors the three registrations in OnEnable, so a disabled handler receives
            // no further callbacks.
            MessageSystem.RemoveListener(this, "Quest State Changed", string.Empty);
            FriendshipHandler.OnFriendshipLevelUp -= FriendshipHandler_OnFriendshipLevelUp;
            PresentSystem.OnSetDynamicPresentData -= PresentSystem_OnSetDynamicPresentData;
        }
        #endregion

        #region 주민참조도 변화 및 상승 시
        private void FriendshipHandler_OnFriendshipLevelUp(string characterID, int level)
        {
            var data = PeopleMetadataManager.GetData(characterID);
            if (data == null)
            {
                Debug.LogWarning("[PeopleNoteEventHandler] " + characterID + "에 해당하는 주민 메타데이터가 없습니다.", this);
                return;
            }

            // The flag is set before the notice is sent, so it is stored even though the method
            // returns nothing.
            data.IsLevelUpdated = true;
            // The new level is passed into the localized superscript lookup.
            string msg = StaticVariable.PeopleFriendshipStepNotificationSuperscript.GetLocalizedStringSafe(level);
            PeopleNotificationCenter.Notify(characterID, msg);
        }
        #endregion

        #region 연결된 선물 해금 설정 시
        private void PresentSystem_OnSetDynamicPresentData(string characterID, string itemName)
        {
            var data = PeopleMetadataManager.GetData(characterID);
            if (data == null)
            {
                Debug.LogError($"[PeopleNoteEventHandler] {characterID}에 해당하는 주민 메타데이터가 없습니다.", this);
                return;
            }
            // An item already in the unlocked list is ignored, so repeated present data neither
            // queues it again nor sends another notice.
            if (data.UnlockedPresentList.Contains(itemName))
                return;
            // 아이템 이름 일치 항목인 경우 처리
            var unlockedItemList =
                InventorySystemManager.ItemRegister.ItemsOrganizedByItemDefinitionID.Values
                    .FirstOrDefault(itemList => itemList.Exists(item => item.name == itemName));
            // First it searches registered items, grouped by definition ID, for one whose name
            // equals itemName and takes that group's definition. Failing that, itemName is treated
            // as a definition name.
            ItemDefinition itemDefinition = null;
            if (unlockedItemList != null)
            {
                itemDefinition = InventorySystemManager.GetItemDefinition(unlockedItemList[0].ItemDefinitionID);
            }
            else
            {
                itemDefinition = InventorySystemManager.GetItemDefinition(itemName);
            }

            if (itemDefinition == null)
            {
                // Execution continues after this log, using the unchanged itemName for the
                // present-table lookup.
                Debug.LogError($"전달받은 아이템 이름에 대응하는 아이템 정의 에셋을 찾을 수 없습니다.");
            }
            else if (itemDefinition.Category.name.Contains(ITEM_CATEGORY_FISH_NAME) && itemDefinition.name.Contains(UNIQUE_ITEM_SUFFIX))
            {
                // The original, suffixed name is recorded as unlocked. The name is then shortened,
                // so a definition named "Carp_Unique" is looked up as "Carp".
                data.UnlockedPresentList.Add(itemName);
                string replacedItemName = itemDefinition.name.Replace(UNIQUE_ITEM_SUFFIX, "");
                itemName = replacedItemName;
            }
            // 표시된 선물인 경우 미열람 목록에 추가
            if (ContentDatabaseHandler.GetTable<NPCPresentTableAsset>().GetPresentData(characterID).TryGetPresentDefinitionInfos(itemName, out var presentInfo))
            {
                // Presents flagged HideFromUI are never queued as unread and produce no notice.
                if (!presentInfo.HideFromUI)
                {
                    // Ranks 0 and 1 (cast to uint), Love and the rank one above it, are the only
                    // ranks that queue an unread gift and send a notification; every other rank is
                    // skipped silently.
                    if ((uint)presentInfo.PresentRank <= 1 || presentInfo.PresentRank - PresentRank.Love == 0 || presentInfo.PresentRank - PresentRank.Love == 1)
                    {
                        // The present moves out of the revealed list and into both the unread and
                        // unlocked lists.
                        data.UnreadPresentList.Add(itemName);
                        data.RevealedPresentList.Remove(itemName);
                        data.UnlockedPresentList.Add(itemName);
                        string msg = StaticVariable.UnlockPeoplePresentNotificationSuperscript.GetLocalizedStringSafe();
                        PeopleNotificationCenter.Notify(characterID, msg);
                    }
                }
            }
        }
        #endregion

        #region 퀘스트 상태 변화에 따른 해금 처리
        /// <summary>
        /// 퀘스트가 성공적으로 종료되었을 때 추가 메모가 발생했음을 표시합니다.
        /// </summary>
        public void OnMessage(MessageArgs messageArgs)
        {
            // Only messages with a null first value are handled. The sender must be a Quest.
            if (messageArgs.firstValue != null) return;
            if (messageArgs.sender is not PixelCrushers.QuestMachine.Quest quest) return;
            // The second entry of values is unboxed as a QuestState, and only a Successful state
            // goes on to update metadata.
            if ((QuestState)messageArgs.values[1] != QuestState.Successful) return;
            UpdateMetadata(quest);
        }

        private void UpdateMetadata(PixelCrushers.QuestMachine.Quest quest)
        {
            // Quests that the NPC info table does not link to a character are ignored.
            if (!ContentDatabaseHandler.GetTable<NPCInfoTable>().TryGetNPCInfo(quest, out var tableField))
                return;
            var data = PeopleMetadataManager.GetData(tableField.ID);
            if (data == null)
            {
                Debug.LogError($"[PeopleNoteEventHandler] {tableField.ID}에 해당하는 주민 메타데이터가 없습니다.", this);
                return;
            }
            
            // 정보 테이블에서 해당 퀘스트의 정보 참조 획득
            var info = tableField.FetchDetailInfos().FirstOrDefault(x => x.Quest == quest);
            // Only the first detail entry whose Quest matches is used.
            if (info != null)
            {
                // A non-empty localized name or personality only raises a flag. Neither sends a
                // notice.
                if (!info.Name.IsEmpty)
                    data.IsNameUpdated = true;
                if (!info.Personality.IsEmpty)
                    data.IsPersonalityUpdated = true;
                // Only a linked memo prefab adds the quest's id to the unread memos and notifies
                // the character.
                if (info.MemoPrefab)
                {
                    data.UnreadMemoList.Add(quest.id.value);
                    string msg = StaticVariable.UnlockPeopleMemoNotificationSuperscript.GetLocalizedStringSafe();
                    PeopleNotificationCenter.Notify(tableField.ID, msg);
                }
            }
        }
        #endregion
        #endregion
    }
}
