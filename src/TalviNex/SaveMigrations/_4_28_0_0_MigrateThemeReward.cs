/*
 * Converts theme rewards that are recorded as received into items sent through migration mail.
 * Each Count method builds reward IDs in the form theme-subID-level and counts the IDs whose saved
 * received flag is true, writing that flag as true again. OnMigrate then attaches that many of one
 * replacement item per group. The stamina and fatigue groups also set global variables 201 and 202
 * to 0, but only when their count is above zero. PreMigration loads mail and encyclopedia data and
 * resets _isMigrated, and PostMigration saves the mail data only if some item was attached.
 */
namespace TalviNex.SaveMigrations
{
    public class _4_28_0_0_MigrateThemeReward: MigrationScript
    {
       /// <summary>
       /// For example, ("greenforest", "potion", "50") formats to "greenforest-potion-50".
       /// </summary>
       private const string REWARD_ID_FORMAT = "{0}-{1}-{2}";
       
       private bool _isMigrated;

       public override string Version => "4.28.0.0";

       protected override void PreMigration(ES3Settings settings)
       {
           base.PreMigration(settings);
            
           InitializeMigrationMailData();
           LoadEncyclopediaData();
            
           _isMigrated = false;
       }

       protected override void OnMigrate()
       {
           // The global variable is reset only after at least one reward item has been attached.
           void TryAttachRewardAndResetGlobalVariable(int rewardCount, string rewardItemID, int globalVariableID)
           {
               if (!TryAttachReward(rewardCount, rewardItemID))
                   return;
               
               SetGlobalVariable(globalVariableID, 0);
           }
           
           bool TryAttachReward(int rewardCount, string rewardItemID)
           {
               // A zero count attaches nothing and leaves _isMigrated unchanged, so mail is saved
               // only for real rewards.
               if (rewardCount <= 0)
                   return false;
               
               _isMigrated = true;
               SetItemToAttach(rewardItemID, rewardCount);

               return true;
           }
           
           // The three groups use reward IDs that don't overlap, so each received reward adds to
           // at most one count.
           TryAttachRewardAndResetGlobalVariable(CountQualifiedStaminaRewards(), "RewardUseItem_Stamina_New", 201);
           TryAttachRewardAndResetGlobalVariable(CountQualifiedFatigueRewards(), "RewardUseItem_Fatigue_New", 202);
           // This group has no global variable to reset, so only the attach step is used.
           TryAttachReward(CountQualifiedIncubatorRewards(), "BasementBasicTheme_Incubator_lv2");
       }

       protected override void PostMigration(ES3Settings settings)
       {
           base.PostMigration(settings);
           
           if (_isMigrated)
               SaveMigrationMailDataAsDefault();
       }

       /// <summary>
       /// Counts up to three greenforest rewards: candy at level 20 and potion at levels 50 and 80.
       /// </summary>
       private int CountQualifiedStaminaRewards()
       {
           (string subID, string rewardLevel)[] qualifiedRewards = new[]
           {
               ("candy", "20"),
               ("potion", "50"),
               ("potion", "80"),
           };

           int rewardCount = 0;
           
           foreach ((string subID, string rewardLevel) in qualifiedRewards)
           {
               string rewardID = string.Format(REWARD_ID_FORMAT, "greenforest", subID, rewardLevel);
               if (!IsSavedThemeRewardReceived(rewardID))
               {
                   continue;
               }
               
               SetSavedThemeRewardReceived(rewardID, true);
               rewardCount++;
           }

           return rewardCount;
       }

       /// <summary>
       /// Counts up to seven rewards: six level-100 IDs from two themes times three subIDs, plus
       /// greenforest-potion-20.
       /// </summary>
       private int CountQualifiedFatigueRewards()
       {
           int CountFromPredefinedRewardIDs()
           {
               string[] themeArray = new[]
               {
                   "greenforest",
                   "rainbowforest"
               };

               string[] subIDArray = new[]
               {
                   "creature",
                   "potion",
                   "candy"
               };

               int rewardCount = 0;
               
               foreach (string themeID in themeArray)
               foreach (string subID in subIDArray)
               {
                   string rewardID = string.Format(REWARD_ID_FORMAT, themeID, subID, "100");
                   if (!IsSavedThemeRewardReceived(rewardID))
                       continue;
                   
                   SetSavedThemeRewardReceived(rewardID, true);
                   rewardCount++;
               }
               
               return rewardCount;
           }

           int CountFromSpecificRewardID()
           {
               const string REWARD_ID = "greenforest-potion-20";

               if (!IsSavedThemeRewardReceived(REWARD_ID))
                   return 0;
               
               SetSavedThemeRewardReceived(REWARD_ID, true);
               return 1;
           }

           return CountFromPredefinedRewardIDs() + CountFromSpecificRewardID();
       }

       /// <summary>
       /// Counts up to three rainbowforest potion rewards, at levels 20, 50 and 80.
       /// </summary>
       private int CountQualifiedIncubatorRewards()
       {
           string[] qualifiedSubIDs = new[]
           {
               "20",
               "50",
               "80",
           };

           int rewardCount = 0;
           
           foreach (string subID in qualifiedSubIDs)
           {
               string rewardID = string.Format(REWARD_ID_FORMAT, "rainbowforest", "potion", subID);
               if (!IsSavedThemeRewardReceived(rewardID))
                   continue;
               
               SetSavedThemeRewardReceived(rewardID, true);
               rewardCount++;
           }
           
           return rewardCount;
       }
    }
}
