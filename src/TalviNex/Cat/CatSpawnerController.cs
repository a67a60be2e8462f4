/*
 * When enabled, it makes sure spawn data exists and then places each zone's active and hidden cats
 * on spots picked by that zone's selectors. It keeps a list of the spawners it used so that all of
 * their cats can be shown or hidden together.
 */
using NaughtyAttributes;
using GameplayIngredients;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Cat
{
    public class CatSpawnerController : MonoBehaviour
    {
        [SerializeField][Header ("A존")] SpotSelector _villageAActiveSpawnSpotSelector;
        [SerializeField] SpotSelector _villageAHideSpawnSpotSelector;
        [SerializeField][Header ("B존")] SpotSelector _villageBActiveSpawnSpotSelector;
        [SerializeField] SpotSelector _villageBHideSpawnSpotSelector;
        [SerializeField][Header ("C존")] SpotSelector _villageCActiveSpawnSpotSelector;
        [SerializeField] SpotSelector _villageCHideSpawnSpotSelector;

        [SerializeField] List<CatSpawner> _spawnedCatSpawner = new();
        CatSpawnDataManager _catSpawnDataManager;
        
        /// <summary>
        /// The NaughtyAttributes Button also lets this be run from the inspector.
        /// </summary>
        [Button]
        void OnEnable()
        {
            if (_catSpawnDataManager == null)
            {
                _catSpawnDataManager = Manager.Get<CatSpawnDataManager>();
            }


            CatSpawnDataManager.SpawnCatData spawnCatData;
            spawnCatData = _catSpawnDataManager.CatSpawnDataWithVillage[Utility.VillageZone.A].SpawnCatData;

            // Zone A's empty active slot is used as the sign that no spawn data has been generated
            // yet, so the other zones are not checked.
            if (spawnCatData == null || spawnCatData.ActiveCatDataAsset == null)
            {
                _catSpawnDataManager.SetSpawnData();
                _catSpawnDataManager.IsSpawnDataChanged = true;
            }

            Spawn();
        }

        void Spawn()
        {
            SpawnAtVillageZone(Utility.VillageZone.A, _villageAActiveSpawnSpotSelector, _villageAHideSpawnSpotSelector);
            SpawnAtVillageZone(Utility.VillageZone.B, _villageBActiveSpawnSpotSelector, _villageBHideSpawnSpotSelector);
            SpawnAtVillageZone(Utility.VillageZone.C, _villageCActiveSpawnSpotSelector, _villageCHideSpawnSpotSelector);
            // The flag is cleared only after all three zones are done, so every zone sees the same
            // value during one pass.
            _catSpawnDataManager.IsSpawnDataChanged = false;
        }

        void SpawnAtVillageZone(Utility.VillageZone villageZone, SpotSelector activeSpawnSpotSelector, SpotSelector hideSpawnSpotSelector)
        {
            CatSpawnDataManager.CatSpawnData catSpawnData = _catSpawnDataManager.CatSpawnDataWithVillage[villageZone];
            if (catSpawnData.SpawnCatData != null)
            {
                SpawnCat(catSpawnData.SpawnCatData, activeSpawnSpotSelector, hideSpawnSpotSelector);
            }
        }

        /// <summary>
        /// With no active selector the zone is skipped entirely, hidden cat included. If the data
        /// is fresh, the hidden cat gets a new random hide spot and its index is stored. If the
        /// data is not fresh and the cat is still hiding, it returns to its stored spot. Otherwise
        /// it is placed on an active spot.
        /// </summary>
        void SpawnCat(CatSpawnDataManager.SpawnCatData spawnCatData, SpotSelector activeSpotSelector, SpotSelector hideSpotSelector)
        {
            if (activeSpotSelector == null) return;
            
            CatData hideCatData;
            int dummyIndex;
            if (spawnCatData.ActiveCatDataAsset != null)
            {
                SpawnAtSelectedSpawner(spawnCatData.ActiveCatDataAsset, activeSpotSelector, out dummyIndex);
            }

            if (spawnCatData.HideCatDataAsset == null) return;
            
            hideCatData = CatDataManager.GetCatData(spawnCatData.HideCatDataAsset.ID);
            if (_catSpawnDataManager.IsSpawnDataChanged)
            {
                SpawnAtSelectedSpawner(spawnCatData.HideCatDataAsset, hideSpotSelector, out spawnCatData.HideCatSpawnedIndex);
            }
            else if (hideCatData != null && hideCatData.IsHiding)
            {
                RespawnAtSelectedHideSpawner(spawnCatData.HideCatDataAsset, hideSpotSelector, spawnCatData.HideCatSpawnedIndex);
            }
            else
            {
                SpawnAtSelectedSpawner(spawnCatData.HideCatDataAsset, activeSpotSelector, out dummyIndex);
            }
        }

        /// <summary>
        /// Picks a spot, looks up its index, marks that index occupied and spawns on the spot's
        /// CatSpawner. The index is returned so a hidden cat can be placed on the same spot later.
        /// </summary>
        void SpawnAtSelectedSpawner(CatDataAsset catDataAsset, SpotSelector spotSelector, out int index)
        {
            var catSpawnPoint = spotSelector.SelectSpot();
            index = spotSelector.GetIndexOfInputSpot(catSpawnPoint);
            spotSelector.OccupySpotAtIndex(index);
            var catSpawner = catSpawnPoint.GetComponent<CatSpawner>();
            catSpawner.SpawnCat(catDataAsset);
            _spawnedCatSpawner.Add(catSpawner);
        }

        /// <summary>
        /// Places the cat on the spot at the stored index without selecting or occupying a spot
        /// again.
        /// </summary>
        void RespawnAtSelectedHideSpawner(CatDataAsset catDataAsset, SpotSelector spotSelector, int index)
        {
            var catSpawner = spotSelector.GetSpotOfInputIndex(index).GetComponent<CatSpawner>();
            catSpawner.SpawnCat(catDataAsset);
            _spawnedCatSpawner.Add(catSpawner);
        }

        /// <summary>
        /// The null check also skips spawners whose objects Unity has destroyed.
        /// </summary>
        public void SetActiveAllCats(bool activeSelf)
        {
            foreach (var catSpawner in _spawnedCatSpawner)
            {
                if (catSpawner != null)
                {
                    catSpawner.SetActiveCatInstance(activeSelf);
                }
            }
        }
    }
}
