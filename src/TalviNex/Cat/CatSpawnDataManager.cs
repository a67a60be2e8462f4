/*
 * Decides which cats appear in each unlocked village zone and, sometimes, in the garden, recording
 * every chosen cat as spawned in CatDataManager. A bowl item in a zone can bring in the first cat
 * that ranks it Love or Like; any slot still empty is filled with random cats, and of two random
 * cats the shyer one becomes the hidden cat. ResetSpawnData runs ResetData and then SetSpawnData,
 * and SetSpawnData handles every zone's bowl before any random filling, so a bowl cat already
 * holds the active slot and only a hidden cat is added. Start must run first because the bowl
 * lookup reads the tables loaded there. The zone dictionary and IsSpawnDataChanged are read by
 * CatSpawnerController, which places the cats in the scene.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using NaughtyAttributes;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using GameplayIngredients;
using UnityEngine;
using Random = UnityEngine.Random;

namespace TalviNex.Cat
{
    public class CatSpawnDataManager : Manager
    {
        /// <summary>
        /// One zone's pair of cats: the active cat and the hidden cat. HideCatSpawnedIndex is the
        /// hide spot index that CatSpawnerController writes through an out parameter when it places
        /// the hidden cat, so the cat can later be placed on that same spot again.
        /// </summary>
        [Serializable]
        public class SpawnCatData
        {
            public CatDataAsset ActiveCatDataAsset;
            public CatDataAsset HideCatDataAsset;
            public int HideCatSpawnedIndex = 0;

            public void Clear()
            {
                ActiveCatDataAsset = null;
                HideCatDataAsset = null;
                HideCatSpawnedIndex = 0;
            }
        }
        /// <summary>
        /// Records the cat a bowl brought in and whether that cat ranks the food as Love.
        /// </summary>
        [Serializable]
        public class SpawnedCatBowlData
        {
            public bool IsSpawned = false;
            public bool IsLovingFood = false;
            public CatDataAsset BowlSpawnedCat;

            public SpawnedCatBowlData(CatDataAsset catDataAsset, bool isLovingFood, bool isSpawned)
            {
                IsSpawned = isSpawned;
                IsLovingFood = isLovingFood;
                BowlSpawnedCat = catDataAsset;
            }

            /// <summary>
            /// IsLovingFood is not reset here, so it keeps its last value until SetCatBowlData
            /// writes it again.
            /// </summary>
            public void Clear()
            {
                IsSpawned = false;
                BowlSpawnedCat = null;
            }
        }

        /// <summary>
        /// Per-zone state: the bowl item set as input, the result of the last bowl spawn, and the
        /// zone's cat slots.
        /// </summary>
        [Serializable]
        public class CatSpawnData
        {
            public ItemDefinition BowlItem;
            public SpawnedCatBowlData SpawnedCatBowlData;
            public SpawnCatData SpawnCatData;

            /// <summary>
            /// Clears the slot fields but keeps the SpawnCatData instance, and leaves BowlItem and
            /// the bowl data as they are. SetRandomSpawnData later sees a non-null slot with no
            /// active cat and replaces it.
            /// </summary>
            public void ClearCatData()
            {
                SpawnCatData?.Clear();
            }
        }

        public Dictionary<Utility.VillageZone, CatSpawnData> CatSpawnDataWithVillage
        {
            get => _catSpawnDataWithVillage;
            set => _catSpawnDataWithVillage = value;
        }
        /// <summary>
        /// Zones A, B and C are always present as keys, so the indexer lookups elsewhere do not
        /// throw. Each value starts with null BowlItem, SpawnedCatBowlData and SpawnCatData.
        /// </summary>
        Dictionary<Utility.VillageZone, CatSpawnData> _catSpawnDataWithVillage = new()
        {
            [Utility.VillageZone.A] = new(),
            [Utility.VillageZone.B] = new(),
            [Utility.VillageZone.C] = new(),
        };
        [Range(0, 1)]
        [SerializeField] float _spawnAtGardenProbability = 0.5f;
        [ReadOnly]
        [SerializeField] CatDataAsset _spawnDataAtGarden;
        public CatDataAsset SpawnDataAtGarden { get => _spawnDataAtGarden; internal set => _spawnDataAtGarden = value; }
        /// <summary>
        /// Global variable IDs whose bool values unlock each zone. The properties below read the
        /// global variable on every access, so a zone unlocked mid-game is picked up on the next
        /// SetSpawnData.
        /// </summary>
        [SerializeField][GlobalVariableSelector] int _isVillageAUnlockedCheckID = 610;
        [SerializeField][GlobalVariableSelector] int _isVillageBUnlockedCheckID = 611;
        [SerializeField][GlobalVariableSelector] int _isVillageCUnlockedCheckID = 612;
        CatDataTable _catDataTable;
        CatPresentTableAsset _catPresentDataTable;
        bool _isVillageAUnlocked => GlobalVariable.Get<bool>(_isVillageAUnlockedCheckID);
        bool _isVillageBUnlocked => GlobalVariable.Get<bool>(_isVillageBUnlockedCheckID);
        bool _isVillageCUnlocked => GlobalVariable.Get<bool>(_isVillageCUnlockedCheckID);
        /// <summary>
        /// Set to true after the data is regenerated. CatSpawnerController reads it to give hidden
        /// cats a fresh hide spot and sets it back to false once every zone is spawned.
        /// </summary>
        bool _isSpawnDataChanged;
        public bool IsSpawnDataChanged { get => _isSpawnDataChanged; set => _isSpawnDataChanged = value; }

        void Editor_TestSpawnData()
        {
            StartCoroutine(ResetSpawnData());
        }

        /// <summary>
        /// The tables are loaded only if they are unset. FindCatByPresentItem and
        /// SetSpawnDataWithBowl use them, so spawn data must not be built before this runs.
        /// </summary>
        void Start()
        {
            if (_catDataTable == null)
            {
                _catDataTable = ContentDatabaseHandler.GetTable<CatDataTable>();
            }
            if (_catPresentDataTable == null)
            {
                _catPresentDataTable = ContentDatabaseHandler.GetTable<CatPresentTableAsset>();
            }
        }

        public void SetSpawned(string catID, bool isSpawned)
        {
            CatDataManager.GetCatData(catID).IsSpawned = isSpawned;
        }

        public bool IsSpawned(string catID)
        {
            return CatDataManager.GetCatData(catID).IsSpawned;
        }

        /// <summary>
        /// Runs synchronously and ends in a single step. The flag is raised only after the new data
        /// exists, so the controller treats every hidden cat as newly placed.
        /// </summary>
        public IEnumerator ResetSpawnData()
        {
            ResetData();
            SetSpawnData();
            _isSpawnDataChanged = true;
            yield break;
        }

        /// <summary>
        /// Bowls are handled for all unlocked zones first, so their cats are already marked spawned
        /// and already fill active slots before any random cats are picked.
        /// </summary>
        public void SetSpawnData()
        {
            if (_isVillageAUnlocked)
                SetSpawnDataWithBowl(_catSpawnDataWithVillage[Utility.VillageZone.A]);
            if (_isVillageBUnlocked)
                SetSpawnDataWithBowl(_catSpawnDataWithVillage[Utility.VillageZone.B]);
            if (_isVillageCUnlocked)
                SetSpawnDataWithBowl(_catSpawnDataWithVillage[Utility.VillageZone.C]);

            if (_isVillageAUnlocked)
                SetCatSpawnData(Utility.VillageZone.A);
            if (_isVillageBUnlocked)
                SetCatSpawnData(Utility.VillageZone.B);
            if (_isVillageCUnlocked)
                SetCatSpawnData(Utility.VillageZone.C);

            string catAtGarden = _spawnDataAtGarden != null ? _spawnDataAtGarden.ID : "None";
            Debug.Log($"[Cat] 정원에 스폰된 고양이: {catAtGarden}");
        }

        /// <summary>
        /// Zone A also makes the garden roll, so the garden cat is chosen only when zone A is
        /// unlocked.
        /// </summary>
        void SetCatSpawnData(Utility.VillageZone villageZone)
        {
            if (villageZone == Utility.VillageZone.A)
            {
                SetSpawnDataAtGarden();
            }

            // The slot is passed by reference to the field of the dictionary value, so a new
            // SpawnCatData made inside replaces the zone's slot in place.
            SetRandomSpawnData(ref _catSpawnDataWithVillage[villageZone].SpawnCatData);
            
            if(!_catSpawnDataWithVillage.TryGetValue(villageZone, out CatSpawnData catSpawnData)) return;
            SpawnCatData spawnCatData = catSpawnData.SpawnCatData;
            
            Debug.Log($"[Cat] {villageZone.ToString()} 존에 스폰된 고양이 \n" +
                      $"활성화된 고양이: {spawnCatData.ActiveCatDataAsset.ID} / (밥그릇 소환: {catSpawnData.BowlItem != null && catSpawnData.SpawnedCatBowlData?.BowlSpawnedCat != null})\n" +
                      $"숨어있는 고양이: {spawnCatData.HideCatDataAsset.ID}");
        }

        /// <summary>
        /// Resets CatDataManager's cat data, empties every zone's slots and drops the garden cat.
        /// Bowl items and bowl results survive this reset.
        /// </summary>
        public void ResetData()
        {
            CatDataManager.ResetCatData();

            foreach (CatSpawnData catSpawnData in _catSpawnDataWithVillage.Values)
            {
                catSpawnData.ClearCatData();
            }
            _spawnDataAtGarden = null;
        }

        /// <summary>
        /// Clears only the spawned flags of the garden cat and each zone's cats and resets the hide
        /// indexes. The assets stay in the slots.
        /// </summary>
        public void ReleaseAll()
        {
            if (_spawnDataAtGarden != null)
            {
                SetSpawned(_spawnDataAtGarden.ID, false);
            }
            ReleaseCatDataOfSpawnData(_catSpawnDataWithVillage[Utility.VillageZone.A].SpawnCatData);
            ReleaseCatDataOfSpawnData(_catSpawnDataWithVillage[Utility.VillageZone.B].SpawnCatData);
            ReleaseCatDataOfSpawnData(_catSpawnDataWithVillage[Utility.VillageZone.C].SpawnCatData);
        }

        void ReleaseCatDataOfSpawnData(SpawnCatData spawnCatData)
        {
            if (spawnCatData == null) return;
            if (spawnCatData.ActiveCatDataAsset != null)
            {
                SetSpawned(spawnCatData.ActiveCatDataAsset.ID, false);
            }
            if (spawnCatData.HideCatDataAsset != null)
            {
                SetSpawned(spawnCatData.HideCatDataAsset.ID, false);
            }
            spawnCatData.HideCatSpawnedIndex = 0;
        }

        /// <summary>
        /// With a bowl item set, finds the first cat that likes or loves it and runs the eat-food
        /// action. If that cat is not already spawned, it becomes the zone's sole active cat and
        /// the bowl is emptied. With no bowl item or no matching cat, the bowl result is cleared.
        /// </summary>
        void SetSpawnDataWithBowl(CatSpawnData catSpawnData)
        {
            ItemDefinition bowlItemOfInput = catSpawnData.BowlItem;
            if (bowlItemOfInput != null)
            {
                string catID = FindCatByPresentItem(bowlItemOfInput, out PresentRank presentRank);
                if (string.IsNullOrEmpty(catID))
                {
                    catSpawnData.SpawnedCatBowlData?.Clear();
                    return;
                }

                Utility.PerformEatFoodAction(catID, presentRank, bowlItemOfInput, null);

                // An already spawned cat leaves the zone's slot and the bowl item untouched, even
                // though the eat action above has already run.
                if (IsSpawned(catID)) return; // 밥그릇 소환 고양이가 이미 Spawn되었다면 return

                // The adopted cat is only flagged as spawned. It gets no zone slot, and the bowl
                // item stays set.
                if (catID == CatDataManager.AdoptedCatID)
                {
                    CatDataManager.GetCatData(CatDataManager.AdoptedCatID).IsSpawned = true;
                    return;
                }
                CatDataAsset bowlCat = _catDataTable.GetCatDataAsset(catID);
                SetSpawned(bowlCat.ID, true);

                SpawnCatData spawnCatData = new()
                {
                    ActiveCatDataAsset = bowlCat
                };

                // Passed by reference so that a missing bowl record is created and stored in the
                // zone, while an existing one is updated in place.
                SetCatBowlData(ref catSpawnData.SpawnedCatBowlData, spawnCatData, presentRank);

                catSpawnData.SpawnCatData = spawnCatData;
                // The bowl is emptied only on this path, after a cat has actually been placed in
                // the slot.
                catSpawnData.BowlItem = null; // 밥그릇 리셋
                return;
            }

            catSpawnData.SpawnedCatBowlData?.Clear();
        }

        /// <summary>
        /// Does nothing unless the slot has an active cat. Love sets IsLovingFood to true and Like
        /// sets it to false.
        /// </summary>
        void SetCatBowlData(ref SpawnedCatBowlData spawnedCatBowlData, SpawnCatData spawnCatData, PresentRank presentRank)
        {
            if (spawnCatData == null) return;
            if (spawnCatData.ActiveCatDataAsset == null) return;
            if (spawnedCatBowlData != null)
            {
                spawnedCatBowlData.IsSpawned = true;
                spawnedCatBowlData.IsLovingFood = presentRank == PresentRank.Love;
                spawnedCatBowlData.BowlSpawnedCat = spawnCatData.ActiveCatDataAsset;
                return;
            }
            spawnedCatBowlData = new(spawnCatData.ActiveCatDataAsset, presentRank == PresentRank.Love, true);
        }

        /// <summary>
        /// Returns the first cat, in table order, that ranks the item as Love or Like, together
        /// with that rank. With no match it returns null and PresentRank.Neutral.
        /// </summary>
        string FindCatByPresentItem(ItemDefinition itemDefinition, out PresentRank presentRank)
        {
            IEnumerable<string> catIDs = _catPresentDataTable.GetCharacterIDs();

            foreach (string catID in catIDs)
            {
                PresentData presentData = _catPresentDataTable.GetPresentData(catID);

                foreach (PresentDefinitionInfo presentInfo in presentData.PresentDefinitionInfos)
                {
                    PresentRank presentRankOfInput = presentInfo.PresentRank;

                    // Only Love and Like count. A cat that lists the item with any other rank is
                    // passed over, and the search continues with the next entry.
                    if (presentRankOfInput != PresentRank.Love && presentRankOfInput != PresentRank.Like)continue;

                    if (presentInfo.ItemDefinition != itemDefinition) continue;

                    presentRank = presentInfo.PresentRank;
                    return catID;
                }
            }
            presentRank = PresentRank.Neutral;
            return null;
        }

        /// <summary>
        /// Random.value is in the range 0 to 1. With a probability of 0.5, a roll of 0.7 skips the
        /// garden and a roll of 0.3 goes on. If no cat is at max level, the garden cat is left
        /// unchanged, which after ResetData means null.
        /// </summary>
        void SetSpawnDataAtGarden()
        {
            if (Random.value > _spawnAtGardenProbability)
            {
                _spawnDataAtGarden = null;
                return;
            }

            IEnumerable<CatData> maxLevelCats = GetMaxLevelCats();

            if (maxLevelCats.Any())
            {
                // Random.Range with ints excludes the upper bound. With 3 max-level cats the index
                // is 0, 1 or 2. The query is lazy, so Any, Count and ElementAt each enumerate it
                // again.
                CatData maxLevelCat = maxLevelCats.ElementAt(Random.Range(0, maxLevelCats.Count()));
                SetSpawned(maxLevelCat.ID, true);

                _spawnDataAtGarden = CatDataManager.GetCatDataAsset(maxLevelCat.ID);
            }
        }

        /// <summary>
        /// Max-level cats from the dynamic data, excluding the adopted cat.
        /// </summary>
        IEnumerable<CatData> GetMaxLevelCats()
        {
            return CatDataManager.DynamicCatDataDictionary.Values
                .Where(x => x.IsMaxLevel && x.ID != CatDataManager.AdoptedCatID);
        }

        /// <summary>
        /// If the slot already has an active cat, such as a bowl cat, only a random hidden cat is
        /// added. Otherwise two random cats are drawn and the one with the lower Shyness becomes
        /// active. For example, shyness 5 against 2 swaps them so the 2 is active, and on a tie the
        /// first draw stays active. Every drawn cat is marked spawned.
        /// </summary>
        void SetRandomSpawnData(ref SpawnCatData catData)
        {
            if (catData != null && catData.ActiveCatDataAsset != null)
            {
                catData.HideCatDataAsset = Utility.GetRandomCatDataAsset();
                SetSpawned(catData.HideCatDataAsset.ID, true);
            }
            else
            {
                CatDataAsset catDataAsset = Utility.GetRandomCatDataAsset();
                SetSpawned(catDataAsset.ID, true);

                CatDataAsset hideCatDataAsset = Utility.GetRandomCatDataAsset();
                SetSpawned(hideCatDataAsset.ID, true);

                if (catDataAsset.Shyness > hideCatDataAsset.Shyness)
                {
                    catData = new SpawnCatData()
                    {
                        ActiveCatDataAsset = hideCatDataAsset,
                        HideCatDataAsset = catDataAsset
                    };
                    return;
                }
                catData = new SpawnCatData()
                {
                    ActiveCatDataAsset = catDataAsset,
                    HideCatDataAsset = hideCatDataAsset
                };
            }
        }

    }
}
