/*
 * Holds the inspector recipe for one potion delivery quest. An optional activation condition gates
 * availability. Generate picks delivery data with the choice logic, clones the quest template,
 * gives the clone a unique ID and attaches the chosen data and group tag.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using UnityEngine;

namespace TalviNex.Core.Delivery.Potion
{
    [System.Serializable]
    public class PotionDeliveryQuest
    {
        [SerializeField]
        [AllowNesting]
        [Label("퀘스트 템플릿")]
        private PixelCrushers.QuestMachine.Quest _questTemplate;

        [SerializeReference, SubclassSelector]
        [AllowNesting]
        [Label("활성 조건")]
        private ICondition _activateCondition;

        [SerializeReference, SubclassSelector]
        [AllowNesting]
        [Label("납품 데이터 선택 방식")]
        private IChoiceLogic _deliveryDataChoiceLogic;

        /// <summary>
        /// With no condition assigned, the quest counts as available.
        /// </summary>
        public bool IsAvailable => _activateCondition?.IsTrue() ?? true;
        
        public PixelCrushers.QuestMachine.Quest Generate(string questGiverID, string groupTag, IReadOnlyList<PotionDeliveryData> pool, int index)
        {
            // A missing choice logic or a null choice both end generation with null, before the
            // template is cloned.
            PotionDeliveryData deliveryData = _deliveryDataChoiceLogic?.Choose(pool);

            if (deliveryData == null)
            {
                return null;
            }

            var quest = _questTemplate.Clone();

            // For example, giver npcA, tag daily and index 2 give the ID npcA_daily_2, so the
            // index keeps the quests of one group apart.
            quest.id = new StringField($"{questGiverID}_{groupTag}_{index}");
            quest.originalAsset = null;
            DeliveryQuestUtility.SetDeliveryData(quest, deliveryData, groupTag);

            return quest;
        }
    }
}
