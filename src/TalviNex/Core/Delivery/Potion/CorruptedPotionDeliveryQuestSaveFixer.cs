/*
 * On load, removes procedurally generated quests that have no delivery data from every quest list
 * container in the scene; saving writes nothing.
 */
using System.Collections;
using PixelCrushers.QuestMachine;
using TalviNex.Core.Delivery.Potion;
using TalviNex.Save;
using UnityEngine;

namespace TalviNex.Core.Delivery.Potion
{
    public class CorruptedPotionDeliveryQuestSaveFixer : AbstractMonoSavable
    {
        public override IEnumerator Save()
        {
            yield break;
        }

        public override IEnumerator Load()
        {
            foreach (var questList in FindObjectsOfType<IdentifiableQuestListContainer>())
            {
                for (var index = 0; index < questList.questList.Count; index++)
                {
                    var quest = questList.questList[index];
                    // A generated quest whose delivery data lookup returns null is treated as
                    // corrupted. Hand-authored quests are never touched.
                    if (quest.isProcedurallyGenerated && DeliveryQuestUtility.GetDeliveryData(quest) == null)
                    {
                        Debug.Log($"[Fix] '{questList.id.value}'가 가진 오염된 퀘스트 '{quest.name}' 제거!");
                        Destroy(quest);
                        questList.questList.Remove(quest);
                        // Stepping the index back after removal makes the loop recheck this slot,
                        // which now holds the next quest.
                        index--;
                    }
                }
            }
            yield break;
        }
    }
}
