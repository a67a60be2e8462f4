/*
 * Gives players one stamina reward item in place of the rainbow forest candy theme reward and then
 * marks that reward received. This happens only when the save shows the reward as qualified but
 * not received, and the player still holds its reward mail. PreMigration loads the mail and
 * encyclopedia data that OnMigrate's checks read, and PostMigration saves the mail data only when
 * the item was granted.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.SaveMigrations;
using UnityEngine;

namespace TalviNex.SaveMigrations
{
    public class _4_1_3_0_RainbowForestEncyclopediaRewardMigration : MigrationScript
    {
        private const string REWARD_ID_RAINBOW_FOREST_THEME_CANDY = "rainbowforest-candy-100";
        private const string MAIL_ID_RAINBOW_FOREST_CANDY_REWARD = "LevelThemeReward_RainbowForest_Candy_100";
        private const string MIGRATION_ITEM_TARGET = "RewardUseItem_Stamina";

        public override string Version => "4.1.3.0";

        /// <summary>
        /// Carries OnMigrate's decision to PostMigration; mail data is saved only when all three
        /// checks passed.
        /// </summary>
        private bool _conditionResult;

        protected override void PreMigration(ES3Settings settings)
        {
            base.PreMigration(settings);

            InitializeMigrationMailData();
            LoadEncyclopediaData();
        }

        protected override void OnMigrate()
        {
            bool isSavedThemeRewardQualified = IsSavedThemeRewardQualified(REWARD_ID_RAINBOW_FOREST_THEME_CANDY);
            bool isSavedThemeRewardReceived = IsSavedThemeRewardReceived(REWARD_ID_RAINBOW_FOREST_THEME_CANDY);
            bool hasCandyRewardMail = HasMail(MAIL_ID_RAINBOW_FOREST_CANDY_REWARD);

            _conditionResult = isSavedThemeRewardQualified && !isSavedThemeRewardReceived &&
                hasCandyRewardMail;

            if (_conditionResult == true)
            {
                SetItemToAttach(MIGRATION_ITEM_TARGET, 1);
                SetSavedThemeRewardReceived(REWARD_ID_RAINBOW_FOREST_THEME_CANDY, true);
            }
        }

        protected override void PostMigration(ES3Settings settings)
        {
            base.PostMigration(settings);
            if (_conditionResult == true)
                SaveMigrationMailDataAsDefault();
        }
    }
}
