/*
 * Extension methods that attach delivery data to a Quest Machine quest and read it back. The data
 * lives in a PotionDeliveryQuestDataContainer stored as an action in the quest's WaitingToStart
 * action list. The container holds the DeliveryData, the offering item list and the group tag. A
 * quest counts as a delivery quest only when it is procedurally generated and such a container
 * carries delivery data. The remaining methods look quests up by ID for outside callers, including
 * one Lua-registered method.
 */
using System.Collections.Generic;
using System.Linq;
using GameplayIngredients;
using PixelCrushers.QuestMachine;
using Opsive.UltimateInventorySystem.UI.Item;
using UnityEngine;

namespace TalviNex.Core.Delivery.Potion
{
    public static class DeliveryQuestUtility
    {
        public static void SetDeliveryData(this PixelCrushers.QuestMachine.Quest self, DeliveryData deliveryData, string groupTag)
        {
            var container = GetPotionDeliveryQuestDataContainer(self);

            // The first call creates and attaches the container; later calls overwrite the fields
            // of the same container.
            if (container == null)
            {
                container = ScriptableObject.CreateInstance<PotionDeliveryQuestDataContainer>();
                GetDataContainerQuestActionList(self).Add(container);
            }

            container.DeliveryData = deliveryData;
            
            if (deliveryData is PotionDeliveryData potionDeliveryData)
            {
                // For potion data, a new offering list is rolled and the asset keeps a reference
                // to this container. If any selection fails, this list is null.
                container.OfferingList = potionDeliveryData.CreateOfferingList(container);
            }
            else
            {
                container.OfferingList = deliveryData.OfferingList;
            }
            
            container.QuestGroupTag = groupTag;                  
        }            

        public static DeliveryData GetDeliveryData(this PixelCrushers.QuestMachine.Quest self)
        {
            var container = GetPotionDeliveryQuestDataContainer(self);

            // The Unity null check also treats a destroyed container as missing.
            if (!container)
            {
                return null;
            }

            return container.DeliveryData;
        }

        public static string GetPotionDeliveryQuestGroupTag(this PixelCrushers.QuestMachine.Quest self)
        {
            var container = GetPotionDeliveryQuestDataContainer(self);

            if (container != null)
            {
                return container.QuestGroupTag;
            }

            // Callers compare tags directly, so a quest without a container gets an empty string
            // rather than null.
            return string.Empty;
        }

        public static bool IsPotionDeliveryQuest(this PixelCrushers.QuestMachine.Quest self)
        {
            // Hand-authored quests are excluded even if they carry a container.
            if (!self.isProcedurallyGenerated)
            {
                return false;
            }

            if (GetDeliveryData(self) == null)
            {
                return false;
            }

            return true;
        }

        public static PotionDeliveryQuestDataContainer GetPotionDeliveryQuestDataContainer(PixelCrushers.QuestMachine.Quest quest)
        {
            return GetDataContainerQuestActionList(quest).OfType<PotionDeliveryQuestDataContainer>().FirstOrDefault();
        }

        private static List<QuestAction> GetDataContainerQuestActionList(PixelCrushers.QuestMachine.Quest quest)
        {
            // The WaitingToStart action list is where SetDeliveryData stores the container, so
            // every lookup reads from this same list.
            return quest.GetStateInfo(QuestState.WaitingToStart).actionList;
        }

        public static DeliveryData GetDeliveryDataFromQuestID(string questID, out PixelCrushers.QuestMachine.Quest quest)
        {
            quest = QuestMachine.GetQuestInstance(questID);

            if (quest == null)
            {
                Debug.LogWarning($"'{questID}'는 잘못된 퀘스트 ID 입니다.");
                return null;
            }

            DeliveryData dat = quest.GetDeliveryData();

            if (dat == null)
            {
                Debug.LogWarning($"'{questID}'에 납품 데이터가 없습니다.");
                return null;
            }

            return dat;
        }

        /// <summary>
        /// Returns null for an unknown quest ID or a quest without a container.
        /// </summary>
        public static ISlotItem[] GetOfferingList(string questID)
        {
            var quest = QuestMachine.GetQuestInstance(questID);

            if (quest == null)
            {
                Debug.LogWarning($"'{questID}'는 잘못된 퀘스트 ID 입니다.");
                return null;
            }

            PotionDeliveryQuestDataContainer questDataContainer = GetPotionDeliveryQuestDataContainer(quest);

            if (questDataContainer)
            {
                return questDataContainer.OfferingList;
            }

            return null;
        }

        [LuaMethod("RegisterDeliveryPotionRecipe", null)]
        public static void RegisterDeliveryPotionRecipe(string questID)
        {
            var quest = QuestMachine.GetQuestInstance(questID);

            // An unknown quest ID returns null here, and that case returns without registering.
            if (quest == null || !quest.IsPotionDeliveryQuest())
            {
                return;
            }

            // The offering list can still be null when item selection failed for this quest.
            ISlotItem[] offeringItems = DeliveryQuestUtility.GetOfferingList(questID);

            Manager.Get<WishListRegisterManager>().RegisterDeliveryPotionRecipe(offeringItems);
        }
    }
}
