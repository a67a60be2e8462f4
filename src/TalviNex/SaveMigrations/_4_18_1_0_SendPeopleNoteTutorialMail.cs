/*
 * Sends a tutorial mail to players whose saved quest data shows the quest with ID
 * COMPLETE_KYLA_MOVE_QUEST_ID as successful. Quest data migration is opened in PreMigration and
 * closed in PostMigration. The quest check and the mail creation happen in OnMigrate, between
 * those two steps.
 */
using PixelCrushers.QuestMachine;
using TalviNex.SaveMigrations;
using TalviNex.MailSystem;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.AddressableAssets;
using ES3Internal;
using UnityEngine;

namespace TalviNex.SaveMigrations
{
    public class _4_18_1_0_SendPeopleNoteTutorialMail : MigrationScript
    {
        private const string COMPLETE_KYLA_MOVE_QUEST_ID = "카일라 이사 완료";
        private const string MIGRATION_MAIL_CATALOG_ID = "FriendshipTutorialMigration_Mail";

        public override string Version => "4.18.1.0";
        /// <summary>
        /// Set only when the mail is added and reset in PreMigration, so PostMigration saves mail
        /// data only for a run that actually added mail.
        /// </summary>
        private bool _isMigrated;

        protected override void PreMigration(ES3Settings settings)
        {
            base.PreMigration(settings);
            // 퀘스트 데이터 마이그레이션 시작
            StartQuestDataMigration();
            _isMigrated = false;
        }

        protected override void OnMigrate()
        {
            if (GetQuest(COMPLETE_KYLA_MOVE_QUEST_ID).GetState() == QuestState.Successful)
            {
                InitializeMigrationMailData();
                MailCatalogContainer mailCatalogContainer = Resources.Load<MailCatalogContainer>("MailCatalogContainer/MailCatalogContainer");
                var mailCatalog = mailCatalogContainer.GetCatalog(MIGRATION_MAIL_CATALOG_ID);
                // WaitForCompletion blocks until the Addressables load finishes, so the mail asset
                // is ready before AddMigrationMail runs.
                var asyncOperation = Addressables.LoadAssetAsync<MailAsset>(mailCatalog.MailAssetAddress);
                var targetMail = asyncOperation.WaitForCompletion();

                AddMigrationMail(mailCatalog.ID, targetMail);

                _isMigrated = true;
            }
        }

        protected override void PostMigration(ES3Settings settings)
        {
            base.PostMigration(settings);
            EndQuestDataMigration();
            if (_isMigrated)
            {
                SaveMigrationMailData();
            }
        }
    }
}
