/*
 * Re-sends five starting tools by migration mail to players whose save shows no sign of having
 * them. Each tool is checked against a purchase or quest-progress condition, a copy in mail, a
 * copy in inventory and a saved unlock flag, and one unit is attached only when these allow it.
 * PreMigration clears the mail data, opens quest-data migration and resets _isMigrated. OnMigrate
 * closes the quest-data migration after its last quest check, and PostMigration saves the mail
 * only if any tool was attached.
 */
using PixelCrushers.QuestMachine;
using TalviNex.SaveMigrations;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 초기 지급 도구(그물, 곡괭이, 삽, 낚싯대, 고양이 장난감)를 보유하지 않은 플레이어에게
    /// 해당 도구를 우편으로 다시 지급하는 스크립트
    /// </summary>
    public class _4_20_13_0_SendMissingToolsWhileRiding : MigrationScript
    {
        public override string Version => "4.20.13.0";

        /// <summary>
        /// Read as bools; a true value means the shop purchase happened and blocks re-sending of
        /// that tool.
        /// </summary>
        private const int DIANE_PURCHASE_WITCH_PICKAXE_GLOBAL_VARIABLE_ID = 114;
        private const int DIANE_PURCHASE_WITCH_TROWEL_GLOBAL_VARIABLE_ID = 115;

        /// <summary>
        /// Each tool has a name, used for mail lookups and attachment, and a definition ID, used
        /// for inventory counts.
        /// </summary>
        private const string WITCHNET_ITEM_NAME = "WitchNet";
        private const uint WITCHNET_ITEM_ID = 1496269849;

        private const string WITCH_PICKAXE_ITEM_NAME = "WitchPickaxe";
        private const uint WITCH_PICKAXE_ITEM_ID = 3126867816;

        private const string WITCH_TROWEL_ITEM_NAME = "WitchTrowel";
        private const uint WITCH_TROWEL_ITEM_ID = 3129429819;

        private const string WITCH_FISHINGROD_ITEM_NAME = "WitchFishingrod";
        private const uint WITCH_FISHINGROD_ITEM_ID = 3181211571;

        private const string WITCH_CATTOY_ITEM_NAME = "CatToy";
        private const uint WITCH_CATTOY_ITEM_ID = 1835287680;

        /// <summary>
        /// Any branch that attaches a tool sets this, and PostMigration reads it to decide whether
        /// to save the mail.
        /// </summary>
        private bool _isMigrated;

        // 마이그레이션 실행 전에 먼저 실행되는 작업
        protected override void PreMigration(ES3Settings settings)
        {
            base.PreMigration(settings);
            InitializeMigrationMailData();
            // Quest data stays open through OnMigrate because the fishing rod and cat toy checks
            // query quest nodes; OnMigrate closes it at its end.
            StartQuestDataMigration();

            _isMigrated = false;
        }

        protected override void OnMigrate()
        {
            //1. 그물
            bool isWitchNetAlreadyPurchased = (bool)GetDialogueVariable("Store_Diane.Purchasable_WitchNet");
            bool isWitchNetInMail = HasItemInAllMails(WITCHNET_ITEM_NAME);
            bool isWitchNetHasBeenInInventory = GetItemAmountInAllInventory(WITCHNET_ITEM_ID) > 0;
            bool isWitchNetUnlocked = Load<bool>("Player_Tool_ButterflyNet");
            // A net is attached only when all four checks are false, so any single sign of
            // ownership skips it. Unlike the pickaxe and trowel, the purchase state here is
            // unboxed from a dialogue variable rather than read from a global variable.
            if (isWitchNetAlreadyPurchased == false &&
                isWitchNetInMail == false &&
                isWitchNetHasBeenInInventory == false &&
                isWitchNetUnlocked == false)
            {
                _isMigrated = true;
                SetItemToAttach(WITCHNET_ITEM_NAME, 1);
            }

            //2. 곡괭이
            bool isWitchPickaxeAlreadyPurchased = GetGlobalVariable<bool>(DIANE_PURCHASE_WITCH_PICKAXE_GLOBAL_VARIABLE_ID);
            bool isWitchPickaxeInMail = HasItemInAllMails(WITCH_PICKAXE_ITEM_NAME);
            bool isWitchPickaxeHasBeenInInventory = GetItemAmountInAllInventory(WITCH_PICKAXE_ITEM_ID) > 0;
            bool isWitchPickaxeUnlocked = Load<bool>("Player_Tool_Pickaxe");
            // Same four-way rule as the net, with the purchase state taken from global variable
            // 114; the trowel below uses 115.
            if (isWitchPickaxeAlreadyPurchased == false &&
                isWitchPickaxeInMail == false &&
                isWitchPickaxeHasBeenInInventory == false &&
                isWitchPickaxeUnlocked == false)
            {
                _isMigrated = true;
                SetItemToAttach(WITCH_PICKAXE_ITEM_NAME, 1);
            }

            //3. 삽
            bool isWitchTrowelAlreadyPurchased = GetGlobalVariable<bool>(DIANE_PURCHASE_WITCH_TROWEL_GLOBAL_VARIABLE_ID);
            bool isWitchTrowelInMail = HasItemInAllMails(WITCH_TROWEL_ITEM_NAME);
            bool isWitchTrowelHasBeenInInventory = GetItemAmountInAllInventory(WITCH_TROWEL_ITEM_ID) > 0;
            bool isWitchTrowelUnlocked = Load<bool>("Player_Tool_Trowel");
            if (isWitchTrowelAlreadyPurchased == false &&
                isWitchTrowelInMail == false &&
                isWitchTrowelHasBeenInInventory == false &&
                isWitchTrowelUnlocked == false)
            {
                _isMigrated = true;
                SetItemToAttach(WITCH_TROWEL_ITEM_NAME, 1);
            }

            //4. 낚시채
            bool isWitchFishingRodMissionComplete = CheckQuestNodeState("낚시 배우기", "002_프레디에게 물고기 전달", QuestNodeState.Active) ||
                                                    CheckQuestNodeState("낚시 배우기", "002_프레디에게 물고기 전달", QuestNodeState.True);
            bool isWitchFishingRodDeliveried = HasItemInAllMails(WITCH_FISHINGROD_ITEM_NAME);
            bool isWitchFishingRodHasBeenInInventory = GetItemAmountInAllInventory(WITCH_FISHINGROD_ITEM_ID) > 0;
            bool isWitchFishingRodUnlocked = Load<bool>("Player_Tool_FishingRod");
            // Unlike the first three tools, the rod also requires quest progress: the delivery
            // node must be active or already true. For example, with the node active, no rod in
            // mail or inventory and the unlock flag false, one rod is attached. A player who has
            // not reached that node gets nothing.
            if (isWitchFishingRodMissionComplete == true &&
                isWitchFishingRodDeliveried == false &&
                isWitchFishingRodHasBeenInInventory == false &&
                isWitchFishingRodUnlocked == false)
            {
                _isMigrated = true;
                SetItemToAttach(WITCH_FISHINGROD_ITEM_NAME, 1);
            }

            //5. 고양이 장난감
            bool isCatToyMissionComplete = CheckQuestNodeState("고양이와 놀아주는 방법", "004_러브럼과 수리된 가구 구경하기", QuestNodeState.Active) ||
                                                    CheckQuestNodeState("고양이와 놀아주는 방법", "004_러브럼과 수리된 가구 구경하기", QuestNodeState.True);
            bool isCatToyDeliveried = HasItemInAllMails(WITCH_CATTOY_ITEM_NAME);
            bool isCatToyHasBeenInInventory = GetItemAmountInAllInventory(WITCH_CATTOY_ITEM_ID) > 0;
            bool isCatToyUnlocked = Load<bool>("Player_Tool_CatToy");
            // Same rule as the rod, tied to the node checked just above.
            if (isCatToyMissionComplete == true &&
                isCatToyDeliveried == false &&
                isCatToyHasBeenInInventory == false &&
                isCatToyUnlocked == false)
            {
                _isMigrated = true;
                SetItemToAttach(WITCH_CATTOY_ITEM_NAME, 1);
            }

            // Closes the quest-data migration opened in PreMigration, after the last quest query.
            EndQuestDataMigration();
        }

        // 마이그레이션 실행 후에 실행되는 작업
        protected override void PostMigration(ES3Settings settings)
        {
            base.PostMigration(settings);
            // All attachments set in OnMigrate are saved together by the single call below, and
            // only when at least one was set.
            if (_isMigrated == true)
            {
                SaveMigrationMailDataAsDefault();
            }
        } 
    }
}
