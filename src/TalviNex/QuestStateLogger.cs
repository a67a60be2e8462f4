/*
 * Turns a quest state change into a log entry for LogManager. The instance method reads the state
 * and id, and derives a type label from the quest's group. It passes them to the static method.
 * For non-delivery types, that method builds a generic quest log. For delivery quests, it builds
 * one from the quest's potion delivery data, its costs and its currency rewards. Any exception in
 * the instance path is logged and not rethrown.
 */
using System;
using System.Linq;
using PixelCrushers.QuestMachine;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.Delivery.Potion;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex
{
    public class QuestStateLogger : MonoBehaviour
    {

        public void WriteLog(PixelCrushers.QuestMachine.Quest quest)
        {
            // Errors are reported with this component as context, so a failed log does not
            // propagate to whoever raised the quest state event.
            try
            {
                var status = quest.GetState().ToString();
                var questID = quest.id.value;
                var questType = DetermineQuestType();

                WriteLog(status, questID, questType, quest);
            }
            catch (Exception e)
            {
                Debug.LogException(e,this);
                Debug.LogError("[QuestStateLogger] 로그 작성 중 오류가 발생했습니다.", this);
            }



            string DetermineQuestType()
            {
                // A group value containing "납품" always counts as Delivery. Otherwise the label is
                // the last underscore-separated part of the group's text table field name; a field
                // named Quest_Main gives "Main".
                if (quest.group.value.Contains("납품"))
                    return "Delivery";
                return quest.group.textTable.GetField(quest.group.textTableFieldID).fieldName.Split('_').Last();
            }
        }


        public static void WriteLog(string status, string questID, string questType, PixelCrushers.QuestMachine.Quest quest)
        {
            // log stays null when the delivery branch bails out, so nothing is written in that
            // case.
            ILogSchema log = null;
            if (questType != "Delivery")
            {
                log = new Log_Quest(status, questID, questType);
            }
            else
            {
                WritePotionDeliveryLog();
            }

            if (log != null)
                LogManager.Write(log);
            return;

            void WritePotionDeliveryLog()
            {
                // Delivery quests must carry PotionDeliveryData. Any other or missing data logs an
                // error and writes nothing.
                if (DeliveryQuestUtility.GetDeliveryData(quest) is not PotionDeliveryData potionDeliveryData)
                {
                    Debug.LogError($"{nameof(QuestStateLogger)}: {quest.id}는 납품 퀘스트로 분류되어있는데, 데이터가 잘못되어있습니다.");
                    log = null;
                    return;
                }



                var questDifficulty = potionDeliveryData.Difficulty.ToString();
                var themeType = potionDeliveryData.LevelThemeType.ToString();
                var costs = new System.Collections.Generic.List<Log_CandyDelivery.Cost>();
                foreach (var slotItem in potionDeliveryData.OfferingList)
                {
                    // Each cost records the offering's item definition asset name and amount.
                    var item = slotItem as SlotItemAmount;
                    costs.Add(new Log_CandyDelivery.Cost(item.ItemDefinition.name, item.Amount));
                }

                var rewards = new System.Collections.Generic.List<Log_CandyDelivery.Reward>();
                foreach (var deliveryReward in potionDeliveryData.RewardList)
                {
                    if (deliveryReward is IRewardCurrencyAmount rewardCurrencyAmount)
                    {
                        // The quest giver ID is used as the client key to resolve the GameObject
                        // that currency rewards are computed against; a giver not registered as a
                        // client logs no currency reward.
                        if (!DeliveryManager.TryGetDeliveryClient(quest.questGiverID.value, out var client)) continue;
                        // The amount is computed against the client's GameObject and the full
                        // offering list. RewardCurrencyAmount ignores both and returns its fixed
                        // amount.
                        var currencyAmount = rewardCurrencyAmount.GetCurrencyAmount(client.gameObject, potionDeliveryData.OfferingList);
                        rewards.Add(new Log_CandyDelivery.Reward(currencyAmount.Currency.name, currencyAmount.Amount));
                    }
                }

                log = new Log_CandyDelivery(
                    status,
                    themeType,
                    quest.questGiverID.value,
                    questDifficulty,
                    costs,
                    rewards,
                    null,
                    null);
            }
        }
    }
}
