/*
 * Static methods marked with LuaMethod so scripts can create, remove, accept-check, abandon, fail
 * and clean up potion delivery quests. The generate, destroy, accept-check and abandon calls
 * resolve a quest giver ID to its quest list container and the DeliveryQuestGenerator on it. When
 * either is missing, they log an error and do nothing. The fail and cleanup calls instead scan the
 * Player journal, matching quests by potion-delivery type and giver ID.
 */
using System.Linq;
using PixelCrushers.QuestMachine;
using UnityEngine;
using static PixelCrushers.QuestMachine.QuestMachine;

namespace TalviNex.Core.Delivery.Potion
{
    internal static class PotionDeliveryQuestLuaMethods
    {
        #region 게이머에게 퀘스트를 발급하는 메서드들

        [LuaMethod(null, "입력된 QuestGiver에게 물약 납품 퀘스트를 생성합니다.")]
        private static void GeneratePotionDeliveryQuests(string questGiverID)
        {
            // An unknown giver, or one lacking a generator, has already been logged by the helper,
            // so the call is simply skipped here.
            if (TryGetQuestGeneratorFromQuestGiverID(questGiverID, out var generator))
            {
                generator.GenerateAll();
            }
        }

        [LuaMethod(null, "입력된 QuestGiver에게 있는 물약 납품 퀘스트들을 제거합니다.")]
        private static void DestroyPotionDeliveryQuests(string questGiverID)
        {
            if (TryGetQuestGeneratorFromQuestGiverID(questGiverID, out var generator))
            {
                generator.DestroyAll();
            }
        }

        #endregion

        #region 물약 납품 퀘스트 관련 메서드들

        [LuaMethod(null, "플레이어가 해당 물약 납품 Quest를 받을 수 있는지 판단하여 결과를 반환합니다.")]
        private static bool CanAcceptPotionDeliveryQuest(string questID)
        {
            DeliveryQuestUtility.GetDeliveryDataFromQuestID(questID, out PixelCrushers.QuestMachine.Quest quest);

            // An unknown quest ID means the player cannot accept.
            if (quest == null)
            {
                return false;
            }

            // Acceptance is decided by the generator of the quest's own giver, keyed on the
            // quest's group tag.
            return TryGetQuestGeneratorFromQuestGiverID(quest.questGiverID.value, out DeliveryQuestGenerator questGenerator) &&
                   questGenerator.CanAcceptQuest(DeliveryQuestUtility.GetPotionDeliveryQuestGroupTag(quest));
        }

        [LuaMethod(null, "이미 받은 물약 납품 퀘스트를 포기합니다.")]
        private static void AbandonPotionDeliveryQuest(string questID)
        {
            DeliveryQuestUtility.GetDeliveryDataFromQuestID(questID, out PixelCrushers.QuestMachine.Quest quest);

            if (quest == null)
            {
                return;
            }

            if (!TryGetQuestGeneratorFromQuestGiverID(quest.questGiverID.value, out var questGenerator))
            {
                return;
            }

            // The generator takes the quest back before the abandonment is logged, so no log is
            // written when no generator was found.
            questGenerator.RetrieveQuest(quest);
            QuestStateLogger.WriteLog("Abandoned", quest.id.value, "Delivery", quest);
        }

        #endregion

        #region 학생 납품 관련 메서드들

        #region Failed

        [LuaMethod(null, "특정 QuestGiver의 모든 납품 퀘스트를 실패 처리 합니다.")]
        private static void FailPotionDeliveryQuests(string questGiverID)
        {
            // Every matching quest in the Player journal is marked Failed, whatever its current
            // state, including ones already successful.
            foreach (var quest in GetQuestJournal("Player").questList)
            {
                if (DeliveryQuestUtility.IsPotionDeliveryQuest(quest) && quest.questGiverID.value.Equals(questGiverID))
                {
                    quest.SetStateRaw(QuestState.Failed);
                }
            }
        }

        [LuaMethod(null, "입력된 QuestGiver의 납품 퀘스트 중 실패한 퀘스트 ID를 반환합니다.")]
        private static string[] GetFailedPotionDeliveryQuestIDs(string questGiverID)
        {
            // Three filters narrow the journal to failed potion delivery quests of this giver and
            // return their IDs, or an empty array when none match.
            return GetQuestJournal("Player")
                   .questList
                   .Where(x => DeliveryQuestUtility.IsPotionDeliveryQuest(x))
                   .Where(x => x.questGiverID.value.Equals(questGiverID))
                   .Where(x => x.GetState() == QuestState.Failed)
                   .Select(x => x.id.value)
                   .ToArray();
        }

        [LuaMethod(null, "입력된 QuestGiver의 모든 실패한 납품 퀘스트를 제거합니다.")]
        private static void DestroyAllFailedPotionDeliveryQuest(string questGiverID)
        {
            var journal = GetQuestJournal("Player");

            // Count is read again on each pass because deleting a quest shrinks the list.
            for (var i = 0; i < journal.questList.Count; i++)
            {
                var quest = journal.questList[i];
                if (DeliveryQuestUtility.IsPotionDeliveryQuest(quest) && quest.questGiverID.value.Equals(questGiverID))
                {
                    // Any quest of this giver that is not Successful is logged as Failed, whatever
                    // its state; successful ones are removed without a log.
                    if (quest.GetState() != QuestState.Successful)
                    {
                        QuestStateLogger.WriteLog("Failed", quest.id.value, "Delivery", quest);
                    }

                    journal.DeleteQuest(quest);
                    // Stepping back keeps the next quest from being skipped, since it shifts into
                    // slot i after the deletion; for example, deleting index 3 moves the quest at
                    // index 4 to 3.
                    i--;
                }
            }
        }

        #endregion

        #endregion

        #region private methods

        /// <summary>
        /// Both failure paths log an error and leave ret null, so callers must check the returned
        /// bool.
        /// </summary>
        private static bool TryGetQuestGeneratorFromQuestGiverID(string questGiverID, out DeliveryQuestGenerator ret)
        {
            ret = null;

            var questListContainer = GetQuestListContainer(questGiverID);

            if (questListContainer == null)
            {
                Debug.LogError($"'{questGiverID}'는 잘못된 QuestGiverID 입니다.");
                return false;
            }

            ret = questListContainer.GetComponent<DeliveryQuestGenerator>();

            if (ret == null)
            {
                Debug.LogError($"'{questGiverID}'는 DeliveryQuestGenerator를 가지고 있지 않습니다.");
                return false;
            }

            return true;
        }

        #endregion
    }
}
