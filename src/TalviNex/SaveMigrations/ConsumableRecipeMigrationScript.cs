using System;
using System.Collections.Generic;
using PixelCrushers.QuestMachine;
using UnityEngine;

namespace TalviNex.SaveMigrations
{
    //다이앤 상점 레시피 해금 상태를 퀘스트 데이터와 동기화 하는 스크립트
    public class ConsumableRecipeMigrationScript : MigrationScript
    {
        /// <summary>
        /// Maps recipe item names to their item definition IDs; the keys must match the lookups in
        /// the Set methods, or the indexer throws.
        /// </summary>
        private Dictionary<string, uint> _itemDefinitionIDDIctionary = new Dictionary<string, uint>
        {
            { "IntUpPotionRecipe", 3724863372 },
            { "FirecrackerPotionRecipe", 1152931816 },
            { "RememberDreamPotionRecipe", 3680751169 },
            { "MoonOilRecipe", 769274408 },
        };

        public override string Version => "3.4.3.0-b";

        protected override void PreMigration(ES3Settings settings)
        {
            base.PreMigration(settings);
            // Encyclopedia and quest data are loaded before OnMigrate and saved or closed
            // afterwards; recipe use counts are written into the loaded encyclopedia data.
            LoadEncyclopediaData();
            StartQuestDataMigration();
        }

        protected override void PostMigration(ES3Settings settings)
        {
            base.PostMigration(settings);
            EndQuestDataMigration();
            SaveMigratedEncyclopediaData();
        }

        protected override void OnMigrate()
        {
            SetIntUpPotionRecipeAvailable();
            SetFirecrackerPotionAvailable();
            SetRememberDreamPotionAvailable();
            SetMoonOilAvailable();
            SetSunlightPotionAvailable();
            SetMoonTearAvailable();
        }

        // 퀘스트 상태에 따라 레시피를 해금
        // conversationVariableID : 컨버세이션 변수에 구매 여부가 남아있는지 확인
        private void SetRecipeAvailable(string questID, string questNodeID, QuestNodeState nodeState,
            string conversationVariableID, uint recipeItemDefinitionID, string recipeInfoID)
        {
            //퀘스트 조건 검증
            bool isQuestCondition = CheckQuestNodeState(questID, questNodeID, nodeState);
            if (!isQuestCondition)
            {
                return;
            }

            //기존 구매 여부 검증
            bool wasPurchased = (bool)GetDialogueVariable(conversationVariableID);
            if (wasPurchased)
            {
                return;
            }

            //레시피 아이템을 이미 보유 중인지 체크
            bool isRecipeInventoryConsumed = GetItemAmountInAllInventory(recipeItemDefinitionID) > 0;
            if (isRecipeInventoryConsumed)
            {
                return;
            }

            // A use count of 1 marks the recipe as available in the encyclopedia.
            SetRecipeUseCount(recipeInfoID, 1);
        }


        // 도감 : IntUpPotion
        // 조건 : 달의 눈물 조제 퀘스트-001_쪽지 해독하기 진행 중
        // ConversationVariableID : Store_Diane.Purchasable_IntUpPotionRecipe
        // Item ID : 3724863372
        private void SetIntUpPotionRecipeAvailable()
        {
            SetRecipeAvailable("달의 눈물 조제", "001_쪽지 해독하기", QuestNodeState.Active, "Store_Diane.Purchasable_IntUpPotionRecipe", _itemDefinitionIDDIctionary["IntUpPotionRecipe"], "IntUpPotion");
        }

        // 도감 : FirecrackerPotion
        // 조건 : A존 분수 수리 퀘스트-02_폭죽물약 조제 진행 중
        // ConversationVariableID : Store_Diane.Purchasable_FirecrackerPotionRecipe
        // Item ID : 1152931816
        private void SetFirecrackerPotionAvailable()
        {
            SetRecipeAvailable("A존 분수 수리", "02_폭죽물약 조제", QuestNodeState.Active, "Store_Diane.Purchasable_FirecrackerPotionRecipe", _itemDefinitionIDDIctionary["FirecrackerPotionRecipe"], "FirecrackerPotion");
        }

        // 도감 : RememberDreamPotion
        // 조건 : 이상한 꿈 퀘스트-002_꿈 기억 물약 조제 진행 중
        // ConversationVariableID : Store_Diane.Purchasable_RememberDreamPotionRecipe
        // Item ID : 3680751169
        private void SetRememberDreamPotionAvailable()
        {
            SetRecipeAvailable("이상한 꿈", "002_꿈 기억 물약 조제", QuestNodeState.Active, 
                "Store_Diane.Purchasable_RememberDreamPotionRecipe", 
                _itemDefinitionIDDIctionary["RememberDreamPotionRecipe"], "RememberDreamPotion");
        }

        // 도감 : MoonOil
        // 조건 : 청소, 마을 찾기 퀘스트 진행 중 또는 완료 & 02_마녀의 집 청소 완료
        // Item ID : 769274408
        private void SetMoonOilAvailable()
        {
            //퀘스트 진행 중 또는 완료
            bool isQuestCondition = (CheckQuestState("청소, 마을 찾기", QuestState.Active) || CheckQuestState("청소, 마을 찾기", QuestState.Successful));
            if (isQuestCondition)
            {
                //노드 완료
                isQuestCondition = CheckQuestNodeState("청소, 마을 찾기", "02_마녀의 집 청소", QuestNodeState.True);
                
                if (isQuestCondition)
                {
                    //레시피가 아직 1회도 소비되지 않았을 때
                    isQuestCondition = GetItemAmountInAllInventory(_itemDefinitionIDDIctionary["MoonOilRecipe"]) == 0 &&
                                       GetRecipeUseCount("MoonOil") <= 0 && 
                                       CheckQuestNodeState("거대 가시덩굴 제거", "02_달의 기름 조제", QuestNodeState.True) == false;
                    if (isQuestCondition)
                    {
                        SetRecipeUseCount("MoonOil", 1);
                    }
                }
            }
        }
        
        private void SetSunlightPotionAvailable()
        {
            //퀘스트 진행 중
            bool isQuestCondition = CheckQuestState("거대 가시덩굴 제거", QuestState.Active);
            if (isQuestCondition)
            {
                //노드 진행 중
                isQuestCondition = CheckQuestNodeState("거대 가시덩굴 제거", "00_태양빛 물약 조제", QuestNodeState.Active);
                
                if (isQuestCondition)
                {
                    //레시피가 아직 1회도 소비되지 않았을 때
                    isQuestCondition = GetRecipeUseCount("SunlightPotion") <= 0;
                    if (isQuestCondition)
                    {
                        SetRecipeUseCount("SunlightPotion", 1);
                    }
                }
            }
        }

        private void SetMoonTearAvailable()
        {
            //퀘스트 진행 중
            bool isQuestCondition = CheckQuestState("달의 눈물 조제", QuestState.Active);
            if (isQuestCondition)
            {
                //노드 완료
                isQuestCondition = CheckQuestNodeState("달의 눈물 조제", "001_쪽지 해독하기", QuestNodeState.True);
                
                if (isQuestCondition)
                {
                    //레시피가 아직 1회도 소비되지 않았을 때
                    isQuestCondition = GetRecipeUseCount("MoonTear") <= 0;
                    if (isQuestCondition)
                    {
                        SetRecipeUseCount("MoonTear", 1);
                    }
                }
            }
        }
    }
}
