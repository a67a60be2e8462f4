/*
 * Takes two ribbon broomsticks out of inventories and mails and pays the player WitchMoney through
 * a migration mail instead. PreMigration resets the mail data and the _isMigrated flag. OnMigrate
 * counts each item, removes it, and attaches 350 WitchMoney per unit counted. PostMigration saves
 * the mail only when something was found.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex.SaveMigrations
{
    public class _4_14_0_0_RemoveRibbonBroomstick : MigrationScript
    {
        public override string Version => "4.14.0.0";
        /// <summary>
        /// Keys are item names, used by the mail helpers; values are definition IDs, used by the
        /// inventory helpers. Both are needed because the two helpers identify items differently.
        /// </summary>
        private readonly Dictionary<string, uint> BROOMSTICK_ID_TABLE = new()
        {
            { "Broomstick_PinkRibbon_Balanced", 742819167 },
            { "Broomstick_YellowRibbon_Balanced", 3434900461 },
        };
        
        private bool _isMigrated;

        // 마이그레이션 실행 전에 먼저 실행되는 작업
        protected override void PreMigration(ES3Settings settings)
        {
            base.PreMigration(settings);
            
            InitializeMigrationMailData();

            _isMigrated = false;
        }

        protected override void OnMigrate()
        {
            Dictionary<string, int> removedItemSummary = new Dictionary<string, int>();
            
            foreach (var kvPair in BROOMSTICK_ID_TABLE)
            {
                var itemName = kvPair.Key;
                var itemID = kvPair.Value;

                // The count must be taken before removal, since afterwards both sources would read
                // zero; for example, 2 in inventory plus 1 in mail records 3.
                removedItemSummary[itemName] = GetItemAmountInAllInventory(itemID) + GetItemCountInAllMails(itemName);

                RemoveItemInAllInventory(itemID);
                RemoveItemInAllMails(itemName);
            }

            try
            {
                // Logging is wrapped so that an exception while formatting or logging does not
                // stop the currency from being attached below.
                Debug.Log($"[_4_14_0_0_RemoveRibbonBroomstick] 재화로 변환 된 아이템 목록\n- {string.Join("\n- ", removedItemSummary.Select(kvPair=>$"{kvPair.Key} : {kvPair.Value} ({kvPair.Value * 350})"))}");
            }
            catch
            {
                //ignore;
            }

            foreach (var kvPair in removedItemSummary)
            {
                // This is called once per item name, even for a count of zero; with 3 pink and 0
                // yellow it is called with 1050 and then with 0.
                SetCurrencyToAttach("WitchMoney", kvPair.Value * 350);
            }
            
            // A save holding neither broomstick leaves this false, so no compensation mail is
            // saved.
            _isMigrated = removedItemSummary.Values.Sum() > 0;
        }

        // 마이그레이션 실행 후에 실행되는 작업
        protected override void PostMigration(ES3Settings settings)
        {
            base.PostMigration(settings);
            
            if (_isMigrated == true)
            {
                SaveMigrationMailDataAsDefault();
            }
        } 
    }
}
