/*
 * Moves in-progress incubator crafts out of old saves and into migration mail. FetchSaveDataGroups
 * finds every key ending in "_Incubator" and loads it together with its crafter and
 * time-progression modules, which are stored under keys built from it. It lazily yields only
 * groups where all three loads succeed, and OnMigrate hands each one to MigrateIncubator. A
 * tracked craft that has finished mails its untaken rewards, while one still running mails a
 * single "Collect" item; in both cases the module data is cleared and saved back. The _isMigrated
 * flag is reset in PreMigration, set when any item is attached, and decides whether PostMigration
 * saves the mail data.
 */
using System.Collections.Generic;
using TalviNex.Core.ContentDatabase;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.SaveMigrations
{
    /// <summary>
    /// 부화기에 대한 세이브 파일을 마이그레이션하는 스크립트입니다.
    /// </summary>
    public class _4_26_0_0_MigrateIncubator: MigrationScript
    {
        /// <summary>
        /// Holds the three saves read for one incubator; Key is the incubator's own save key, and
        /// the two module keys are built from it.
        /// </summary>
        private class SaveDataGroup
        {
            public string Key;
            public IncubatorMachine_SaveData Incubator;
            public ManufactureCrafterModule_SaveData ManufactureCrafter;
            public GameTimeProgressionModule_SaveData GameTimeProgression;
        }

        private class IncubatorMachine_SaveData
        {
            /// <summary>
            /// Number of finished rewards already taken; the finished branch subtracts it from
            /// three and then resets it to 0.
            /// </summary>
            public int TakenItemCount;
        }

        private class ManufactureCrafterModule_SaveData
        {
            public bool HasRecipe => !string.IsNullOrEmpty(CraftingRecipeName);
            public bool HasCache => !string.IsNullOrEmpty(CachedItemName);

            public string CraftingRecipeName;
            public int CraftingQuantity;

            public string CachedItemName;
            public int CachedItemAmount;
        }

        private class GameTimeProgressionModule_SaveData
        {
            public bool WasTracking;       
            public bool ForceFinished;     // 완료된 상태를 강제로 만드는 기능
    
            public GameDateTime StartedDate;
            public GameTime EstimateTime;
            public GameDateTime ForceFinishedDate;  // 강제로 완료된 날짜
        }
    
        /// <summary>
        /// Module keys are the incubator key plus a suffix, so "Shed_Incubator" maps to
        /// "Shed_Incubator_CrafterModule" and "Shed_Incubator_GameTimeProgressionModule".
        /// </summary>
        private const string CRAFT_MODULE_KEY_FORMAT = "{0}_CrafterModule";
        private const string GAME_TIME_PROGRESSION_MODULE_FORMAT = "{0}_GameTimeProgressionModule";
        
        private bool _isMigrated;
        
        public override string Version => "4.26.0.0";

        protected override void PreMigration(ES3Settings settings)
        {
            base.PreMigration(settings);
            
            InitializeMigrationMailData();
            
            // Cleared before each run so that a flag left from an earlier run cannot cause a mail
            // save.
            _isMigrated = false;
        }

        protected override void OnMigrate()
        {
            // The sequence is lazy, so each group is loaded, migrated and saved before the next
            // key's data is read.
            IEnumerable<SaveDataGroup> saveDataGroups = FetchSaveDataGroups();
            foreach (SaveDataGroup saveDataGroup in saveDataGroups)
            {
                MigrateIncubator(saveDataGroup);
            }
        }

        protected override void PostMigration(ES3Settings settings)
        {
            base.PostMigration(settings);
            
            if (_isMigrated)
                SaveMigrationMailDataAsDefault();
        }

        private IEnumerable<SaveDataGroup> FetchSaveDataGroups()
        {
            IEnumerable<string> keys = GetKeys(x => x.EndsWith("_Incubator"));
            foreach (string key in keys)
            {
                (
                    bool incubatorLoaded,                       
                    IncubatorMachine_SaveData incubatorData,   
                    bool craftModuleLoaded, 
                    ManufactureCrafterModule_SaveData craftModuleData, 
                    bool gameTimeProgressionModuleLoaded, 
                    GameTimeProgressionModule_SaveData gameTimeProgressionModuleData
                ) = (
                    TryLoad(key, out IncubatorMachine_SaveData loadedIncubator),
                    loadedIncubator,
                    TryLoad(string.Format(CRAFT_MODULE_KEY_FORMAT, key), out ManufactureCrafterModule_SaveData loadedCraftModule),
                    loadedCraftModule,
                    TryLoad(string.Format(GAME_TIME_PROGRESSION_MODULE_FORMAT, key), out GameTimeProgressionModule_SaveData loadedGameTimeProgressionModule),
                    loadedGameTimeProgressionModule
                );

                // If any of the three saves is missing, the incubator is skipped and every one of
                // its saves is left exactly as stored.
                if (!incubatorLoaded || !craftModuleLoaded || !gameTimeProgressionModuleLoaded)
                    continue;

                yield return new SaveDataGroup()
                {
                    Key = key,
                    Incubator = incubatorData,
                    ManufactureCrafter = craftModuleData,
                    GameTimeProgression = gameTimeProgressionModuleData
                };
            }
        }

        private void MigrateIncubator(SaveDataGroup saveDataGroup)
        {
            // An incubator that was not tracking a craft needs no change and is not written back.
            if (!saveDataGroup.GameTimeProgression.WasTracking)
                return;

            string incubatorKey = saveDataGroup.Key;
            string craftingRecipeName = saveDataGroup.ManufactureCrafter.CraftingRecipeName;

            // Without a recipe name no reward item can be named, so the incubator is logged and
            // left unchanged.
            if (string.IsNullOrWhiteSpace(craftingRecipeName))
            {
                Debug.LogError($"[{nameof(_4_26_0_0_MigrateIncubator)}] {incubatorKey}의 {nameof(saveDataGroup.ManufactureCrafter.CraftingRecipeName)}를 찾을 수 없습니다.");
                return;
            }

            // The underscore is only used by the unfinished branch, but the check comes first, so
            // a recipe name without one also leaves a finished incubator unchanged.
            int lastUnderscore = craftingRecipeName.LastIndexOf('_');
            if (lastUnderscore < 0)
            {
                Debug.LogError($"[{nameof(_4_26_0_0_MigrateIncubator)}] {incubatorKey}의 {nameof(saveDataGroup.ManufactureCrafter.CraftingRecipeName)}에서 밑줄을 찾을 수 없습니다.");
                return;
            }

            if (IsFinished(saveDataGroup.GameTimeProgression))
            {
                // Three rewards are owed in all, minus those already taken. With TakenItemCount 1,
                // two items named after the recipe are attached. With 3 or more, nothing is
                // attached, but the count is still reset to 0.
                int remainingRewardCount = 3 - saveDataGroup.Incubator.TakenItemCount;
                saveDataGroup.Incubator.TakenItemCount = 0;

                if (remainingRewardCount > 0)
                {
                    SetItemToAttach(craftingRecipeName, remainingRewardCount);
                    _isMigrated = true;
                }
            }
            else
            {
                // Keeps everything up to and including the last underscore and appends "Collect",
                // so "A_B_C" becomes "A_B_Collect".
                string collectRecipeName = craftingRecipeName.Substring(0, lastUnderscore + 1) + "Collect";
                SetItemToAttach(collectRecipeName, 1);
                _isMigrated = true;
            }
            
            // Both branches reach this point; the crafter and progression data are reset to
            // defaults so that the incubator loads as idle.
            saveDataGroup.ManufactureCrafter = new();

            saveDataGroup.GameTimeProgression.WasTracking = false;
            saveDataGroup.GameTimeProgression.ForceFinished = false;
            saveDataGroup.GameTimeProgression.EstimateTime = new();
            saveDataGroup.GameTimeProgression.StartedDate = new();
            saveDataGroup.GameTimeProgression.ForceFinishedDate = new();
            
            // All three saves are written back under the same keys they were read from.
            Save(incubatorKey, saveDataGroup.Incubator);
            Save(string.Format(CRAFT_MODULE_KEY_FORMAT, incubatorKey), saveDataGroup.ManufactureCrafter);
            Save(string.Format(GAME_TIME_PROGRESSION_MODULE_FORMAT, incubatorKey), saveDataGroup.GameTimeProgression);
        }

        /// <summary>
        /// A forced completion counts as finished regardless of time. Otherwise the craft is
        /// finished once the clamped elapsed time is not less than EstimateTime. For example, an
        /// estimate of 10,000 ms with 12,000 ms since the start clamps to 10,000, which is not
        /// less, so the craft counts as finished.
        /// </summary>
        private bool IsFinished(GameTimeProgressionModule_SaveData saveData)
        {
            if (saveData.ForceFinished)
                return true;

            GameTime elapsedTime = GetElapsedTime(saveData);
            return !(elapsedTime < saveData.EstimateTime);
        }
        
        /// <summary>
        /// Measures game time from StartedDate to System_GameTime, clamped to the range from zero
        /// to EstimateTime.
        /// </summary>
        private GameTime GetElapsedTime(GameTimeProgressionModule_SaveData saveData)
        {
            GameDateTime startedDate = saveData.StartedDate;
            GameTime estimateTime = saveData.EstimateTime;

            GameTime elapsedTime = System_GameTime - startedDate;

            // A start date later than the current game time yields zero rather than a negative
            // span.
            if (elapsedTime.TotalMilliSeconds < 0L)
            {
                return new GameTime(0L);
            }

            if (elapsedTime.TotalMilliSeconds > estimateTime.TotalMilliSeconds)
            {
                return estimateTime;
            }

            return elapsedTime;
        }
    }
}
