/*
 * Saves and restores the spawn state held by CatSpawnDataManager: a changed flag, the garden cat,
 * and for each of village zones A, B and C the cat spawn data, its bowl item and the bowl data.
 * Saving turns asset references into ids (string cat ids and a numeric item id) stored in small
 * serializable classes. Loading turns those ids back into assets through the cat data table and
 * the inventory system. The coroutine Save and Load run the same code as the ISaveSession methods.
 * Start connects the manager's spawn reset to the sleep fade-in event, and OnDestroy disconnects
 * it and calls the manager's ReleaseAll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Utility;
using TalviNex.Save;
using TalviNex.Core.ContentDatabase;

namespace TalviNex.Cat
{
    /// <summary>
    ///     스폰된 고양이 데이터의 저장 및 불러오기 작업을 처리하는 클래스.
    /// </summary>
    public class SpawnedCatDataSaver : TalviNex.Save.AbstractMonoSavable, TalviNex.Save.ISaveSession
    {
        /// <summary>
        /// One record per village zone; empty strings and 0 stand for no cat and no bowl item,
        /// which is what the constructor sets.
        /// </summary>
        [Serializable]
        private class SpawnedCatSaveData
        {
            public uint BowlItemID;
            public string ActiveCatID;
            public string HideCatID;
            public int HideCatSpawnIndex;

            public SpawnedCatSaveData()
            {
                BowlItemID = 0;
                ActiveCatID = string.Empty;
                HideCatID = string.Empty;
                HideCatSpawnIndex = 0;
            }

            /// <summary>
            /// Create ignores the instance it is called on and returns a new object, so callers
            /// build a throwaway instance first; the bowl id is set even when spawnCatData is null.
            /// </summary>
            public SpawnedCatSaveData Create(CatSpawnDataManager.SpawnCatData spawnCatData, ItemDefinition bowlItem)
            {
                var saveData = new SpawnedCatSaveData();

                if (bowlItem != null)
                {
                    saveData.BowlItemID = bowlItem.ID;
                }

                if (spawnCatData == null)
                {
                    return saveData;
                }

                // Assets are tested with Unity's implicit bool, so a destroyed asset is saved as
                // an empty id, like a missing one.
                if (spawnCatData.ActiveCatDataAsset)
                {
                    saveData.ActiveCatID = spawnCatData.ActiveCatDataAsset.ID;
                }

                if (spawnCatData.HideCatDataAsset)
                {
                    saveData.HideCatID = spawnCatData.HideCatDataAsset.ID;
                }

                // The hidden cat's spawn index is copied even when no hidden cat is set.
                saveData.HideCatSpawnIndex = spawnCatData.HideCatSpawnedIndex;
                return saveData;
            }
        }

        [System.Serializable]
        private class SpawnedCatBowlSaveData
        {
            public bool IsSpawned;
            public bool IsLovingFood;
            public string BowlSpawnedCat;

            public SpawnedCatBowlSaveData()
            {
                IsSpawned = false;
                IsLovingFood = false;
                BowlSpawnedCat = string.Empty;
            }

            public SpawnedCatBowlSaveData Create(CatSpawnDataManager.SpawnedCatBowlData spawnedCatBowlData)
            {
                var saveData = new SpawnedCatBowlSaveData();

                // Fields are copied only when the bowl has a cat; otherwise the defaults are
                // saved, which load back as a bowl that is neither spawned nor loving food.
                if (spawnedCatBowlData != null && !(spawnedCatBowlData.BowlSpawnedCat == null))
                {
                    saveData.IsSpawned = spawnedCatBowlData.IsSpawned;
                    saveData.IsLovingFood = spawnedCatBowlData.IsLovingFood;
                    saveData.BowlSpawnedCat = spawnedCatBowlData.BowlSpawnedCat.ID;
                }

                return saveData;
            }
        }

        /// <summary>
        /// These key strings identify the stored entries, so renaming one makes data saved under
        /// the old name load as absent.
        /// </summary>
        private static string IS_SPAWNED_DATA_SAVE_KEY => "System_SpawnedCat_IsSpawnedData";
        private static string GARDEN_SPAWNED_DATA_SAVE_KEY => "System_SpawnedCat_Garden";
        private static string VILLAGE_A_DATA_SAVE_KEY => "System_SpawnedCat_VillageA";
        private static string VILLAGE_B_DATA_SAVE_KEY => "System_SpawnedCat_VillageB";
        private static string VILLAGE_C_DATA_SAVE_KEY => "System_SpawnedCat_VillageC";

        private static string VILLAGE_A_BOWL_SAVE_KEY => "System_SpawnedBowl_VillageA";
        private static string VILLAGE_B_BOWL_SAVE_KEY => "System_SpawnedBowl_VillageB";
        private static string VILLAGE_C_BOWL_SAVE_KEY => "System_SpawnedBowl_VillageC";

        private CatSpawnDataManager _catSpawnDataManager;
        private CatDataTable _catDataTable;

        void Start()
        {
            // Load repeats these lookups, so whichever of Start and Load runs first finds the
            // table and the manager.
            if (!_catDataTable)
            {
                _catDataTable = ContentDatabaseHandler.GetTable<CatDataTable>();
            }

            if (!_catSpawnDataManager)
            {
                _catSpawnDataManager = Manager.Get<CatSpawnDataManager>();
            }

            // The event is static; OnDestroy removes this same handler from it.
            SleepCoroutineEvent.Coroutine_OnBeginFadeIn += _catSpawnDataManager.ResetSpawnData;
        }

        private void OnDestroy()
        {
            SleepCoroutineEvent.Coroutine_OnBeginFadeIn -= _catSpawnDataManager.ResetSpawnData;
            _catSpawnDataManager.ReleaseAll();
        }

        void Save.ISaveSession.Save()
        {
            SaveFunction.Save(IS_SPAWNED_DATA_SAVE_KEY, _catSpawnDataManager.IsSpawnDataChanged);

            // No garden cat deletes the key, so an older garden entry in the save is not restored
            // on the next load.
            if (_catSpawnDataManager.SpawnDataAtGarden != null)
            {
                string id = _catSpawnDataManager.SpawnDataAtGarden.ID;
                SaveFunction.Save(GARDEN_SPAWNED_DATA_SAVE_KEY, id);
            }
            else
            {
                SaveFunction.DeleteSaveData(GARDEN_SPAWNED_DATA_SAVE_KEY);
            }

            SaveData(Utility.VillageZone.A, VILLAGE_A_DATA_SAVE_KEY, VILLAGE_A_BOWL_SAVE_KEY);
            SaveData(Utility.VillageZone.B, VILLAGE_B_DATA_SAVE_KEY, VILLAGE_B_BOWL_SAVE_KEY);
            SaveData(Utility.VillageZone.C, VILLAGE_C_DATA_SAVE_KEY, VILLAGE_C_BOWL_SAVE_KEY);
        }

        private void SaveData(Utility.VillageZone villageZone, string villageDataSaveKey, string bowlDataSaveKey)
        {
            var villageData = _catSpawnDataManager.CatSpawnDataWithVillage[villageZone];

            // The cat entry is written even when SpawnCatData is null, unlike the bowl key. It
            // then holds only defaults and the bowl id, and loading it gives a new SpawnCatData
            // built from the stored empty ids rather than null.
            SaveSpawnedCatSaveData(villageDataSaveKey, villageData.BowlItem, villageData.SpawnCatData);

            // Only used as a receiver for Create, which returns a separate object.
            var emptySavedBowlData = new SpawnedCatBowlSaveData();
            // A null bowl deletes the key, so no previous bowl entry for this zone is kept and the
            // zone loads with no bowl data, as saved.
            if (villageData.SpawnedCatBowlData != null)
            {
                var spawnedCatBowlSaveData = emptySavedBowlData.Create(villageData.SpawnedCatBowlData);
                SaveFunction.Save(bowlDataSaveKey, spawnedCatBowlSaveData);
            }
            else
            {
                SaveFunction.DeleteSaveData(bowlDataSaveKey);
            }
        }

        private void SaveSpawnedCatSaveData(string saveKey, ItemDefinition bowlItem, CatSpawnDataManager.SpawnCatData spawnCatData)
        {
            var emptySaveData = new SpawnedCatSaveData();
            var saveData = emptySaveData.Create(spawnCatData, bowlItem);
            SaveFunction.Save(saveKey, saveData);
        }

        void Save.ISaveSession.Load()
        {
            if (!_catDataTable)
            {
                _catDataTable = ContentDatabaseHandler.GetTable<CatDataTable>();
            }

            if (!_catSpawnDataManager)
            {
                _catSpawnDataManager = Manager.Get<CatSpawnDataManager>();
            }

            // Resetting first means keys absent from the save leave the reset values, instead of
            // whatever the manager held before loading.
            _catSpawnDataManager.ResetData();

            // When the key is missing or fails to load, the flag keeps its reset value.
            if (SaveFunction.Load(IS_SPAWNED_DATA_SAVE_KEY, out bool result))
            {
                _catSpawnDataManager.IsSpawnDataChanged = result;
            }

            if (SaveFunction.Load(GARDEN_SPAWNED_DATA_SAVE_KEY, out string gardenSpawnedCatId))
            {
                // The stored id is looked up again in the cat table, so the manager gets the
                // table's asset for that id.
                _catSpawnDataManager.SpawnDataAtGarden = _catDataTable.GetCatDataAsset(gardenSpawnedCatId);
            }

            LoadData(Utility.VillageZone.A, VILLAGE_A_DATA_SAVE_KEY, VILLAGE_A_BOWL_SAVE_KEY);
            LoadData(Utility.VillageZone.B, VILLAGE_B_DATA_SAVE_KEY, VILLAGE_B_BOWL_SAVE_KEY);
            LoadData(Utility.VillageZone.C, VILLAGE_C_DATA_SAVE_KEY, VILLAGE_C_BOWL_SAVE_KEY);
        }

        private void LoadData(Utility.VillageZone villageZone, string villageDataSaveKey, string bowlDataSaveKey)
        {
            var villageData = _catSpawnDataManager.CatSpawnDataWithVillage[villageZone];
            // Both the spawn data and the bowl item are overwritten; a missing zone key sets both
            // to null.
            villageData.SpawnCatData = LoadSpawnedCatSaveData(villageDataSaveKey, out var loadedBowlItem);
            villageData.BowlItem = loadedBowlItem;
            villageData.SpawnedCatBowlData = LoadSpawnedCatBowlData(bowlDataSaveKey);
        }

        private CatSpawnDataManager.SpawnCatData LoadSpawnedCatSaveData(string saveKey, out ItemDefinition bowlItem)
        {
            // Both the key check and a successful load are required; otherwise the bowl item and
            // the spawn data come back as null.
            if (SaveFunction.KeyExists(saveKey) && SaveFunction.Load(saveKey, out SpawnedCatSaveData result))
            {
                // Zero is the no-bowl value written by the save class's constructor, so it maps
                // back to null without asking the inventory system.
                bowlItem = result.BowlItemID == 0 ? null : InventorySystemManager.GetItemDefinition(result.BowlItemID);

                return new CatSpawnDataManager.SpawnCatData
                {
                    ActiveCatDataAsset = _catDataTable.GetCatDataAsset(result.ActiveCatID),
                    HideCatDataAsset = _catDataTable.GetCatDataAsset(result.HideCatID),
                    HideCatSpawnedIndex = result.HideCatSpawnIndex,
                };
            }

            bowlItem = null;
            return null;
        }

        private CatSpawnDataManager.SpawnedCatBowlData LoadSpawnedCatBowlData(string saveKey)
        {
            if (SaveFunction.KeyExists(saveKey))
            {
                if (SaveFunction.Load(saveKey, out SpawnedCatBowlSaveData saveData))
                {
                    // The constructor takes the loving-food flag before the spawned flag, the
                    // reverse of the save class's field order.
                    return new CatSpawnDataManager.SpawnedCatBowlData(
                        _catDataTable.GetCatDataAsset(saveData.BowlSpawnedCat),
                        saveData.IsLovingFood, saveData.IsSpawned);
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the whole save synchronously and ends on the first step, so a caller iterating this
        /// coroutine waits no frames.
        /// </summary>
        public override IEnumerator Save()
        {
            ((Save.ISaveSession)this).Save();
            yield break;
        }

        public override IEnumerator Load()
        {
            ((Save.ISaveSession)this).Load();
            yield break;
        }
    }
}
